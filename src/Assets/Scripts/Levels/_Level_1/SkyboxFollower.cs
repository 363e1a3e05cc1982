/*
 * Keeps the skybox object at the player's ground position plus an offset. Start picks the offset
 * once from the camera mode and, for reversed mode, also applies an extra rotation.
 */
using UnityEngine;

public class SkyboxFollower : MonoBehaviour {
	public Vector3 offset;
	public Vector3 rotation;
	
	void Start () {
		updatePosition();
	}

	// Update is called once per frame
	void Update () {
		Vector3 standInPosition = Vector3.zero;
		if(ResourceLoader.Instance.TransientData.playerControllerScript!=null)
			standInPosition = ResourceLoader.Instance.TransientData.playerControllerScript.transform.position;
		// Flattening y keeps the skybox height fixed while the player jumps.
		standInPosition.y = 0;
		
		this.transform.position = standInPosition+offset;
	}
	
	void updatePosition ()
	{
		if(ResourceLoader.Instance.TransientData.cameraMode==CameraMode.REVERSED)
		{
			offset = new Vector3(0,-50f,-80);
			rotation = transform.rotation.eulerAngles;
			rotation.y = 180;
			transform.Rotate(rotation);
		}else{
			offset = new Vector3(0,-27f,80);
		
		}
	}
}
