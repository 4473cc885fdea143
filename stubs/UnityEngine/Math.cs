// Stand-in for the Unity engine's value types (Vector2, Vector3, Quaternion, Color): plain math, no renderer.
using System;
using System.Globalization;

namespace UnityEngine {

	/// <summary>
	/// Unlike Unity's Vector2, this one has no normalized, Dot, Distance or Lerp. Only the members
	/// below exist.
	/// </summary>
	[Serializable]
	public struct Vector2 : IEquatable<Vector2> {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 one => new Vector2(1f, 1f);

		public float magnitude => (float)Math.Sqrt(x * x + y * y);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

		// Unity treats vectors closer than 1e-5 as equal.
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

		public float sqrMagnitude => x * x + y * y;

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public bool Equals(Vector2 other) => x.Equals(other.x) && y.Equals(other.y);
		public override bool Equals(object obj) => obj is Vector2 v && Equals(v);
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	/// <summary>
	/// Unlike Unity's Vector3, this one has no normalized, Dot, Cross, Lerp or direction constants
	/// such as up and forward. Only the members below exist.
	/// </summary>
	[Serializable]
	public struct Vector3 : IEquatable<Vector3> {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0f) {}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);

		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public float sqrMagnitude => x * x + y * y + z * z;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 delta = target - current;
			float distance = delta.magnitude;
			if (distance <= maxDistanceDelta || distance == 0f) {
				return target;
			}
			return current + delta / distance * maxDistanceDelta;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		public void Scale(Vector3 scale) {
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		public bool Equals(Vector3 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
		public override bool Equals(object obj) => obj is Vector3 v && Equals(v);
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	/// <summary>Rotation as a unit quaternion; Euler angles in degrees, applied Z, then X, then Y (Unity's order).</summary>
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion> {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		/// <summary>
		/// Only Quaternion times Quaternion is defined. Unity's Quaternion times Vector3 for
		/// rotating a point is absent here, and so are Inverse, AngleAxis, Slerp and LookRotation.
		/// </summary>
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static bool operator ==(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

		public static Quaternion Euler(float x, float y, float z) {
			Quaternion q = new Quaternion();
			q.eulerAngles = new Vector3(x, y, z);
			return q;
		}

		public Vector3 eulerAngles {
			get {
				double sinX = 2.0 * (w * x - y * z);
				sinX = Math.Max(-1.0, Math.Min(1.0, sinX));
				double ex = Math.Asin(sinX);
				double ey, ez;
				if (Math.Abs(sinX) < 0.9999999) {
					ey = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
					ez = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
				} else {
					ey = Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z));
					ez = 0.0;
				}
				return new Vector3(_degrees(ex), _degrees(ey), _degrees(ez));
			}
			set {
				double hx = value.x * Math.PI / 360.0, hy = value.y * Math.PI / 360.0, hz = value.z * Math.PI / 360.0;
				double cx = Math.Cos(hx), sx = Math.Sin(hx);
				double cy = Math.Cos(hy), sy = Math.Sin(hy);
				double cz = Math.Cos(hz), sz = Math.Sin(hz);
				// q = qy * qx * qz
				x = (float)(cy * sx * cz + sy * cx * sz);
				y = (float)(sy * cx * cz - cy * sx * sz);
				z = (float)(cy * cx * sz - sy * sx * cz);
				w = (float)(cy * cx * cz + sy * sx * sz);
			}
		}

		private static float _degrees(double radians) {
			double d = radians * 180.0 / Math.PI;
			if (d < 0) {
				d += 360.0;
			}
			if (d >= 359.9999) {
				d = 0;
			}
			return (float)d;
		}

		public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		public override bool Equals(object obj) => obj is Quaternion q && Equals(q);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}

	[Serializable]
	public struct Color : IEquatable<Color> {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f) {}

		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color clear => new Color(0f, 0f, 0f, 0f);

		public static bool operator ==(Color p, Color q) {
			float dr = p.r - q.r, dg = p.g - q.g, db = p.b - q.b, da = p.a - q.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}
		public static bool operator !=(Color p, Color q) => !(p == q);

		public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
		public override bool Equals(object obj) => obj is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}
}
