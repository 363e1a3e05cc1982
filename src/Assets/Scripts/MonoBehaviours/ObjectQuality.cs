/*
 * At start, deactivates each listed object and disables each listed renderer when
 * QualityTest.IsSlowDevice returns true; it never checks again.
 */
using UnityEngine;

public class ObjectQuality : MonoBehaviour {
	
	public GameObject[] objects;
	public MeshRenderer[] renderers;
	
	// Use this for initialization
	void Start () {
		if(QualityTest.IsSlowDevice())
		{
			for (int i =0; i<objects.Length; i++) {
				objects[i].SetActive(false);
			}
			for (int i =0; i<renderers.Length; i++) {
				renderers[i].enabled = false;
			}
		}
	}
}
