/*
 * Each frame after movement, keeps this singleton a set distance ahead of the player along world
 * forward; reversed camera mode shortens the gap to 10.
 */
using UnityEngine;

public class MartianGasEmitter : MonoSingleton<MartianGasEmitter> {
	public float debugRange = 40f;
	
	#region IModelGameObject implementation
	protected override void Init() {
		if (ResourceLoader.Instance.TransientData.cameraMode == CameraMode.REVERSED) {
			debugRange = 10f;	
		}
	}
	#endregion
	
	void LateUpdate() {
		if (ResourceLoader.Instance.TransientData.playerControllerScript != null) {
			this.transform.position = ResourceLoader.Instance.TransientData.playerControllerScript.transform.position + (Vector3.forward * debugRange);
		}
	}
}
