// Stand-in for the game engine's math types (UnityEngine): vectors, quaternions, colours, bounds,
// rays, Mathf and Random, with the engine's conventions (left-handed axes, angles in degrees).
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// These are pure managed versions of the engine's vectors, quaternions, colours, bounds, rays,
	/// Mathf and Random. Each type has only a subset of the engine's members; Vector2, for
	/// instance, lacks normalized, magnitude and Dot.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public float this [int index] {
			get { return index == 0 ? x : index == 1 ? y : throw new IndexOutOfRangeException ("Invalid Vector2 index!"); }
			set { if (index == 0) x = value; else if (index == 1) y = value; else throw new IndexOutOfRangeException ("Invalid Vector2 index!"); }
		}

		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public float sqrMagnitude { get { return x * x + y * y; } }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator - (Vector2 a) { return new Vector2 (-a.x, -a.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator * (float d, Vector2 a) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }
		public static bool operator == (Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals (object other) { return other is Vector2 v && x.Equals (v.x) && y.Equals (v.y); }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2); }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3 (float x, float y) { this.x = x; this.y = y; z = 0; }

		public float this [int index] {
			get {
				switch (index) {
				case 0: return x;
				case 1: return y;
				case 2: return z;
				default: throw new IndexOutOfRangeException ("Invalid Vector3 index!");
				}
			}
			set {
				switch (index) {
				case 0: x = value; break;
				case 1: y = value; break;
				case 2: z = value; break;
				default: throw new IndexOutOfRangeException ("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize (this); } }

		public static Vector3 Normalize (Vector3 v)
		{
			float m = v.magnitude;
			return m > 1e-5f ? v / m : zero;
		}

		public static float Magnitude (Vector3 a) { return a.magnitude; }
		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }

		/// <summary>Angle in degrees between the two directions, 0 to 180.</summary>
		public static float Angle (Vector3 from, Vector3 to)
		{
			float denominator = (float)Math.Sqrt (from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < 1e-15f)
				return 0f;
			float dot = Mathf.Clamp (Dot (from, to) / denominator, -1f, 1f);
			return (float)Math.Acos (dot) * Mathf.Rad2Deg;
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m < 1e-6f)
				return target;
			return current + d / m * maxDistanceDelta;
		}

		/// <summary>
		/// Turns the direction of a toward b by the fraction t of the angle between them, and
		/// interpolates the length linearly.
		/// </summary>
		public static Vector3 Slerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < 1e-6f || mb < 1e-6f)
				return Lerp (a, b, t);
			Vector3 da = a / ma, db = b / mb;
			float angle = (float)Math.Acos (Mathf.Clamp (Dot (da, db), -1f, 1f));
			return TurnTowards (da, db, angle * t) * (ma + (mb - ma) * t);
		}

		public static Vector3 RotateTowards (Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float cm = current.magnitude, tm = target.magnitude;
			if (cm < 1e-6f || tm < 1e-6f)
				return MoveTowards (current, target, maxMagnitudeDelta);
			Vector3 cd = current / cm, td = target / tm;
			float angle = (float)Math.Acos (Mathf.Clamp (Dot (cd, td), -1f, 1f));
			Vector3 dir = TurnTowards (cd, td, Math.Min (angle, maxRadiansDelta));
			return dir * Mathf.MoveTowards (cm, tm, maxMagnitudeDelta);
		}

		// Turns the unit vector from toward the unit vector to by the given angle in radians.
		static Vector3 TurnTowards (Vector3 from, Vector3 to, float radians)
		{
			float dot = Mathf.Clamp (Dot (from, to), -1f, 1f);
			Vector3 ortho = to - from * dot;
			if (ortho.sqrMagnitude < 1e-12f) {
				if (dot > 0)
					return from;
				ortho = Cross (from, Math.Abs (from.x) < 0.9f ? right : up);
			}
			ortho = ortho.normalized;
			return from * (float)Math.Cos (radians) + ortho * (float)Math.Sin (radians);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object other) { return other is Vector3 v && x.Equals (v.x) && y.Equals (v.y) && z.Equals (v.z); }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2); }

		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static implicit operator Color (Vector4 v) { return new Color (v.x, v.y, v.z, v.w); }
		public static implicit operator Vector4 (Color c) { return new Vector4 (c.r, c.g, c.b, c.a); }

		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// <summary>Rotates the point by the rotation.</summary>
		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), with u the vector part.
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross (u, v);
			return v + q.w * t + Vector3.Cross (u, t);
		}

		public static bool operator == (Quaternion a, Quaternion b) { return Dot (a, b) > 0.999999f; }
		public static bool operator != (Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals (object other) { return other is Quaternion q && x.Equals (q.x) && y.Equals (q.y) && z.Equals (q.z) && w.Equals (q.w); }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2) ^ (w.GetHashCode () >> 1); }

		public static float Dot (Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin (half);
			return new Quaternion (n.x * s, n.y * s, n.z * s, (float)Math.Cos (half));
		}

		public static Quaternion Inverse (Quaternion q)
		{
			float n = Dot (q, q);
			if (n < 1e-12f)
				return identity;
			return new Quaternion (-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		/// <summary>Rotation of z degrees about z, then x about x, then y about y.</summary>
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		}

		public static Quaternion Euler (Vector3 euler) { return Euler (euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles {
			get {
				float m01 = 2 * (x * y - w * z), m02 = 2 * (x * z + w * y);
				float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m12 = 2 * (y * z - w * x);
				float m20 = 2 * (x * z - w * y), m22 = 1 - 2 * (x * x + y * y), m00 = 1 - 2 * (y * y + z * z);
				float ex, ey, ez;
				if (Math.Abs (m12) < 0.99999f) {
					ex = (float)Math.Asin (-m12);
					ey = (float)Math.Atan2 (m02, m22);
					ez = (float)Math.Atan2 (m10, m11);
				} else {
					ex = m12 < 0 ? (float)Math.PI / 2 : -(float)Math.PI / 2;
					ey = (float)Math.Atan2 (-m20, m00);
					ez = 0;
				}
				return new Vector3 (Wrap (ex * Mathf.Rad2Deg), Wrap (ey * Mathf.Rad2Deg), Wrap (ez * Mathf.Rad2Deg));
			}
			set { this = Euler (value); }
		}

		static float Wrap (float degrees)
		{
			degrees %= 360f;
			return degrees < 0 ? degrees + 360f : degrees;
		}

		public static Quaternion LookRotation (Vector3 forward) { return LookRotation (forward, Vector3.up); }

		/// <summary>Rotation whose forward is the given direction and whose up leans to upwards.</summary>
		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude < 1e-12f)
				return identity;
			Vector3 r = Vector3.Cross (upwards, f);
			if (r.sqrMagnitude < 1e-12f)
				r = Vector3.Cross (Math.Abs (f.y) < 0.9f ? Vector3.up : Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross (f, r);
			return FromAxes (r, u, f);
		}

		// Quaternion from the rotation matrix whose columns are the given axes.
		static Quaternion FromAxes (Vector3 r, Vector3 u, Vector3 f)
		{
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0) {
				float s = (float)Math.Sqrt (trace + 1f) * 2f;
				q = new Quaternion ((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			} else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt (1f + m00 - m11 - m22) * 2f;
				q = new Quaternion (0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if (m11 > m22) {
				float s = (float)Math.Sqrt (1f + m11 - m00 - m22) * 2f;
				q = new Quaternion ((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = (float)Math.Sqrt (1f + m22 - m00 - m11) * 2f;
				q = new Quaternion ((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize (q);
		}

		static Quaternion Normalize (Quaternion q)
		{
			float n = (float)Math.Sqrt (Dot (q, q));
			return n < 1e-12f ? identity : new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion Lerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			if (Dot (a, b) < 0)
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
			return Normalize (new Quaternion (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			float dot = Dot (a, b);
			if (dot < 0) {
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			if (dot > 0.9995f)
				return Lerp (a, b, t);
			float theta = (float)Math.Acos (dot);
			float sin = (float)Math.Sin (theta);
			float wa = (float)Math.Sin ((1 - t) * theta) / sin, wb = (float)Math.Sin (t * theta) / sin;
			return Normalize (new Quaternion (a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color (float r, float g, float b) : this (r, g, b, 1f) {}

		public static Color red { get { return new Color (1, 0, 0, 1); } }
		public static Color green { get { return new Color (0, 1, 0, 1); } }
		public static Color blue { get { return new Color (0, 0, 1, 1); } }
		public static Color yellow { get { return new Color (1, 0.921568632f, 0.0156862754f, 1); } }
		public static Color white { get { return new Color (1, 1, 1, 1); } }
		public static Color black { get { return new Color (0, 0, 0, 1); } }

		public static Color operator * (Color c, float f) { return new Color (c.r * f, c.g * f, c.b * f, c.a * f); }
		public static Color operator * (float f, Color c) { return c * f; }
		public static Color operator * (Color x, Color y) { return new Color (x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
		public static Color operator + (Color x, Color y) { return new Color (x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator - (Color x, Color y) { return new Color (x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public static bool operator == (Color x, Color y)
		{
			float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}
		public static bool operator != (Color x, Color y) { return !(x == y); }
		public override bool Equals (object other) { return other is Color c && r.Equals (c.r) && g.Equals (c.g) && b.Equals (c.b) && a.Equals (c.a); }
		public override int GetHashCode () { return r.GetHashCode () ^ (g.GetHashCode () << 2) ^ (b.GetHashCode () >> 2) ^ (a.GetHashCode () >> 1); }

		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color (Color32 c) { return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public static implicit operator Color32 (Color c)
		{
			return new Color32 (ToByte (c.r), ToByte (c.g), ToByte (c.b), ToByte (c.a));
		}

		static byte ToByte (float f) { return (byte)Mathf.Clamp (Mathf.RoundToInt (f * 255f), 0, 255); }
	}

	public struct Bounds
	{
		Vector3 m_center;
		Vector3 m_extents;

		public Bounds (Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
		public Vector3 min { get { return m_center - m_extents; } }
		public Vector3 max { get { return m_center + m_extents; } }

		public void SetMinMax (Vector3 min, Vector3 max)
		{
			m_extents = (max - min) * 0.5f;
			m_center = min + m_extents;
		}

		public void Encapsulate (Vector3 point)
		{
			Vector3 lo = min, hi = max;
			SetMinMax (new Vector3 (Math.Min (lo.x, point.x), Math.Min (lo.y, point.y), Math.Min (lo.z, point.z)),
				new Vector3 (Math.Max (hi.x, point.x), Math.Max (hi.y, point.y), Math.Max (hi.z, point.z)));
		}

		public bool Intersects (Bounds other)
		{
			Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
			return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
		}

		public override string ToString () { return "Center: " + m_center + ", Extents: " + m_extents; }
	}

	public struct Ray
	{
		Vector3 m_origin;
		Vector3 m_direction;

		public Ray (Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }

		public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
		public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
		public Vector3 GetPoint (float distance) { return m_origin + m_direction * distance; }

		public override string ToString () { return "Origin: " + m_origin + ", Dir: " + m_direction; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = 180f / PI;
		/// <summary>
		/// This stub uses a fixed denormal value, whereas Unity picks the smallest normal float
		/// instead on platforms that flush denormals to zero.
		/// </summary>
		public const float Epsilon = 1.401298E-45f;

		public static float Abs (float f) { return Math.Abs (f); }
		public static int Abs (int value) { return Math.Abs (value); }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01 (float value) { return Clamp (value, 0f, 1f); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
		public static float MoveTowards (float current, float target, float maxDelta)
		{
			return Math.Abs (target - current) <= maxDelta ? target : current + Math.Sign (target - current) * maxDelta;
		}
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Floor (float f) { return (float)Math.Floor (f); }
		public static float Round (float f) { return (float)Math.Round (f); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }
		// Halves go to the even neighbour, as the engine does.
		public static int RoundToInt (float f) { return (int)Math.Round (f); }

		public static bool Approximately (float a, float b)
		{
			return Math.Abs (b - a) < Math.Max (1E-06f * Math.Max (Math.Abs (a), Math.Abs (b)), Epsilon * 8f);
		}
	}

	/// <summary>
	/// Draws from an unseeded System.Random rather than the engine's generator, and has no
	/// InitState or state. Sequences therefore cannot be reseeded or repeated the way Unity's can.
	/// </summary>
	public static class Random
	{
		static System.Random s_random = new System.Random ();

		/// <summary>A float between min and max, both included.</summary>
		public static float Range (float min, float max) { return min + (float)s_random.NextDouble () * (max - min); }

		/// <summary>An int from min up to, but not including, max; min when max is not above it.</summary>
		public static int Range (int min, int max) { return max > min ? s_random.Next (min, max) : min; }

		public static float value { get { return (float)s_random.NextDouble (); } }
	}
}
