using UnityEngine;

public class PowerupEffectPanner : MonoBehaviour {

	public Material matrings;
	public float panrate = 4f;

	// Update is called once per frame
	void Update () {

		if(matrings != null) {
			Vector2 offset = new Vector2 (Time.time * panrate, 0f);

			
			matrings.SetTextureOffset ("_MainTex", offset);
		}

	}
}
