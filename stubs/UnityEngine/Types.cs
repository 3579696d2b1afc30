// Stand-in for the Unity engine (not Unity's code): vectors, colours, sprites (named blank placeholders)
// and attributes; only what the scripts and the example use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public static readonly Vector2 zero = new Vector2(0, 0);

		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3
	{
		public static readonly Vector3 forward = new Vector3(0, 0, 1);

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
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
	}

	//絵のない、名前だけのスプライト
	public class Sprite : Object
	{
		/// <summary>
		/// Unity's Sprite has no public constructor (Sprite.Create builds one from a texture); this
		/// stub holds only a name.
		/// </summary>
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class ExecuteInEditMode : Attribute
	{
	}
}
