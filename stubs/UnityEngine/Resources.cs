// Stand-in for UnityEngine.Resources and TextAsset: text from <dataPath>/Resources/<path>.txt. Unity can't run here.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
