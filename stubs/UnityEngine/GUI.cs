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
		static readonly List<(string text, int nth)> presses = new List<(string, int)>();
		static List<string> drawing = new List<string>();
		internal static int field;

		public static IList<string> lastPass { get; private set; } = new List<string>();

		// Presses the nth button drawn with text (buttons may share a text).
		public static void PressButton(string text, int nth = 1) { presses.Add((text, nth)); }

		public static void Pass()
		{
			Engine.Each("OnGUI");
			lastPass = drawing;
			drawing = new List<string>();
			presses.Clear();
			field = 0;
		}

		public static bool Button(Rect position, string text) { return DrawButton(text); }

		// Pressed by its text without spaces at its ends (a typed command can't end in one).
		internal static bool DrawButton(string text)
		{
			text = text.Trim();
			drawing.Add("[" + text + "]");
			int i = presses.FindIndex(p => p.text == text);
			if (i < 0) return false;
			presses[i] = (text, presses[i].nth - 1);
			if (presses[i].nth > 0) return false;
			presses.RemoveAt(i);
			return true;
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
