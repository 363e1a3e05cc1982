/*
 * Bobs and tilts rings around the local pose each had in Start, using a sine wave shifted per
 * ring.
 */
using UnityEngine;

public class PowerupRingAnimator1 : MonoBehaviour {

	public GameObject[] rings;
	private Vector3[] startPos;
	private Vector3[] startRot;
	private Color startCol;

	public float m_offset = 0.1f;
	public float speed = 2;
	public Color ringDefault = new Color(0.2235294f, 0.3529412f, 0.1725490f, 1.0f);
	public Color glowDefault = new Color(0.2235294f, 0.3529412f, 0.1725490f, 1.0f);		

	// Use this for initialization
	void Start () {
		startPos = new Vector3[rings.Length];	
		startRot = new Vector3[rings.Length];	
		
		for(int i = 0; i<rings.Length; i++) {
			startPos[i] = rings[i].transform.localPosition;
			startRot[i] = rings[i].transform.localEulerAngles;		
		}		
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < rings.Length; i++) {
			// The phase spreads the rings over half a cycle: with 4 rings, ring 2 starts at π/2. x
			// lies in −1..1, moving y by up to m_offset and z rotation by up to 10 degrees.
			float x = Mathf.Sin( ((float)i/(float)rings.Length) * Mathf.PI + Time.time * speed );
			Vector3 pos = new Vector3(startPos[i].x, startPos[i].y + x * m_offset, startPos[i].z);
			Vector3 rot = new Vector3(startRot[i].x, startRot[i].y, startRot[i].z + x * 10);
			rings[i].transform.localPosition = pos;
			rings[i].transform.localEulerAngles = rot;
		}
	}
}
