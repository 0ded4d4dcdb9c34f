// Stand-in for UnityEngine.Quaternion: rotations, Euler angles in Unity's Z-X-Y order.
namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double h = angle * Math.PI / 360.0, s = Math.Sin(h);
			return new Quaternion((float)(n.x * s), (float)(n.y * s), (float)(n.z * s), (float)Math.Cos(h));
		}

		// z about Z, then x about X, then y about Y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		// 0 to 360 each.
		public Vector3 eulerAngles
		{
			get
			{
				double m12 = 2.0 * (y * z - w * x), ex, ey, ez;
				if (Math.Abs(m12) < 0.999999)
				{
					ex = Math.Asin(-m12);
					ey = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
					ez = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
				}
				else
				{
					ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
					ey = Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z));
					ez = 0;
				}
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
			set { this = Euler(value); }
		}

		static float Degrees(double rad)
		{
			float d = (float)(rad * 180.0 / Math.PI);
			if (d <= 0f) d += 360f;
			return d >= 360f ? d - 360f : d;
		}

		// Along the shorter arc, t clamped to 0..1.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, ka = 1.0 - t, kb = t;
			if (dot < 0) { dot = -dot; kb = -kb; }
			if (dot < 0.9999)
			{
				double th = Math.Acos(dot), s = Math.Sin(th);
				ka = Math.Sin((1.0 - t) * th) / s;
				kb = Math.Sign(kb) * Math.Sin(t * th) / s;
			}
			double x = ka * a.x + kb * b.x, y = ka * a.y + kb * b.y, z = ka * a.z + kb * b.z, w = ka * a.w + kb * b.w;
			double n = Math.Sqrt(x * x + y * y + z * z + w * w);
			return new Quaternion((float)(x / n), (float)(y / n), (float)(z / n), (float)(w / n));
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity with no message, where Unity also returns identity but
			// logs that the look rotation viewing vector is zero.
			if (f == Vector3.zero) return identity;
			Vector3 r = Vector3.Cross(upwards, f).normalized;
			// Looking along the up vector: turn forward straight onto it.
			if (r == Vector3.zero) return AngleAxis(Vector3.Angle(Vector3.forward, f), Vector3.Cross(Vector3.forward, f));
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}

		// The rotation whose matrix has the columns r, u, f.
		static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			double t = r.x + u.y + f.z, s;
			if (t > 0)
			{
				s = 0.5 / Math.Sqrt(t + 1.0);
				return new Quaternion((float)((u.z - f.y) * s), (float)((f.x - r.z) * s), (float)((r.y - u.x) * s), (float)(0.25 / s));
			}
			if (r.x > u.y && r.x > f.z)
			{
				s = 2.0 * Math.Sqrt(1.0 + r.x - u.y - f.z);
				return new Quaternion((float)(0.25 * s), (float)((u.x + r.y) / s), (float)((f.x + r.z) / s), (float)((u.z - f.y) / s));
			}
			if (u.y > f.z)
			{
				s = 2.0 * Math.Sqrt(1.0 + u.y - r.x - f.z);
				return new Quaternion((float)((u.x + r.y) / s), (float)(0.25 * s), (float)((f.y + u.z) / s), (float)((f.x - r.z) / s));
			}
			s = 2.0 * Math.Sqrt(1.0 + f.z - r.x - u.y);
			return new Quaternion((float)((f.x + r.z) / s), (float)((f.y + u.z) / s), (float)(0.25 * s), (float)((r.y - u.x) / s));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}
	}
}
