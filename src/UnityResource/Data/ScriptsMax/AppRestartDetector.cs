/// <summary>
/// On start, sets both level intro flags in the cached gameplay variables to true and then calls
/// Save on those variables.
/// </summary>
public class AppRestartDetector : UnityEngine.MonoBehaviour
{
    void Start ( ) 
    {
        MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playIntroLevel1 = true;
        MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playIntroLevel2 = true;
        MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.Save();
    }
}
