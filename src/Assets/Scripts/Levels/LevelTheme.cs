/*
 * Creates the theme's skybox and applies its fog settings at Start, then tracks quality changes:
 * LOW turns fog off, while MED and HIGH restore bUseFog.
 */
using UnityEngine;

public class LevelTheme : MonoBehaviour {

	public GameObject skybox;

	public bool bUseFog = true;
	public float fogStartDistance = 20f;
	public float fogDistance = 40f;
	public FogMode fogMode;
	public Color fogcolor;
	public float fogDensity = 0.2f;

	private bool bAllow = false;

	void Awake()
	{
		GameQualitySettings.OnQualityChanged += OnQualityChanged;
		Instantiate(skybox);
	}	
	
	// Use this for initialization
	void Start () {
		RenderSettings.fog = bUseFog;
		RenderSettings.fogColor = fogcolor;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogEndDistance = fogDistance;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogDensity = fogDensity;
	}

	void OnQualityChanged()
	{
		// Only the fog switch changes here; colour, mode, distances and density stay as Start set
		// them.
		switch (GameQualitySettings.current) {
			case GameQuality.LOW:
				RenderSettings.fog = false;
				break;
			case GameQuality.MED:
				RenderSettings.fog = bUseFog;
				break;
			case GameQuality.HIGH:
				RenderSettings.fog = bUseFog;
				break;
		}
	}

	void OnDestroy()
	{
		// Unsubscribes so the static event no longer calls this destroyed theme.
		GameQualitySettings.OnQualityChanged -= OnQualityChanged;
	}
}
