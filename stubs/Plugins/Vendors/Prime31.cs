// Stand-in for the Prime31 plugins' shared side: Utils.logObject, and the native side's callbacks, which arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log("Prime31: " + obj);
		}
	}
}

internal class VendorSDK : MonoBehaviour
{
	static VendorSDK instance;
	readonly List<Action> pending = new List<Action>();

	public static void Record(List<string> calls, string sdk, string call)
	{
		calls.Add(call);
		Debug.Log(sdk + ": " + call);
	}

	public static void Later(Action callback)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("VendorSDKCallbacks");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<VendorSDK>();
		}
		instance.pending.Add(callback);
	}

	void Update()
	{
		Action[] now = pending.ToArray();
		pending.Clear();
		foreach (Action callback in now)
			callback();
	}
}
