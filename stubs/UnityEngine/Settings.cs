// Stand-in for UnityEngine's Screen, QualitySettings and RenderSettings: values held and read back; Unity can't run here.
namespace UnityEngine
{
	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }
	public enum DeviceOrientation { Unknown, LandscapeLeft = 3, LandscapeRight = 4 }

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; } = true;

		/// <summary>
		/// Width and height change at once here; Unity applies a resolution switch only after the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		static int level = 1;

		public static AnisotropicFiltering anisotropicFiltering { get; set; }
		public static int antiAliasing { get; set; }
		public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
		public static int shadowCascades { get; set; } = 1;
		public static float shadowDistance { get; set; } = 50f;

		/// <summary>
		/// Only the index is stored; Unity also applies that level's settings.
		/// </summary>
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f);
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogEndDistance { get; set; } = 300f;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogStartDistance { get; set; }
	}
}
