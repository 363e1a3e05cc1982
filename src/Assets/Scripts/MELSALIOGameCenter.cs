using UnityEngine;

public class MELSALIOGameCenter : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
}
