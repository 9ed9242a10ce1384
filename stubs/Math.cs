// Stand-in for the engine (UnityEngine): vectors, colours and the maths helpers the scripts call.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0, 0); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y; }
		}

		public float magnitude
		{
			get { return (float)System.Math.Sqrt(sqrMagnitude); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public float magnitude
		{
			get { return (float)System.Math.Sqrt(sqrMagnitude); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp(t, 0, 1);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}
	}

	/// <summary>
	/// This Quaternion holds no components, so identity is an empty value, unlike Unity, where it
	/// is the rotation (0, 0, 0, 1).
	/// </summary>
	public struct Quaternion
	{
		public static Quaternion identity
		{
			get { return new Quaternion(); }
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color yellow
		{
			get { return new Color(1, 0.92f, 0.016f, 1); }
		}

		public static Color white
		{
			get { return new Color(1, 1, 1, 1); }
		}
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public static class Mathf
	{
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static float Abs(float f) { return System.Math.Abs(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		/// <summary>
		/// The seed goes to a System.Random, so a seed gives a different sequence than it does in
		/// Unity, which has its own generator.
		/// </summary>
		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// The upper bound is left out.
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}
}
