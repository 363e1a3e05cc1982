// Stand-in for UnityEngine.Application and AsyncOperation: levels load from the scenes registered with Engine. Unity can't run here.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }
	public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

	public class AsyncOperation : YieldInstruction
	{
		internal bool isDone;
		/// <summary>
		/// This is only 0 or 1, while Unity also reports fractional progress during a load.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public class Application
	{
		static string path;

		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static string dataPath { get { return path ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); } set { path = value; } }
		public static bool isEditor { get; set; }
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// This is always Android, while Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; }
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.QueueLoad(levelName, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.QueueLoad(levelName, true); }
	}
}
