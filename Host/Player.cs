using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

// Plays the Unity player's part: loads scenes by name, runs frames of 1/60 s and applies the player's typed commands.
public class Player
{
	bool touching;
	Vector2 touchAt;

	public Player(string prefsPath, string startScene = "Load")
	{
		PlayerPrefs.FilePath = prefsPath;
		Scenes.Register();
		Application.LoadLevel(startScene);
		Frame();
	}

	public void Frame()
	{
		Engine.Step();
		GUI.Pass();
	}

	public void Wait(float seconds)
	{
		// Rounds to whole frames. At 1/60 s, "wait 0.5" runs 30 frames, and anything under half a
		// frame, or negative, runs none.
		for (int n = Mathf.RoundToInt(seconds / Engine.FrameTime); n > 0; n--)
			Frame();
	}

	public void Quit() { Engine.SendToAll("OnApplicationQuit"); }

	// One command line; returns what it prints (empty for most).
	public string Run(string commandLine)
	{
		// Splits into at most two parts so that rest keeps its inner spaces for gui labels and
		// typed text. A blank line gives no words and falls to the unknown-command case.
		string[] w = commandLine.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = w.Length > 1 ? w[1].Trim() : "";
		string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.Length > 0 ? w[0] : "") {
			case "wait": Wait(F(rest)); break;
			case "click": return Click(rest);
			case "key": Input.SetKey(Enum.Parse<KeyCode>(a[0], true), a[1] == "down"); break;
			case "axis": Input.SetAxis(a[0], F(a[1])); break;
			case "touch":
				if (a.Length < 2)
					Release();
				else
					Touch(Array.ConvertAll(a, F));
				break;
			case "swipe": Swipe(rest); break;
			case "tilt": Input.acceleration = new Vector3(F(a[0]), F(a[1]), F(a[2])); break;
			case "gui":
				// The lazy label group leaves a trailing " #N" to the second group. "gui Play #2"
				// presses the second button labelled Play, and plain "gui Play" presses the first.
				Match m = Regex.Match(rest, @"^(.*?)(?: #(\d+))?$");
				GUI.PressButton(m.Groups[1].Value, m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 1);
				Frame();
				// This is checked after the frame, against the pass that frame drew.
				return GUI.lastPass.Contains("[" + m.Groups[1].Value + "]") ? "" : "no GUI button: " + rest + "\n";
			case "type":
				GUILayout.TypeInto(int.Parse(a[0]), rest.Substring(a[0].Length).Trim());
				Frame();
				break;
			case "pause": Engine.SendToAll("OnApplicationPause", true); break;
			case "resume": Engine.SendToAll("OnApplicationPause", false); break;
			case "show": return Show();
			default: return "unknown command: " + commandLine + "\n";
			}
		} catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException || e is ArgumentException) {
			return "bad command: " + commandLine + "\n";
		}
		return "";
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// NGUI's click: OnClick to the button's object, unless its UIButton is disabled; then a frame.
	public string Click(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			return "no active object: " + name + "\n";
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
			return name + " is disabled\n";
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Frame();
		return "";
	}

	// Fingers at X Y pairs (the first one moving if held); the first is also the mouse, as Unity simulates it from touches.
	void Touch(params float[] xy)
	{
		// An odd count drops the last number. "touch" with fewer than two numbers releases instead
		// of getting here.
		UnityEngine.Touch[] fingers = new UnityEngine.Touch[xy.Length / 2];
		for (int i = fingers.Length - 1; i >= 0; i--) {
			Vector2 at = new Vector2(xy[2 * i], xy[2 * i + 1]);
			// Only the first finger reports movement, and only when it was already down. A fresh
			// touch starts with zero delta.
			fingers[i] = new UnityEngine.Touch(at, touching && i == 0 ? at - touchAt : Vector2.zero);
		}
		Input.SetTouches(fingers);
		touchAt = fingers[0].position;
		touching = true;
		Input.mousePosition = touchAt;
		Input.SetMouseButton(0, true);
	}

	void Release()
	{
		Input.SetTouches();
		touching = false;
		Input.SetMouseButton(0, false);
	}

	// A quick one-finger drag of 200 pixels from the middle of the screen.
	void Swipe(string dir)
	{
		int i = Array.IndexOf(new[] { "left", "right", "up", "down" }, dir);
		if (i < 0)
			throw new ArgumentException(dir);
		float dx = i == 0 ? -40f : i == 1 ? 40f : 0f, dy = i == 2 ? 40f : i == 3 ? -40f : 0f;
		float x = Screen.width / 2f, y = Screen.height / 2f;
		for (int n = 0; n <= 5; n++) {
			Touch(x + dx * n, y + dy * n);
			Frame();
		}
		Release();
		Frame();
	}

	// What a player would see: the scene's name, then the active labels' text and sprites' names, by hierarchy (not under a faded-out panel); then what OnGUI drew.
	public string Show()
	{
		StringBuilder sb = new StringBuilder("scene " + Application.loadedLevelName + "\n");
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
			if (t.parent == null)
				Show(t, 1, sb);
		int f = 0;
		foreach (string s in GUI.lastPass)
			sb.Append(s.StartsWith("<") ? "  " + f++ + " " : "  ").Append(s).Append('\n');
		return sb.ToString();
	}

	static bool Show(Transform t, int depth, StringBuilder sb)
	{
		UIPanel panel = t.GetComponent<UIPanel>();
		// An inactive object, or a panel at alpha 0, hides its whole subtree.
		if (!t.gameObject.activeInHierarchy || panel != null && panel.alpha == 0f)
			return false;
		UILabel label = t.GetComponent<UILabel>();
		UISprite sprite = t.GetComponent<UISprite>();
		string line = new string(' ', depth * 2) + t.name;
		bool seen = false;
		if (label != null && label.enabled) {
			line += " \"" + label.text + "\"";
			seen = true;
		}
		if (sprite != null && sprite.enabled) {
			line += " [" + sprite.spriteName + "]";
			seen = true;
		}
		int at = sb.Length;
		sb.Append(line).Append('\n');
		for (int i = 0; i < t.childCount; i++)
			seen |= Show(t.GetChild(i), depth + 1, sb);
		// Rolls back this line and everything its children wrote when nothing below shows a label
		// or sprite, so empty branches never print.
		if (!seen)
			sb.Length = at;
		return seen;
	}
}
