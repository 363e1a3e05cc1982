// Stand-in for UnityEngine's physics: colliders as world-space boxes, queries, trigger and collision messages, character and rigid bodies; Unity can't run here.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		internal Vector3 min { get { return center - size * 0.5f; } }
		internal Vector3 max { get { return center + size * 0.5f; } }

		// A collider scaled to nothing touches nothing.
		internal bool Overlaps(Bounds o)
		{
			if (size == Vector3.zero || o.size == Vector3.zero) return false;
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static void SetLayerName(int layer, string layerName) { layers[layerName] = layer; }
		public static int NameToLayer(string layerName) { int l; return layers.TryGetValue(layerName, out l) ? l : -1; }
	}

	public class Collision
	{
		internal Collision(GameObject other) { gameObject = other; }

		public GameObject gameObject { get; }
	}

	public class Collider : Component
	{
		static Collider() { Physics.Hook(); }

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal virtual Vector3 localCenter { get { return Vector3.zero; } }
		/// <summary>
		/// The base Collider, and so MeshCollider, report a zero local size, so Overlaps never
		/// reports them and they never trigger or collide; Unity's MeshCollider uses its mesh
		/// shape.
		/// </summary>
		internal virtual Vector3 localSize { get { return Vector3.zero; } }

		internal bool live { get { return this && enabled && gameObject.activeInHierarchy; } }

		public Bounds bounds
		{
			get
			{
				Vector3 c = localCenter, h = localSize * 0.5f, lo = Vector3.one * float.MaxValue, hi = lo * -1f;
				for (int i = 0; i < 8; i++)
				{
					Vector3 w = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
					lo = new Vector3(System.Math.Min(lo.x, w.x), System.Math.Min(lo.y, w.y), System.Math.Min(lo.z, w.z));
					hi = new Vector3(System.Math.Max(hi.x, w.x), System.Math.Max(hi.y, w.y), System.Math.Max(hi.z, w.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}

		internal bool Related(Collider o)
		{
			for (Transform p = o.transform; p != null; p = p.parent) if (p == transform) return true;
			for (Transform p = transform; p != null; p = p.parent) if (p == o.transform) return true;
			return false;
		}

		internal bool Body(bool controllers)
		{
			for (Transform p = transform; p != null; p = p.parent)
				if (p.GetComponent<Rigidbody>() || controllers && p.GetComponent<CharacterController>()) return true;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return Vector3.one * (radius * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return new Vector3(radius * 2f, System.Math.Max(height, radius * 2f), radius * 2f); } }
	}

	public class MeshCollider : Collider { }

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; } = Vector3.up;
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		const float skinWidth = 0.08f, stepOffset = 0.3f;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return new Vector3(radius * 2f, System.Math.Max(height, radius * 2f), radius * 2f); } }

		/// <summary>
		/// Unlike Unity's Move, the motion is applied in full with no sweep, so walls and ceilings
		/// never block it; it only lifts onto a top surface within reach and returns Below or None,
		/// never Sides or Above.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			Bounds me = bounds;
			float bottom = me.min.y, reach = System.Math.Max(stepOffset, skinWidth - motion.y), lift = 0f;
			bool grounded = false;
			foreach (Collider c in Physics.Live())
			{
				if (c.isTrigger || c == this || Related(c)) continue;
				Bounds b = c.bounds;
				if (me.min.x >= b.max.x || b.min.x >= me.max.x || me.min.z >= b.max.z || b.min.z >= me.max.z) continue;
				float top = b.max.y;
				if (bottom <= top + skinWidth && bottom >= top - reach)
				{
					grounded = true;
					lift = System.Math.Max(lift, top - bottom);
				}
			}
			if (lift > 0f) transform.position = transform.position + Vector3.up * lift;
			return grounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}

	public class Rigidbody : Component
	{
		static Rigidbody() { Physics.Hook(); }

		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			// Mass is ignored: Force and Acceleration both add force times Time.deltaTime, Impulse
			// and VelocityChange add it whole, and velocity changes at once rather than in Unity's
			// next physics step.
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force = force * Time.deltaTime;
			velocity = velocity + force;
		}
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		static Physics() { Engine.FixedStepped += UpdateTriggers; }

		internal static void Hook() { }

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		internal static List<Collider> Live()
		{
			return new List<Collider>(System.Array.ConvertAll(Object.FindObjectsOfType(typeof(Collider)), o => (Collider)o)).FindAll(c => c.enabled);
		}

		static bool InMask(Collider c, int layerMask) { return ((1 << c.gameObject.layer) & layerMask) != 0; }

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in Live())
			{
				if (!InMask(c, layerMask)) continue;
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				float dx = System.Math.Max(lo.x - position.x, System.Math.Max(0f, position.x - hi.x));
				float dy = System.Math.Max(lo.y - position.y, System.Math.Max(0f, position.y - hi.y));
				float dz = System.Math.Max(lo.z - position.z, System.Math.Max(0f, position.z - hi.z));
				if (dx * dx + dy * dy + dz * dz <= radius * radius) return true;
			}
			return false;
		}

		/// <summary>
		/// Colliders are tested as world-space boxes, so a ray past a sphere's rim can still hit;
		/// an origin inside a box counts as a hit, whereas Unity skips colliders the ray starts
		/// inside.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			Vector3 d = direction.normalized;
			foreach (Collider c in Live())
			{
				if (!InMask(c, layerMask)) continue;
				Bounds b = c.bounds;
				float near = 0f, far = distance;
				if (Slab(origin.x, d.x, b.min.x, b.max.x, ref near, ref far) && Slab(origin.y, d.y, b.min.y, b.max.y, ref near, ref far) && Slab(origin.z, d.z, b.min.z, b.max.z, ref near, ref far)) return true;
			}
			return false;
		}

		static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
		{
			if (System.Math.Abs(d) < 1e-8f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			near = System.Math.Max(near, System.Math.Min(t1, t2));
			far = System.Math.Min(far, System.Math.Max(t1, t2));
			return near <= far;
		}

		static void UpdateTriggers()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody r in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				if (r.isKinematic || !r) continue;
				if (r.useGravity) r.velocity = r.velocity + gravity * dt;
				r.position = r.position + r.velocity * dt;
				Rest(r);
			}
			List<Collider> live = Live();
			List<Collider> bodies = live.FindAll(c => c.Body(true));
			Dictionary<Collider, Bounds> box = new Dictionary<Collider, Bounds>();
			foreach (Collider c in live) box[c] = c.bounds;
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in bodies)
				foreach (Collider b in live)
				{
					int ib = bodies.IndexOf(b);
					if (a == b || !box[a].Overlaps(box[b]) || ib >= 0 && ib < bodies.IndexOf(a) || a.Related(b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !a.Body(false) && !b.Body(false)) continue;
					var key = contacts.Contains((b, a)) ? (b, a) : (a, b);
					now.Add(key);
					bool was = contacts.Contains(key);
					// Solid pairs get only OnCollisionEnter; Unity also sends OnCollisionStay and
					// OnCollisionExit, which never come from here.
					if (trigger) Contact(a, b, was ? "OnTriggerStay" : "OnTriggerEnter", false);
					else if (!was) Contact(a, b, "OnCollisionEnter", true);
				}
			foreach (var pair in contacts)
				if (!now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)) Contact(pair.Item1, pair.Item2, "OnTriggerExit", false);
			contacts = now;
		}

		// A falling body's solid collider stands on the top of a solid collider it sank into this step, as Unity's contacts hold it.
		static void Rest(Rigidbody r)
		{
			Collider me = r.GetComponent<Collider>();
			if (me == null || !me.live || me.isTrigger || r.velocity.y > 0f) return;
			foreach (Collider c in Live())
			{
				Bounds b = me.bounds, o = c.bounds;
				float sink = o.max.y - b.min.y;
				if (c.isTrigger || me.Related(c) || b.min.x >= o.max.x || o.min.x >= b.max.x || b.min.z >= o.max.z || o.min.z >= b.max.z || sink <= 0f || sink > 0.01f - r.velocity.y * Time.deltaTime) continue;
				r.position = r.position + Vector3.up * sink;
				r.velocity = new Vector3(r.velocity.x, 0f, r.velocity.z);
			}
		}

		static void Contact(Collider a, Collider b, string message, bool collision)
		{
			if (a.live && b.live) a.gameObject.SendMessage(message, collision ? new Collision(b.gameObject) : (object)b, SendMessageOptions.DontRequireReceiver);
			if (a.live && b.live) b.gameObject.SendMessage(message, collision ? new Collision(a.gameObject) : (object)a, SendMessageOptions.DontRequireReceiver);
		}
	}
}
