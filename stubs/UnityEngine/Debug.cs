// Stand-in for UnityEngine.Debug: logs go to standard output. Unity can't run here.
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
