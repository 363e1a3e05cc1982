using UnityEngine;

// "Level_N_introcinematics": the CinematicIntroController with its skip button and the cinematic (an Animation with its clip and the intro's sound);
// kept through the load of "GameEndless" (DontDestroy) and destroyed by the controller when the game starts.
public static class IntroScene
{
	public const float Length = 10f;

	public static void Build(string level)
	{
		GameObject root = new GameObject("Intro");
		root.AddComponent<DontDestroy>();
		CinematicIntroController intro = root.AddComponent<CinematicIntroController>();
		intro.btnSkip = Make.Button(root, "Skip", root, "OnSkipIntroButton", "SKIP").gameObject;
		intro.cinematicIntro = Make.Sprite(root, "Cinematic", "intro_level_" + level).gameObject;
		intro.cinematicIntro.AddComponent<Animation>().clip = new AnimationClip { name = "intro_level_" + level, length = Length };
		intro.cinematicIntro.AddComponent<AudioSource>().clip = Make.Clip("music_intro_level_" + level);
		intro.cinematicIntro.SetActive(false);
		intro.objectsToDestoy = new[] { root };
	}
}
