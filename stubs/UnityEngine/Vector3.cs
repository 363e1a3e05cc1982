// Stand-in for UnityEngine.Vector3. Unity can't run here.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		internal float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
		{
			get {
				Vector3 v = this;
				v.Normalize();
				return v;
			}
		}

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1e-5f ? this * (1f / m) : zero;
		}

		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }
		public static Vector3 Cross(Vector3 lhs, Vector3 rhs) { return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static float Angle(Vector3 from, Vector3 to)
		{
			// With a zero vector, normalized gives zero and the angle comes out 90 degrees;
			// Unity's Vector3.Angle returns 0 for that case.
			return (float)Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
		{
			t = Mathf.Clamp01(t);
			return from + (to - from) * t;
		}

		public static Vector3 Slerp(Vector3 from, Vector3 to, float t)
		{
			t = Mathf.Clamp01(t);
			float fm = from.magnitude, tm = to.magnitude;
			if (fm < 1e-5f || tm < 1e-5f)
				return Lerp(from, to, t);
			Vector3 axis = Cross(from, to);
			float angle = Angle(from, to);
			if (axis.sqrMagnitude < 1e-12f)
				axis = Math.Abs(from.normalized.y) < 0.99f ? Cross(from, up) : Cross(from, right);
			if (angle < 1e-4f)
				return Lerp(from, to, t);
			return Quaternion.AngleAxis(angle * t, axis) * from * ((fm + (tm - fm) * t) / fm);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m < 1e-6f ? target : current + d * (maxDistanceDelta / m);
		}

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float n = Dot(onNormal, onNormal);
			return n < 1e-15f ? zero : onNormal * (Dot(vector, onNormal) / n);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			float dt = Time.deltaTime;
			float inf = float.PositiveInfinity;
			// Each axis is damped on its own, so one axis can snap to the target while others
			// still move; Unity's Vector3.SmoothDamp checks overshoot on the whole vector at once.
			return new Vector3(
				Mathf.SmoothDamp(current.x, target.x, ref currentVelocity.x, smoothTime, inf, dt),
				Mathf.SmoothDamp(current.y, target.y, ref currentVelocity.y, smoothTime, inf, dt),
				Mathf.SmoothDamp(current.z, target.z, ref currentVelocity.z, smoothTime, inf, dt));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }
		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}
}
