/*
 * Keeps one shared instance per subclass T, found in the scene, made on demand or claimed in
 * Awake. Setup stores that instance and runs Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T m_Instance = null;

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				T found = FindObjectOfType(typeof(T)) as T;
				if (found == null)
				{
					// none in the scene: make one that lives for the whole game
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					found = go.AddComponent<T>();
				}
				// AddComponent runs Awake at once, and Awake may already have called Setup; this
				// check keeps Init from running twice.
				if (m_Instance == null)
					Setup(found);
			}
			return m_Instance;
		}
	}

	private void Awake()
	{
		if (m_Instance == null)
			Setup(this as T);
	}

	private static void Setup(T instance)
	{
		m_Instance = instance;
		instance.Init();
	}

	protected virtual void Init()
	{
	}
}
