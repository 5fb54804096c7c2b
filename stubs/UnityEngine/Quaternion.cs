// Stand-in for the Unity engine: a rotation. Euler angles apply Z, then X, then Y, as in the engine.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public Vector3 eulerAngles
		{
			get
			{
				// Rows of the rotation matrix, for the Y-X-Z decomposition.
				float m12 = 2f * (y * z - w * x);
				float sinX = Math.Max(-1f, Math.Min(1f, -m12));
				double ex = Math.Asin(sinX);
				double ey, ez;
				if (Math.Abs(sinX) < 0.99999f)
				{
					float m02 = 2f * (x * z + w * y);
					float m22 = 1f - 2f * (x * x + y * y);
					float m10 = 2f * (x * y + w * z);
					float m11 = 1f - 2f * (x * x + z * z);
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else
				{
					float m01 = 2f * (x * y - w * z);
					float m00 = 1f - 2f * (y * y + z * z);
					ey = Math.Atan2(m01 * Math.Sign(sinX), m00);
					ez = 0.0;
				}
				return new Vector3(degrees(ex), degrees(ey), degrees(ez));
			}
		}

		private static float degrees(double radians)
		{
			double value = radians * 180.0 / Math.PI;
			value %= 360.0;
			if (value < 0)
				value += 360.0;
			if (value > 359.9995)
				value = 0.0;
			return (float)Math.Round(value, 3);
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
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public override string ToString()
		{
			return eulerAngles.ToString();
		}
	}
}
