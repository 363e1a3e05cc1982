// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener: nothing sounds; play state, volume and loop are held; Unity can't run here.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public static event System.Action<AudioClip> Played;

		bool playing;
		float started;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;

		public bool isPlaying
		{
			get { return playing && clip != null && enabled && gameObject.activeInHierarchy && (loop || Time.time - started < clip.length); }
		}

		public void Play()
		{
			if (!enabled || !gameObject.activeInHierarchy) return;
			playing = true;
			started = Time.time;
			if (Played != null) Played(clip);
		}

		public void Stop() { playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			// This only raises Played and ignores position and volume, while Unity plays the clip
			// from a temporary AudioSource at the position.
			if (Played != null) Played(clip);
		}
	}
}
