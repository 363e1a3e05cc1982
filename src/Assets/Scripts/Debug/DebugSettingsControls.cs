/*
 * On every enable, shows or hides each object in hideThese by the cached DebugMenu flag.
 */
using UnityEngine;

public class DebugSettingsControls : MonoBehaviour 
{
    public GameObject[] hideThese;

    void OnEnable()
    {
        for (int i = 0; i < hideThese.Length; i++)
        {
            hideThese[i].SetActive(ResourceLoader.Instance.CachedGameplayVars.DebugMenu);
        }
    }
}
