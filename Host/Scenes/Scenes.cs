using UnityEngine;

// Every scene the scripts load, by name, built in code when loaded.
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("Load", LoadScene.Build);
		Engine.RegisterScene("Menu", MenuScene.Build);
	}
}
