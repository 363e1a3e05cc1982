// Stand-in for the Unity player's loop, driven by the host and the tests: the scene, lifecycle messages by name,
// SendMessage, coroutines, InvokeRepeating, Instantiate, Destroy and level loads. Unity can't run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Step advances by this fixed sixtieth of a second, scaled by Time.timeScale for game
		/// time, where Unity measures how long each real frame took.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		sealed class Load { internal string name; internal bool additive; internal AsyncOperation op; }
		sealed class Invocation { internal MonoBehaviour owner; internal string method; internal double next; internal float rate; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static event Action FixedStepped, Stepped;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Load> loads = new List<Load>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<(Type, string, Type, bool), MethodInfo> methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();
		static int building;
		static double now, fixedTime;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static GameObject NewPrefab(string name)
		{
			GameObject g = new GameObject(name);
			SetAsset(g, true);
			return g;
		}

		public static void SendToAll(string message, object arg = null)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.go.activeInHierarchy)
					Deliver(b, message, arg, arg != null);
		}

		public static void Step()
		{
			Time.frameCount++;
			// This advances by the fixed frame time rather than reading the wall clock as Unity
			// does, so it is the same on every run and ignores how long a Step really takes.
			Time.realtimeSinceStartup += FrameTime;
			float dt = FrameTime * Time.timeScale;
			now += dt;
			Time.time = (float)now;
			Time.deltaTime = dt;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && !b.started) {
					b.started = true;
					StartRoutine(b, Call(b, "Start") as IEnumerator, null);
				}
			Time.deltaTime = Time.fixedDeltaTime;
			for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime) {
				Each("FixedUpdate");
				if (FixedStepped != null)
					FixedStepped();
			}
			Time.deltaTime = dt;
			Each("Update");
			Resume(false);
			foreach (Invocation i in invokes.ToArray()) {
				if (!invokes.Contains(i) || now + 1e-6 < i.next)
					continue;
				if (i.rate > 0f)
					i.next += i.rate;
				else
					invokes.Remove(i);
				if (i.owner.go.activeInHierarchy)
					Call(i.owner, i.method);
			}
			if (Stepped != null)
				Stepped();
			Each("LateUpdate");
			Resume(true);
			routines.RemoveAll(c => c.done);
			Flush();
			Load[] pending = loads.ToArray();
			loads.Clear();
			foreach (Load l in pending)
				LoadNow(l);
		}

		public static void Reset()
		{
			foreach (GameObject g in objects) {
				g.destroyed = true;
				foreach (Component c in g.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			invokes.Clear();
			doomed.Clear();
			loads.Clear();
			building = 0;
			now = fixedTime = 0;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Application.loadedLevelName = "";
			PlayerPrefs.Forget();
		}

		internal static void Each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started)
					Call(b, message);
		}

		// Messages: found by name on the script's class and its bases, private ones too.
		static MethodInfo FindMethod(Type type, string name, object arg, bool hasArg)
		{
			var key = (type, name, arg == null ? null : arg.GetType(), hasArg);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			MethodInfo none = null;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Members)) {
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 0 && none == null)
						none = m;
					else if (hasArg && p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)))
						found = m;
				}
			return methods[key] = found ?? none;
		}

		static object Invoke(MonoBehaviour b, MethodInfo m, object arg)
		{
			try {
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		internal static object Call(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message, null, false);
			return m == null ? null : Invoke(b, m, null);
		}

		static bool Deliver(MonoBehaviour b, string message, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(b.GetType(), message, arg, hasArg);
			if (m == null)
				return false;
			StartRoutine(b, Invoke(b, m, arg) as IEnumerator, null);
			return true;
		}

		internal static void Send(GameObject go, string message, object arg, bool hasArg, SendMessageOptions options, bool upwards)
		{
			bool received = false;
			if (go.activeInHierarchy)
				for (Transform t = go.transform; t != null; t = upwards ? t.parentT : null)
					foreach (Component c in t.go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed && Deliver((MonoBehaviour)c, message, arg, hasArg))
							received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + message + " has no receiver!");
		}

		// Awake, OnEnable and OnDisable follow each script's enabled state and its object's activeInHierarchy.
		internal static void Sync(GameObject g)
		{
			if (building > 0 || g.destroyed)
				return;
			foreach (Component c in g.components.ToArray())
				Sync(c);
			foreach (Transform child in g.transform.children.ToArray())
				Sync(child.go);
		}

		internal static void Sync(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || building > 0 || b.destroyed || b.go == null)
				return;
			if (!b.go.activeInHierarchy) {
				StopRoutines(b, null);
				if (b.live) {
					b.live = false;
					Call(b, "OnDisable");
				}
				return;
			}
			if (!b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
			bool on = b.isEnabled && b.go.activeInHierarchy && !b.destroyed;
			if (on != b.live) {
				b.live = on;
				Call(b, on ? "OnEnable" : "OnDisable");
			}
		}

		// Coroutines
		internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator routine, string method)
		{
			if (routine == null || Inactive(b))
				return null;
			Coroutine co = new Coroutine { owner = b, routine = routine, method = method };
			routines.Add(co);
			Advance(co);
			return co;
		}

		static bool Inactive(MonoBehaviour b)
		{
			if (b.go.activeInHierarchy)
				return false;
			Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
			return true;
		}

		internal static Coroutine StartRoutine(MonoBehaviour b, string method, object arg, bool hasArg)
		{
			if (Inactive(b))
				return null;
			MethodInfo m = FindMethod(b.GetType(), method, arg, hasArg);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + method + "' couldn't be started!");
				return null;
			}
			return StartRoutine(b, (IEnumerator)Invoke(b, m, arg), method);
		}

		internal static void StopRoutines(MonoBehaviour b, string method)
		{
			foreach (Coroutine co in routines)
				if (ReferenceEquals(co.owner, b) && (method == null || co.method == method))
					co.done = true;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e);
				more = false;
			}
			if (co.done)
				return;
			if (!more) {
				co.done = true;
				foreach (Coroutine waiting in routines.ToArray())
					if (ReferenceEquals(waiting.wait, co) && !waiting.done)
						Advance(waiting);
				return;
			}
			object wait = co.routine.Current;
			co.frame = Time.frameCount;
			if (wait is WaitForSeconds)
				co.until = now + ((WaitForSeconds)wait).seconds;
			if (wait is IEnumerator)
				wait = StartRoutine(co.owner, (IEnumerator)wait, null);
			co.wait = wait;
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in routines.ToArray())
				if (!co.done && Ready(co, endOfFrame))
					Advance(co);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object wait = co.wait;
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || co.frame >= Time.frameCount)
				return false;
			if (wait is WaitForSeconds)
				return now + 1e-6 >= co.until;
			if (wait is Coroutine)
				return ((Coroutine)wait).done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			return true;
		}

		internal static void InvokeRepeating(MonoBehaviour b, string method, float time, float rate)
		{
			invokes.Add(new Invocation { owner = b, method = method, next = now + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour b, string method) { invokes.RemoveAll(i => ReferenceEquals(i.owner, b) && i.method == method); }

		// Finding
		internal static Object[] FindObjects(Type type, bool first)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in objects) {
				if (!g.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(g))
					found.Add(g);
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
				if (first && found.Count > 0)
					break;
			}
			return found.ToArray();
		}

		internal static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
				return objects.Find(g => g.name == name && g.activeInHierarchy);
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			foreach (GameObject g in objects)
				if (g.transform.parentT == null && g.name == (slash < 0 ? path : path.Substring(0, slash))) {
					Transform t = slash < 0 ? g.transform : g.transform.FindChild(path.Substring(slash + 1));
					if (t != null && t.go.activeInHierarchy)
						return t.go;
				}
			return null;
		}

		// Prefabs are assets: out of the scene, never active, cloned by Instantiate.
		static void SetAsset(GameObject g, bool asset)
		{
			g.asset = asset;
			objects.Remove(g);
			if (!asset)
				objects.Add(g);
			foreach (Transform child in g.transform.children)
				SetAsset(child.go, asset);
		}

		internal static void Reparented(GameObject g)
		{
			Transform p = g.transform.parentT;
			bool asset = p != null && p.go.asset;
			if (g.asset != asset)
				SetAsset(g, asset);
			Sync(g);
		}

		// Destroy
		internal static void Destroy(Object obj)
		{
			if (!obj || obj.pendingDestroy)
				return;
			if (obj is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			obj.pendingDestroy = true;
			doomed.Add(obj);
		}

		static void Flush()
		{
			while (doomed.Count > 0) {
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in list)
					Kill(o);
			}
		}

		static void Gather(GameObject g, List<GameObject> tree)
		{
			tree.Add(g);
			foreach (Transform child in g.transform.children)
				Gather(child.go, tree);
		}

		static void Kill(Object o)
		{
			if (o.destroyed)
				return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g == null && c == null) {
				o.destroyed = true;
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			List<Component> parts = new List<Component>();
			if (g != null) {
				Gather(g, tree);
				foreach (GameObject x in tree) {
					x.dying = true;
					parts.AddRange(x.components);
				}
			} else
				parts.Add(c);
			foreach (Component part in parts) {
				MonoBehaviour b = part as MonoBehaviour;
				if (b != null && b.live) {
					b.live = false;
					Call(b, "OnDisable");
				}
			}
			foreach (Component part in parts)
				if (part is MonoBehaviour && ((MonoBehaviour)part).awoken)
					Call((MonoBehaviour)part, "OnDestroy");
			foreach (Component part in parts) {
				part.destroyed = true;
				if (part is MonoBehaviour) {
					StopRoutines((MonoBehaviour)part, null);
					invokes.RemoveAll(i => ReferenceEquals(i.owner, part));
					behaviours.Remove((MonoBehaviour)part);
				}
			}
			if (!ReferenceEquals(c, null))
				c.go.components.Remove(c);
			else {
				if (g.transform.parentT != null)
					g.transform.parentT.children.Remove(g.transform);
				foreach (GameObject x in tree) {
					x.destroyed = true;
					objects.Remove(x);
				}
			}
		}

		// Levels
		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			if (name == null || !scenes.ContainsKey(name)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			Load l = new Load { name = name, additive = additive, op = new AsyncOperation() };
			loads.Add(l);
			return l.op;
		}

		static bool Keeps(GameObject g)
		{
			return g.keep || g.transform.children.Exists(child => Keeps(child.go));
		}

		static void LoadNow(Load l)
		{
			if (!l.additive) {
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parentT == null && !Keeps(g))
						Kill(g);
				Flush();
				Application.loadedLevelName = l.name;
			}
			building++;
			try {
				scenes[l.name]();
			} catch (Exception e) {
				Debug.LogError(e);
			} finally {
				building--;
			}
			// Async loads finish within the Step that queued them, just as LoadLevel does, while
			// Unity runs asynchronous loads in the background over later frames.
			l.op.isDone = true;
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parentT == null)
					Sync(g);
		}

		// Instantiate: a deep copy of the hierarchy. Scripts' fields follow Unity's serializer (public or [SerializeField],
		// [Serializable] classes, lists and arrays copied); the stand-ins' own fields are all copied. References into
		// the copied hierarchy point at the copies.
		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (!src) {
				Debug.LogError("The Object you want to instantiate is null.");
				return null;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			building++;
			try {
				root = Copy(src, map);
				foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
					if (p.Key is Component && !(p.Key is Transform))
						CopyFields(p.Key, p.Value, map, false);
			} finally {
				building--;
			}
			root.name = src.name + "(Clone)";
			root.transform.lp = placed ? position : src.transform.position;
			root.transform.lr = placed ? rotation : src.transform.rotation;
			Sync(root);
			return (Object)map[original];
		}

		static GameObject Copy(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
			g.active = src.active;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.lp = src.transform.lp;
			g.transform.lr = src.transform.lr;
			g.transform.ls = src.transform.ls;
			foreach (Component c in src.components)
				if (!(c is Transform)) {
					Component n = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
					if (c is Behaviour)
						((Behaviour)n).isEnabled = ((Behaviour)c).isEnabled;
					map[c] = n;
				}
			foreach (Transform child in src.transform.children) {
				Transform t = Copy(child.go, map).transform;
				t.parentT = g.transform;
				g.transform.children.Add(t);
			}
			return g;
		}

		static bool Native(Type t)
		{
			string a = t.Assembly.GetName().Name;
			return a == "UnityEngine" || a == "Plugins";
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static bool Base(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static bool Plain(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		static bool Serializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

		static object Create(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
		{
			for (Type t = src.GetType(); !Base(t); t = t.BaseType) {
				bool every = all || Native(t);
				foreach (FieldInfo f in t.GetFields(Members)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || !every && !Serialized(f))
						continue;
					object v = f.GetValue(src);
					if (CopyValue(ref v, map, every))
						f.SetValue(dst, v);
				}
			}
		}

		static bool CopyValue(ref object v, Dictionary<object, object> map, bool all)
		{
			object copy;
			if (v == null || v is string || v.GetType().IsValueType)
				return true;
			if (map.TryGetValue(v, out copy)) {
				v = copy;
				return true;
			}
			Type t = v.GetType();
			if (v is Object || v is Delegate)
				return v is Object;
			if (v is Array) {
				Array a = (Array)v, n = (Array)a.Clone();
				map[v] = n;
				if (a.Rank == 1)
					for (int i = 0; i < a.Length; i++) {
						object e = a.GetValue(i);
						n.SetValue(CopyValue(ref e, map, all) ? e : null, i);
					}
				copy = n;
			} else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object item in (IList)v) {
					object e = item;
					n.Add(CopyValue(ref e, map, all) ? e : null);
				}
				copy = n;
			} else if (all && v is IDictionary) {
				IDictionary n = (IDictionary)Activator.CreateInstance(t);
				map[v] = n;
				foreach (DictionaryEntry d in (IDictionary)v) {
					object key = d.Key, e = d.Value;
					CopyValue(ref key, map, all);
					n[key] = CopyValue(ref e, map, all) ? e : null;
				}
				copy = n;
			} else if (Plain(t) && (all || Serializable(t))) {
				copy = Create(t);
				map[v] = copy;
				CopyFields(v, copy, map, all);
			} else
				return all;
			v = copy;
			return true;
		}

		// Unity's serializer leaves no serialized [Serializable] class, List or array field of a new component null.
		internal static void Fill(object o, int depth)
		{
			if (depth > 7)
				return;
			for (Type t = o.GetType(); !Base(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Members)) {
					if (!Serialized(f))
						continue;
					Type ft = f.FieldType;
					object v = f.GetValue(o);
					if (v == null) {
						if (ft.IsArray && ft.GetArrayRank() == 1)
							v = Array.CreateInstance(ft.GetElementType(), 0);
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
							v = Activator.CreateInstance(ft);
						else if (Plain(ft) && Serializable(ft))
							v = Create(ft);
						else
							continue;
						f.SetValue(o, v);
					}
					if (Plain(ft) && Serializable(ft))
						Fill(v, depth + 1);
				}
		}
	}
}
