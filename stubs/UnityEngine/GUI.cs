// Stand-in for UnityEngine's immediate-mode GUI, GUILayout and Gizmos: nothing is drawn; the host presses buttons by text, types into fields and reads what the last pass drew; Unity can't run here.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		static readonly List<string> presses = new List<string>();
		static List<string> drawing = new List<string>();
		internal static int field;

		public static IList<string> lastPass { get; private set; } = new List<string>();

		public static void PressButton(string text) { presses.Add(text); }

		public static void Pass()
		{
			Engine.Each("OnGUI");
			EndPass();
		}

		public static void EndPass()
		{
			lastPass = drawing;
			drawing = new List<string>();
			presses.Clear();
			field = 0;
		}

		public static bool Button(Rect position, string text) { return DrawButton(text); }

		internal static bool DrawButton(string text)
		{
			drawing.Add("[" + text + "]");
			return presses.Remove(text);
		}

		internal static void Draw(string text) { drawing.Add(text); }
	}

	public static class GUILayout
	{
		static readonly Dictionary<int, string> typed = new Dictionary<int, string>();

		public static void TypeInto(int fieldIndex, string text) { typed[fieldIndex] = text; }

		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DrawButton(text); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw(text); }

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			string t;
			if (typed.Remove(GUI.field++, out t)) text = t;
			GUI.Draw("<" + text + ">");
			return text;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
