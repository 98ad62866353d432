// Stand-in for the Unity engine's 2D physics: boxes without rotation, gravity, a body landing on top of a
// solid collider, and the collision and trigger messages. Not the engine's physics.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;

		/// <summary>A force acts for one fixed step, on a mass of 1.</summary>
		public void AddForce(Vector2 force) { velocity += force * Time.deltaTime; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal Vector2 center { get { return (Vector2)transform.position + offset; } }
		internal float bottom { get { return center.y - size.y / 2; } }

		internal bool Touches(Vector2 point, Vector2 half, float margin)
		{
			Vector2 distance = center - point;
			return Mathf.Abs(distance.x) < size.x / 2 + half.x + margin && Mathf.Abs(distance.y) < size.y / 2 + half.y + margin;
		}

		internal bool Touches(BoxCollider2D other, float margin) { return Touches(other.center, other.size * 0.5f, margin); }
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public struct LayerMask
	{
		public int value;
	}

	public static class Physics2D
	{
		const float Gravity = -9.81f;
		const float ContactMargin = 0.01f;
		// Touching objects, and overlapping colliders where one is a trigger, as of the last step.
		internal static readonly HashSet<(Object, Object)> contacts = new HashSet<(Object, Object)>();

		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			foreach (BoxCollider2D c in Colliders())
				if ((layerMask & 1 << c.gameObject.layer) != 0 && c.Touches(point, new Vector2(0, 0), 0)) return c;
			return null;
		}

		static List<BoxCollider2D> Colliders()
		{
			List<BoxCollider2D> found = new List<BoxCollider2D>();
			foreach (GameObject g in Engine.Objects)
				if (g.activeInHierarchy)
					foreach (BoxCollider2D c in g.GetComponents<BoxCollider2D>())
						if (c.enabled) found.Add(c);
			return found;
		}

		internal static void Step()
		{
			List<BoxCollider2D> all = Colliders();
			foreach (BoxCollider2D mine in all)
			{
				Rigidbody2D body = mine.rigidbody2D;
				if (body == null || body.isKinematic || mine.isTrigger) continue;
				body.velocity.y += Gravity * Time.deltaTime;
				body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
				foreach (BoxCollider2D other in all)
					if (other.gameObject != mine.gameObject && !other.isTrigger && body.velocity.y <= 0 && mine.Touches(other, 0))
					{
						// A falling body is set on top of any solid box it overlaps, whatever side
						// it came from, unlike Unity, which separates bodies along the contact
						// normal.
						body.transform.position += new Vector3(0, other.center.y + other.size.y / 2 - mine.bottom, 0);
						body.velocity.y = 0;
					}
			}

			HashSet<(Object, Object)> now = new HashSet<(Object, Object)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					BoxCollider2D a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || a.rigidbody2D == null && b.rigidbody2D == null) continue;
					if (a.isTrigger || b.isTrigger)
					{
						if (a.Touches(b, 0) && now.Add((a, b)) && !contacts.Contains((a, b)))
						{
							// Only the entry message goes to triggers here; Unity also sends
							// OnTriggerStay2D while they overlap and OnTriggerExit2D when the
							// overlap ends.
							a.gameObject.SendMessage("OnTriggerEnter2D", b);
							b.gameObject.SendMessage("OnTriggerEnter2D", a);
						}
					}
					else if (a.Touches(b, ContactMargin) && now.Add((a.gameObject, b.gameObject)) && !contacts.Contains((a.gameObject, b.gameObject)))
						Collide("OnCollisionEnter2D", a.gameObject, b.gameObject);
				}
			foreach ((Object a, Object b) in contacts)
				if (a is GameObject && !now.Contains((a, b))) Collide("OnCollisionExit2D", (GameObject)a, (GameObject)b);
			contacts.Clear();
			contacts.UnionWith(now);
		}

		static void Collide(string message, GameObject a, GameObject b)
		{
			a.SendMessage(message, new Collision2D { gameObject = b });
			b.SendMessage(message, new Collision2D { gameObject = a });
		}
	}
}
