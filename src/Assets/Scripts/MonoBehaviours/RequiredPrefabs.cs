/*
 * Singleton that, on Init, instantiates as its child every non-null prefab whose name contains
 * neither "PlayHaven" nor "Chart", then logs the AppLaunch onboarding event.
 */
using UnityEngine;

public class RequiredPrefabs : MonoSingleton<RequiredPrefabs> {

	public GameObject[] prefabs;

	protected override void Init()
	{
		for (int i = 0; i < prefabs.Length; i++) {
			if(prefabs[i])
			{
				if(prefabs[i].name.Contains("PlayHaven") || prefabs[i].name.Contains("Chart") )
				{
					continue;
				}
				GameObject go = Instantiate(prefabs[i]) as GameObject;
				go.transform.parent = this.transform;
			}
		}
		MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("AppLaunch", null, null);
	}
}
