using UnityEngine;

public class Rotator : MonoBehaviour {

	private Vector3 rotation;
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate(Vector3.forward, Time.deltaTime);
	}
}
