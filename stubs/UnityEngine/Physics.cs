// Stand-in for the Unity engine (not Unity's code): 2D bodies under gravity, box colliders, OverlapPoint
// and OnTriggerExit2D; only what the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1;
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal HashSet<Collider2D> mInside = new HashSet<Collider2D>();

		//margin の大きさの箱が重なるか
		internal bool Overlaps(Vector3 point, Vector2 margin)
		{
			return Math.Abs(point.x - transform.position.x) * 2 < size.x + margin.x
				&& Math.Abs(point.y - transform.position.y) * 2 < size.y + margin.y;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		public static Collider2D OverlapPoint(Vector2 point)
		{
			// Triggers are skipped here; Unity's OverlapPoint also finds triggers while
			// queriesHitTriggers is on, which is its default.
			return Object.FindObjectsOfType<BoxCollider2D>().FirstOrDefault(c => !c.isTrigger && c.Overlaps(new Vector3(point.x, point.y, 0), Vector2.zero));
		}

		internal static void Simulate(float deltaTime)
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			{
				body.velocity.x += gravity.x * body.gravityScale * deltaTime;
				body.velocity.y += gravity.y * body.gravityScale * deltaTime;
				// No contacts are solved, so bodies pass through each other and boxes ignore
				// rotation, unlike Unity's physics.
				body.transform.position = body.transform.position + new Vector3(body.velocity.x, body.velocity.y, 0) * deltaTime;
				body.transform.Rotate(Vector3.forward, body.angularVelocity * deltaTime);
			}

			//体がトリガーから出たらトリガーに OnTriggerExit2D を送る
			BoxCollider2D[] colliders = Object.FindObjectsOfType<BoxCollider2D>();

			foreach (BoxCollider2D trigger in colliders.Where(c => c.isTrigger))
			{
				foreach (BoxCollider2D other in colliders.Where(c => !c.isTrigger && c.rigidbody2D != null))
				{
					if (trigger.Overlaps(other.transform.position, other.size))
					{
						trigger.mInside.Add(other);
					}
					else if (trigger.mInside.Remove(other))
					{
						trigger.gameObject.SendMessage("OnTriggerExit2D", other);
					}
				}
			}
		}
	}
}
