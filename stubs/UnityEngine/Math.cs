// Stand-in for the Unity engine (not Unity's code): vectors, rotations, random numbers and a physics that hits nothing.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 forward
		{
			get { return new Vector3( 0, 0, 1 ); }
		}

		public Vector3 normalized
		{
			// A zero vector yields NaN components here, whereas Unity returns a zero vector for a
			// vector too small to normalize.
			get { return this * ( 1 / (float)Math.Sqrt( x * x + y * y + z * z ) ); }
		}

		public static Vector3 operator +( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		}

		public static Vector3 operator -( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
		}

		public static Vector3 operator *( Vector3 a, float d )
		{
			return new Vector3( a.x * d, a.y * d, a.z * d );
		}

		public static Vector3 operator *( float d, Vector3 a )
		{
			return a * d;
		}

		public static implicit operator Vector3( Vector2 v )
		{
			return new Vector3( v.x, v.y, 0 );
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		// Rotates about z, then x, then y, as Unity does.
		public static Quaternion Euler( float x, float y, float z )
		{
			return axis( 0, 1, 0, y ) * axis( 1, 0, 0, x ) * axis( 0, 0, 1, z );
		}

		static Quaternion axis( float ax, float ay, float az, float degrees )
		{
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin( half );
			return new Quaternion( ax * s, ay * s, az * s, (float)Math.Cos( half ) );
		}

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			Vector3 u = new Vector3( q.x, q.y, q.z );
			Vector3 t = 2 * cross( u, v );
			return v + q.w * t + cross( u, t );
		}

		static Vector3 cross( Vector3 a, Vector3 b )
		{
			return new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x );
		}
	}

	public static class Mathf
	{
		public static int FloorToInt( float f )
		{
			return (int)Math.Floor( f );
		}

		public static int Max( int a, int b )
		{
			return Math.Max( a, b );
		}
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();

		public static int Range( int min, int max )
		{
			return s_random.Next( min, max );
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray( Vector3 origin, Vector3 direction )
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	// There is no physics engine: a ray hits nothing, and the host reports the probe's contacts itself.
	public static class Physics
	{
		public static bool Raycast( Ray ray, out RaycastHit hit, float distance )
		{
			hit = new RaycastHit();
			return false;
		}
	}
}
