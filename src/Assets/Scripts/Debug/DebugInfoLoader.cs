/*
 * Additively loads the DEBUGINFO scene on wake, keeping the current scene.
 */
using UnityEngine;

public class DebugInfoLoader : MonoBehaviour 
{
	void Awake () 
    {
        Application.LoadLevelAdditive("DEBUGINFO");
	}	
}
