using UnityEngine;

public class QualityTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		bool slowDevice = IsSlowDevice();
		if(slowDevice)
		{
			this.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Also used by ObjectQuality. It returns false for every device.
	/// </summary>
	public static bool IsSlowDevice() {
	    return false;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
