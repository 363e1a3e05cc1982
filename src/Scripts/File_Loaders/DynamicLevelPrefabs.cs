/*
 * Holds references to level objects, HUD effect components, the game camera and UI click sounds,
 * shared through one singleton instance.
 */
using UnityEngine;

public class DynamicLevelPrefabs : MonoSingleton<DynamicLevelPrefabs> {
	
	public GameObject gus;
	
	public GameObject hit_vignette;
	public GameObject level_1_skybox;
	
	public GameObject dirtPlats;
	
	public StunnedVignette hudEffect_Stunned;
	public PlayerDirtSplats hudEffect_DirtSplat;
	
	public GameCamera gameCamera;

	public AudioClip snd_uiClick_1;
	public AudioClip snd_uiClick_2;

	public GameObject personal_best_indicator;
	
	/// <summary>
	/// Overrides the base Init with no work, since nothing here needs setting up.
	/// </summary>
	protected override void Init () { }
}
