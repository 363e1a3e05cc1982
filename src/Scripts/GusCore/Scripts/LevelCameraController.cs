using UnityEngine;

public class LevelCameraController : MonoBehaviour 
{
	//An arbitrary playercontroller - needed to follow the player I guess
	private PlayerDamage player;
	
	// Use this for initialization
	void Awake () 
	{
		Instantiate(MonoSingleton<DynamicLevelPrefabs>.Instance.gameCamera);
	}
		
	// Use this for initialization
	void Start ()
	{
		player = ResourceLoader.Instance.TransientData.playerControllerScript.GetComponent<PlayerDamage>();
		player.game_camera = MonoSingleton<GameCamera>.Instance;
		
		//Have to ensure the follow ball is set right
		MonoSingleton<GameCamera>.Instance.followTarget = player.transform;
		MonoSingleton<GameCamera>.Instance.lookTarget 	= ResourceLoader.Instance.TransientData.playerControllerScript.lookTarget;
	}
}
