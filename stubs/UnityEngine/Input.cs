// Stand-in for UnityEngine's Input: the host sets keys, axes, mouse, touches and tilt; Unity can't run here.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only three key codes exist here, with Unity's values for them; Unity's KeyCode has many
	/// more.
	/// </summary>
	public enum KeyCode { Space = 32, UpArrow = 273, DownArrow = 274 }

	public struct Touch
	{
		public Touch(Vector2 position, Vector2 deltaPosition) { this.position = position; this.deltaPosition = deltaPosition; }

		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseUp = new HashSet<int>();
		static Touch[] current = new Touch[0];

		static Input() { Engine.Stepped += EndFrame; }

		public static Vector3 acceleration { get; set; }
		public static DeviceOrientation deviceOrientation { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }

		/// <summary>
		/// An axis that was never set gives 0 here; Unity throws an ArgumentException for an axis
		/// name not defined in its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
		public static Touch GetTouch(int index) { return current[index]; }

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			else if (!pressed) held.Remove(key);
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed) mouseHeld.Add(button);
			else if (mouseHeld.Remove(button)) mouseUp.Add(button);
		}

		public static void SetTouches(params Touch[] touches) { current = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

		static void EndFrame()
		{
			down.Clear();
			mouseUp.Clear();
			for (int i = 0; i < current.Length; i++) current[i] = new Touch(current[i].position, Vector2.zero);
		}
	}
}
