// A stand-in for the Unity engine, not Unity: plain axis-aligned 2D physics with boxes only, no
// friction, no turned boxes and no joints, written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Forces add up and are applied as force / mass × 0.02 at the next step.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public float mass = 1;
		public float gravityScale = 1;
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public bool fixedAngle;
		internal Vector2 m_force;
		internal float m_torque;

		public void AddForce(Vector2 force)
		{
			m_force += force;
		}

		public void AddTorque(float fTorque)
		{
			m_torque += fTorque;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;

		public abstract Bounds bounds { get; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		/// <summary>
		/// From the transform's position and scale.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 vScale = transform.localScale;
				Vector3 vCenter = transform.position + new Vector3(offset.x * vScale.x, offset.y * vScale.y, 0);
				return new Bounds(vCenter, new Vector3(Mathf.Abs(size.x * vScale.x), Mathf.Abs(size.y * vScale.y), 0));
			}
		}
	}

	public class Collision2D
	{
		internal Collision2D(GameObject other)
		{
			gameObject = other;
		}

		public GameObject gameObject { get; private set; }
	}

	public static class Physics2D
	{
		// Boxes this close count as touching.
		const float TouchDistance = 0.001f;
		// A body that came down to within this much below the other's top is put on top of it.
		const float StepHeight = 0.15f;

		public static Vector2 gravity = new Vector2(0, -9.81f);
		static bool[,] s_ignore = new bool[32, 32];
		static HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreLayerCollision(int iLayer1, int iLayer2, bool bIgnore = true)
		{
			s_ignore[iLayer1, iLayer2] = bIgnore;
			s_ignore[iLayer2, iLayer1] = bIgnore;
		}

		internal static void Reset()
		{
			Array.Clear(s_ignore);
			s_contacts.Clear();
			gravity = new Vector2(0, -9.81f);
		}

		static List<Collider2D> Colliders()
		{
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
		}

		/// <summary>
		/// The enabled colliders on the mask's layers that touch the circle, triggers included.
		/// </summary>
		public static Collider2D[] OverlapCircleAll(Vector2 point, float fRadius, int iLayerMask)
		{
			return OnLayers(iLayerMask).Where(c => Distance(c.bounds, point) <= fRadius).ToArray();
		}

		/// <summary>
		/// The enabled colliders on the mask's layers that touch the box between the two corners,
		/// triggers included.
		/// </summary>
		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int iLayerMask)
		{
			Bounds area = new Bounds((pointA + pointB) / 2, new Vector2(Mathf.Abs(pointB.x - pointA.x), Mathf.Abs(pointB.y - pointA.y)));
			return OnLayers(iLayerMask).Where(c => Touching(c.bounds, area, 0)).ToArray();
		}

		static IEnumerable<Collider2D> OnLayers(int iLayerMask)
		{
			return Colliders().Where(c => (iLayerMask & 1 << c.gameObject.layer) != 0);
		}

		static float Distance(Bounds b, Vector2 point)
		{
			float dx = Math.Max(Math.Max(b.min.x - point.x, point.x - b.max.x), 0);
			float dy = Math.Max(Math.Max(b.min.y - point.y, point.y - b.max.y), 0);
			return Mathf.Sqrt(dx * dx + dy * dy);
		}

		static bool Touching(Bounds a, Bounds b, float fMargin)
		{
			return a.min.x <= b.max.x + fMargin && b.min.x <= a.max.x + fMargin && a.min.y <= b.max.y + fMargin && b.min.y <= a.max.y + fMargin;
		}

		static bool IsDynamic(Rigidbody2D body)
		{
			return body != null && !body.isKinematic;
		}

		/// <summary>
		/// Moves the dynamic bodies, then sends the enter messages of the pairs that touch now and
		/// did not at the last step, and pushes solid overlaps apart.
		/// </summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			{
				if (!body.isKinematic)
				{
					body.velocity += (gravity * body.gravityScale + body.m_force / body.mass) * dt;
					body.transform.position += (Vector3)(body.velocity * dt);
					if (!body.fixedAngle)
					{
						body.angularVelocity += body.m_torque / body.mass * dt;
						body.transform.rotation = Quaternion.Euler(body.transform.rotation.eulerAngles + new Vector3(0, 0, body.angularVelocity * dt));
					}
				}
				body.m_force = Vector2.zero;
				body.m_torque = 0;
			}

			List<Collider2D> colliders = Colliders();
			Rigidbody2D[] bodies = colliders.Select(c => c.GetComponentInParent<Rigidbody2D>()).ToArray();
			HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i];
					Collider2D b = colliders[j];
					if ((bodies[i] == null && bodies[j] == null) || a.gameObject == b.gameObject)
						continue;
					if (s_ignore[a.gameObject.layer, b.gameObject.layer] || !Touching(a.bounds, b.bounds, TouchDistance))
						continue;

					bool bSolid = !a.isTrigger && !b.isTrigger;
					bool bDynamic = IsDynamic(bodies[i]) || IsDynamic(bodies[j]);
					if (bSolid && bDynamic)
					{
						if (IsDynamic(bodies[i]) && (!IsDynamic(bodies[j]) || CameDown(a, bodies[i], b)))
							PushOut(a, bodies[i], b);
						else
							PushOut(b, bodies[j], a);
					}

					contacts.Add((a, b));
					// A shot destroyed by its first hit hurts nothing else.
					if (s_contacts.Contains((a, b)) || a.gameObject.PendingDestroy || b.gameObject.PendingDestroy)
						continue;
					if (!bSolid)
					{
						Send(a, "OnTriggerEnter2D", b);
						Send(b, "OnTriggerEnter2D", a);
					}
					else if (bDynamic)
					{
						Send(a, "OnCollisionEnter2D", new Collision2D(b.gameObject));
						Send(b, "OnCollisionEnter2D", new Collision2D(a.gameObject));
					}
				}
			}
			s_contacts = contacts;
		}

		static void Send(Collider2D target, string strMessage, object arg)
		{
			foreach (Component c in target.gameObject.m_components.ToList())
				Engine.Call(c, strMessage, arg);
		}

		static bool CameDown(Collider2D mine, Rigidbody2D body, Collider2D other)
		{
			Bounds me = mine.bounds;
			Bounds it = other.bounds;
			return me.center.y > it.center.y && me.min.y - body.velocity.y * Time.fixedDeltaTime >= it.max.y - StepHeight;
		}

		/// <summary>
		/// Moves the body out of the other box, on top when it came down onto it, else the shorter
		/// way, and stops its velocity into the other.
		/// </summary>
		static void PushOut(Collider2D mine, Rigidbody2D body, Collider2D other)
		{
			Bounds me = mine.bounds;
			Bounds it = other.bounds;
			Vector2 v = body.velocity;
			float dx = me.center.x < it.center.x ? it.min.x - me.max.x : it.max.x - me.min.x;
			float dy = me.center.y < it.center.y ? it.min.y - me.max.y : it.max.y - me.min.y;
			Vector3 vMove = Vector3.zero;
			if (CameDown(mine, body, other) || Mathf.Abs(dy) <= Mathf.Abs(dx))
			{
				vMove.y = dy;
				if (v.y * dy < 0)
					v.y = 0;
			}
			else
			{
				vMove.x = dx;
				if (v.x * dx < 0)
					v.x = 0;
			}
			body.transform.position += vMove;
			body.velocity = v;
		}
	}
}
