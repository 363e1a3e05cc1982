// Stand-in for UnityEngine.Time: simulated time, a fixed frame of 1/60 s that Engine.Step advances. Unity can't run here.
namespace UnityEngine
{
	public class Time
	{
		/// <summary>
		/// A constant here; in Unity fixedDeltaTime can be set.
		/// </summary>
		internal const float fixedDeltaTime = 0.02f;
		internal static float realtimeSinceStartup;
		internal static int frameCount;
		static float scale = 1f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
	}
}
