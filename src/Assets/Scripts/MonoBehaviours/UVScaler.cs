using UnityEngine;

public class UVScaler : MonoBehaviour {

	public float uv_y;
	public float uv_x;
	
	public MeshFilter ring;
	
	// Update is called once per frame
	void Update () {
		// Sets the texture offset each frame. Reading .material gives this renderer its own
		// material copy.
		ring.renderer.material.SetTextureOffset("_MainTex",new Vector2(uv_x,uv_y));
	}
}
