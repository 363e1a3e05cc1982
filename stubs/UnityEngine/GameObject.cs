// Stand-in for UnityEngine.GameObject: activation, components, Find, SendMessage. Unity can't run here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, asset, keep, dying;
		readonly Transform t;

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			t = new Transform();
			t.go = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public GameObject() : this("New Game Object") { }

		internal bool activeChain { get { return active && (t.parentT == null || t.parentT.go.activeChain); } }
		public bool activeInHierarchy { get { return !asset && !dying && !destroyed && activeChain; } }
		public bool activeSelf { get { return active; } }
		public GameObject gameObject { get { return this; } }
		public bool isStatic { get; set; }
		public int layer { get; set; }
		/// <summary>
		/// Any string is kept here; Unity throws when a tag that is not defined is set.
		/// </summary>
		public string tag { get; set; }
		public Transform transform { get { return t; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Sync(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
				return t;
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null)
					AddComponent(r.type);
			Component c = Attach((Component)Activator.CreateInstance(componentType, true));
			Engine.Sync(c);
			return c;
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Engine.Fill(c, 0);
			if (c is MonoBehaviour)
				Engine.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public static GameObject Find(string name) { return Engine.Find(name); }

		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type || c.GetType().FullName == type); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray(); }

		public T GetComponentInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			if (activeChain)
				Collect(found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			if (activeChain)
				Collect(found, false);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool first) where T : Component
		{
			foreach (Component c in components)
				if (c is T) {
					found.Add((T)c);
					if (first)
						return;
				}
			foreach (Transform child in t.children)
				if (child.go.active) {
					child.go.Collect(found, first);
					if (first && found.Count > 0)
						return;
				}
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, false); }
	}
}
