// Stand-in for UnityEngine's Animation, Animator and their clips, states and curves: no pose is computed; clips run for their length and fire their events, the Animator runs the states the host gives it; Unity can't run here.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationCullingType { AlwaysAnimate }

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[System.Serializable]
	public class AnimationCurve
	{
		readonly Keyframe[] keys;

		AnimationCurve() : this(null) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		/// <summary>
		/// Keys are joined by straight lines and tangents are ignored, unlike Unity, which
		/// interpolates between keys using their tangents.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time)
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public float length { get; set; }
		public bool loop { get; set; }

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		internal readonly AnimationClip clip;

		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

		public string name { get; }
		public bool enabled { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();

		static Animation() { Engine.Stepped += UpdateAll; }

		static void UpdateAll()
		{
			foreach (Animation a in Object.FindObjectsOfType(typeof(Animation)))
				if (a.enabled && a) a.Tick(Time.deltaTime);
		}

		public AnimationClip clip { get; set; }
		public AnimationCullingType cullingType { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.name == name);
				if (s == null && clip != null && clip.name == name) states.Add(s = new AnimationState(clip, name));
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState(clip, newName)); }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in states)
				if (o != s && o.enabled) { o.enabled = false; o.time = 0f; }
			s.enabled = true;
			return true;
		}

		/// <summary>
		/// No fade in this stub: the state switches at once, unlike Unity, which blends weights
		/// over the fade length.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }

		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }

		void Tick(float dt)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				float from = s.time, to = from + dt * s.speed, len = s.length;
				if (to <= from) continue;
				s.time = to;
				if (s.clip.loop && len > 0f && to >= len)
				{
					Fire(s, from, len);
					s.time = to % len;
					Fire(s, -1f, s.time);
				}
				else
				{
					Fire(s, from, to);
					if (!s.clip.loop && to >= len && s.enabled && s.time == to) { s.enabled = false; s.time = 0f; }
				}
			}
		}

		void Fire(AnimationState s, float from, float to)
		{
			List<AnimationEvent> due = s.clip.events.FindAll(e => (e.time > from || (from == 0f && e.time == 0f)) && e.time <= to);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			foreach (AnimationEvent e in due)
				if (gameObject.activeInHierarchy) gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(int nameHash) { this.nameHash = nameHash; }

		public int nameHash { get; }
	}

	public struct AnimatorTransitionInfo
	{
		internal AnimatorTransitionInfo(int userNameHash) { this.userNameHash = userNameHash; }

		public int userNameHash { get; }
	}

	public class Animator : Behaviour
	{
		class State { public int hash; public float length; public (string name, float value)[] floats; public AnimationClip clip; public string blend; }
		class Transition { public State from, to; public string parameter; public int hash; }

		readonly Dictionary<string, State> states = new Dictionary<string, State>();
		readonly List<Transition> transitions = new List<Transition>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		State current;
		Transition active;
		float stateTime, blend;

		static Animator() { Engine.Stepped += UpdateAll; }

		static void UpdateAll()
		{
			foreach (Animator a in Object.FindObjectsOfType(typeof(Animator)))
				if (a.enabled && a) a.Tick(Time.deltaTime);
		}

		public float transitionDuration = 0.1f;
		public float speed { get; set; } = 1f;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		public void AddState(string name, float length, params (string name, float value)[] floats)
		{
			State s = new State { hash = StringToHash(name), length = length, floats = floats };
			states[name] = s;
			if (current == null) Enter(s);
		}

		// The state's clip, weighted by a float parameter (an idle pose at 0): its events fire on the animated object, looping, while that is over half.
		public void SetClip(string state, AnimationClip clip, string blendParameter)
		{
			states[state].clip = clip;
			states[state].blend = blendParameter;
		}

		public void AddTransition(string from, string to, string boolParameter, string name)
		{
			transitions.Add(new Transition { from = states[from], to = states[to], parameter = boolParameter, hash = StringToHash(name) });
		}

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		/// <summary>
		/// Integer parameters are dropped in this stub; Unity's Animator stores them for use in
		/// transition conditions.
		/// </summary>
		public void SetInteger(string name, int value) { }

		/// <summary>
		/// layerIndex is ignored here because there is one layer, whereas Unity reports each
		/// layer's own state.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(current == null ? 0 : current.hash); }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(active == null ? 0 : active.hash); }
		public bool IsInTransition(int layerIndex) { return active != null; }

		void Enter(State s)
		{
			current = s;
			stateTime = 0f;
			// Entering a state overwrites the floats it lists, and transitions lerp them; Unity's
			// Animator never changes parameters by itself.
			foreach (var f in s.floats) floats[f.name] = f.value;
		}

		void Tick(float dt)
		{
			if (current == null) return;
			dt *= speed;
			if (active != null)
			{
				blend += dt;
				float k = transitionDuration > 0f ? Mathf.Clamp(blend / transitionDuration, 0f, 1f) : 1f;
				foreach (var f in active.to.floats)
				{
					float a = f.value;
					foreach (var g in current.floats) if (g.name == f.name) a = g.value;
					floats[f.name] = Mathf.Lerp(a, f.value, k);
				}
				if (k >= 1f) { Enter(active.to); active = null; }
				return;
			}
			stateTime += dt;
			AnimationClip c = current.clip;
			if (c != null && c.length > 0f && GetFloat(current.blend) > 0.5f)
				foreach (AnimationEvent e in c.events)
					for (float at = e.time + c.length * (float)System.Math.Floor((stateTime - dt) / c.length); at <= stateTime; at += c.length)
						if (at > stateTime - dt && gameObject.activeInHierarchy) gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
			// A transition fires on its bool alone or, without one, once the state has run its
			// length, and all transitions share one duration; Unity's transitions combine
			// conditions with exit time and have durations of their own.
			foreach (Transition t in transitions)
				if (t.from == current && (t.parameter != null ? GetBool(t.parameter) : stateTime >= current.length))
				{
					active = t;
					blend = 0f;
					if (transitionDuration <= 0f) { Enter(t.to); active = null; }
					break;
				}
		}
	}
}
