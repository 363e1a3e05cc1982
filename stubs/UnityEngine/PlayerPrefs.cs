// Stand-in for UnityEngine.PlayerPrefs: kept in a text file (one escaped key=value a line) whose path is a setting. Unity can't run here.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		static string filePath;
		static Dictionary<string, string> prefs;

		public static string FilePath
		{
			get { return filePath ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs", "prefs.txt"); }
			set { filePath = value; prefs = null; }
		}

		public static string GetString(string key)
		{
			string value;
			return Prefs().TryGetValue(key, out value) ? value : "";
		}

		/// <summary>
		/// Every SetString rewrites the whole file at once; Unity keeps changes in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		public static void SetString(string key, string value)
		{
			Prefs()[key] = value ?? "";
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> p in prefs)
				sb.Append(Escape(p.Key)).Append('=').Append(Escape(p.Value)).Append('\n');
			string file = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file + ".tmp", sb.ToString());
			File.Move(file + ".tmp", file, true);
		}

		internal static void Forget() { prefs = null; }

		static Dictionary<string, string> Prefs()
		{
			if (prefs != null)
				return prefs;
			prefs = new Dictionary<string, string>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath)) {
					int eq = line.IndexOf('=');
					if (eq > 0)
						prefs[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
				}
			return prefs;
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					c = c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
