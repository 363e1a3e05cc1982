using UnityEngine;

public class SkyboxSettings : MonoBehaviour
{
	public Color fogcolor;

	// Use this for initialization
	void Awake () {
	
		// Awake runs before any Start, so fog and camera are ready for the first frame.
		// Camera.main must exist by then.
		RenderSettings.fog = true;
		RenderSettings.fogColor = fogcolor;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogEndDistance =120f;
		
		//Position the Camera
		Camera.main.gameObject.transform.position = new Vector3(0f,2f,0f);
		
		//Max view angle kept below horizon.
		Camera.main.fieldOfView = 55f;
		
		//Put the Skybox infront of the background textures.   
		Camera.main.depth = -1f;
		
		
		
	}
	
}
