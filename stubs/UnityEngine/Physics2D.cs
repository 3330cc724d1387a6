// Stand-in for UnityEngine.Physics2D (no solver): Simulate moves bodies, then sends trigger/collision messages for overlapping colliders; geometric queries.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; private set; }
		public Rigidbody2D rigidbody { get; private set; }
		public GameObject gameObject { get; private set; }
		public ContactPoint2D[] contacts { get; private set; }
		public Vector2 relativeVelocity { get; private set; }

		internal Collision2D(Collider2D self, Collider2D other)
		{
			collider = other;
			rigidbody = other.attachedRigidbody;
			gameObject = rigidbody != null ? rigidbody.gameObject : other.gameObject;
			Rigidbody2D mine = self.attachedRigidbody;
			relativeVelocity = (rigidbody != null ? rigidbody.velocity : Vector2.zero) - (mine != null ? mine.velocity : Vector2.zero);
			// Unity reports the contact points it finds between the shapes; this stub gives a
			// single point, halfway between each collider's closest point to the other's center.
			contacts = new[] { new ContactPoint2D { point = (self.Closest(other.center) + other.Closest(self.center)) * 0.5f } };
		}
	}

	public static class Physics2D
	{
		sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
		{
			public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) { return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2); }
			public int GetHashCode((Collider2D, Collider2D) p) { return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2); }
		}

		public static Vector2 gravity = new Vector2(0f, -9.81f);
		// Overlapping pairs of the last step, and whether the pair is a trigger one.
		static Dictionary<(Collider2D, Collider2D), bool> s_Pairs = new Dictionary<(Collider2D, Collider2D), bool>(new PairComparer());

		public static bool Simulate(float step)
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Step(step);

			Collider2D[] cols = Colliders();
			Rigidbody2D[] bodies = Array.ConvertAll(cols, c => c.attachedRigidbody);
			Vector2[] centers = Array.ConvertAll(cols, c => c.center), extents = Array.ConvertAll(cols, c => c.extents);
			var now = new Dictionary<(Collider2D, Collider2D), bool>(s_Pairs.Comparer);
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					Rigidbody2D ra = bodies[i], rb = bodies[j];
					bool trigger = a.isTrigger || b.isTrigger;
					// As in Unity: a body is needed; a collision needs a dynamic one; colliders of one body don't meet.
					if (ra == null && rb == null || ReferenceEquals(ra, rb)) continue;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					Vector2 d = centers[i] - centers[j], e = extents[i] + extents[j];
					// Colliders meet here when their extents overlap, with a closest-point test
					// only when a circle is involved, not by Unity's exact shape contact.
					if (Math.Abs(d.x) > e.x || Math.Abs(d.y) > e.y) continue;
					if (a is CircleCollider2D ? !Touches(b, centers[i], extents[i].x) : b is CircleCollider2D && !Touches(a, centers[j], extents[j].x)) continue;
					now[s_Pairs.ContainsKey((b, a)) ? (b, a) : (a, b)] = trigger;
				}
			foreach (var p in now) Send(p.Key, p.Value, s_Pairs.ContainsKey(p.Key) ? "Stay" : "Enter");
			foreach (var p in s_Pairs) if (!now.ContainsKey(p.Key)) Send(p.Key, p.Value, "Exit");
			s_Pairs = now;
			return true;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			return Array.FindAll(Colliders(), c => Touches(c, point, radius));
		}

		// Shapes that a circle moved from origin along direction touches, nearest first (steps of the radius, then halving).
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
		{
			var hits = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			float step = Math.Max(radius, 0.05f);
			foreach (Collider2D c in Colliders())
				for (float t0 = 0f, t = 0f; ; t0 = t, t = Math.Min(t + step, distance))
				{
					if (Touches(c, origin + d * t, radius))
					{
						// Unity sweeps the circle exactly; here a shape the circle would only
						// touch between two samples is missed, and distance is only found to
						// within a step divided by 1024.
						for (int k = 0; k < 10 && t > 0f; k++)
						{
							float m = (t0 + t) * 0.5f;
							if (Touches(c, origin + d * m, radius)) t = m; else t0 = m;
						}
						hits.Add(new RaycastHit2D { collider = c, point = c.Closest(origin + d * t), distance = t });
						break;
					}
					if (t >= distance) break;
				}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		static Collider2D[] Colliders()
		{
			return Array.FindAll(Object.FindObjectsOfType<Collider2D>(), c => c.enabled);
		}

		static bool Touches(Collider2D c, Vector2 p, float r)
		{
			return (c.Closest(p) - p).sqrMagnitude <= r * r;
		}

		// Trigger: OnTrigger*2D(other collider); else OnCollision*2D(Collision2D), to both sides and their bodies' objects.
		static void Send((Collider2D, Collider2D) pair, bool trigger, string phase)
		{
			Notify(pair.Item1, pair.Item2, trigger, phase);
			Notify(pair.Item2, pair.Item1, trigger, phase);
		}

		static void Notify(Collider2D self, Collider2D other, bool trigger, string phase)
		{
			if (self == null) return;
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			object arg = trigger ? (object)other : new Collision2D(self, other);
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
