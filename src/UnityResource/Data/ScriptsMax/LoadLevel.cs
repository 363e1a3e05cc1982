/// <summary>
/// Starts a level load from a button. If the loading overlay is nearly transparent, it resets
/// progress, shows the logo and loading bar, fades in, and records achievement data. When the
/// fade-in completes, the handler stores the level and camera mode in transient data, logs an
/// analytics event, and loads that level's intro cinematics scene.
/// </summary>
public class LoadLevel : UnityEngine.MonoBehaviour
{
	public CameraMode camMode;
	public string level;

	private void ButtonLoadLevel ()
	{
		UnityEngine.Debug.Log("ButtonLoadLevel");
		// The alpha check ignores presses while the overlay is already visible, so a second press
		// during a load does nothing.
		if(MonoSingleton<LoadingOverlay>.Instance.pannel.alpha < 0.1f )
		{	
			MonoSingleton<LoadingOverlay>.Instance.SetLoadingProgress(0f);
			
			// Removing the handler before adding it keeps exactly one subscription, even if this
			// method runs more than once.
			MonoSingleton<LoadingOverlay>.Instance.OnFadeInComplete -= HandleOnFadeInComplete;
			MonoSingleton<LoadingOverlay>.Instance.OnFadeInComplete += HandleOnFadeInComplete;
			MonoSingleton<LoadingOverlay>.Instance.logo.enabled = true;
			MonoSingleton<LoadingOverlay>.Instance.loadingBarGroup.SetActive(true);
			MonoSingleton<LoadingOverlay>.Instance.FadeIn();

			MonoSingleton<AchievementsManager>.Instance.SetLevel(level);
			MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.TUTORIAL_COMPLETE);

            MonoSingleton<ResourceLoader>.Instance.TransientData.DistanceTraveled = 0;
		}
	}

	private void HandleOnFadeInComplete()
	{
		// The handler unsubscribes first, so later fade-ins of the shared overlay do not reload
		// this level.
		MonoSingleton<LoadingOverlay>.Instance.OnFadeInComplete -= HandleOnFadeInComplete;

        MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel = level;
		MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("StageLoaded", "stage", level, true);
		
		MonoSingleton<ResourceLoader>.Instance.TransientData.cameraMode = camMode;
		// For example, a level value of "3" loads the scene "Level_3_introcinematics".
		UnityEngine.Application.LoadLevel("Level_" + level + "_introcinematics");
	}
}
