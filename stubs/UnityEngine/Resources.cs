// Stand-in for UnityEngine.Resources and TextAsset: text from <dataPath>/Resources/<path>.txt, or objects the host registers. Unity can't run here.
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
			Object registered;
			if (Engine.resources.TryGetValue(path, out registered) && registered)
				return registered;
			string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
