// Stand-in for UnityEngine.Collider2D, CircleCollider2D, BoxCollider2D: shapes for Physics2D's overlap tests (circle: radius x scale; box: size x scale, turned by the z rotation).
using System;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }
		internal Vector2 center { get { return (Vector2)transform.position + offset; } }
		// Nearest point of the shape to p (p itself when inside).
		internal abstract Vector2 Closest(Vector2 p);
		// Half size of the axis-aligned bounds.
		internal abstract Vector2 extents { get; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override Vector2 extents { get { return new Vector2(worldRadius, worldRadius); } }

		internal override Vector2 Closest(Vector2 p)
		{
			Vector2 c = center, d = p - c;
			float r = worldRadius;
			return d.magnitude <= r ? p : c + d.normalized * r;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		Vector2 half { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f; } }
		float angle { get { return transform.eulerAngles.z * (MathF.PI / 180f); } }

		internal override Vector2 extents
		{
			get
			{
				Vector2 h = half;
				float c = Math.Abs(MathF.Cos(angle)), s = Math.Abs(MathF.Sin(angle));
				return new Vector2(c * h.x + s * h.y, s * h.x + c * h.y);
			}
		}

		internal override Vector2 Closest(Vector2 p)
		{
			Vector2 o = center, d = p - o, h = half;
			float c = MathF.Cos(angle), s = MathF.Sin(angle);
			float x = Math.Clamp(c * d.x + s * d.y, -h.x, h.x), y = Math.Clamp(c * d.y - s * d.x, -h.y, h.y);
			return o + new Vector2(c * x - s * y, s * x + c * y);
		}
	}
}
