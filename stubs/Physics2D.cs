// A stand-in of the engine's flat 2D physics (UnityEngine), our own code: no gravity, drag or friction; a
// circle is a circle and any other collider its world bounds box; turning inertia is the mass; casts see only
// the circle at their origin. It leaves out all that nothing here calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	public class Rigidbody2D : Component
	{
		public float mass = 1;
		public Vector2 velocity;
		/// <summary>
		/// Degrees a second.
		/// </summary>
		public float angularVelocity;

		Vector2 Force;
		float Torque;

		public Vector2 worldCenterOfMass => transform.position;

		/// <summary>
		/// A force changes the velocity in the next step; an impulse at once.
		/// </summary>
		public void AddForce (Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Force)
			{
				Force += force;
			}
			else
			{
				velocity += force / mass;
			}
		}

		public void AddTorque (float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Force)
			{
				Torque += torque;
			}
			else
			{
				angularVelocity += torque / mass * Mathf.Rad2Deg;
			}
		}

		public void AddForceAtPosition (Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
		{
			var Arm = position - worldCenterOfMass;
			AddForce (force, mode);
			AddTorque (Arm.x * force.y - Arm.y * force.x, mode);
		}

		public Vector2 GetPointVelocity (Vector2 point)
		{
			var Arm = point - worldCenterOfMass;
			var Spin = angularVelocity * Mathf.Deg2Rad;
			return velocity + new Vector2 (-Spin * Arm.y, Spin * Arm.x);
		}

		internal void Step ()
		{
			velocity += Force / mass * Time.deltaTime;
			angularVelocity += Torque / mass * Mathf.Rad2Deg * Time.deltaTime;
			Force = Vector2.zero;
			Torque = 0;
			transform.position += (Vector3) (velocity * Time.deltaTime);
			transform.rotation = Quaternion.Euler (0, 0, transform.rotation.eulerAngles.z + angularVelocity * Time.deltaTime);
		}
	}

	public class Collider2D : Component
	{
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D> ();

		/// <summary>
		/// The box around the shape's local corners, moved, turned and scaled into the world.
		/// </summary>
		public virtual Bounds bounds
		{
			get
			{
				var Matrix = transform.localToWorldMatrix;
				var World = Corners.Select (c => (Vector2) Matrix.MultiplyPoint3x4 (c)).ToArray ();
				var Min = new Vector2 (World.Min (p => p.x), World.Min (p => p.y));
				var Max = new Vector2 (World.Max (p => p.x), World.Max (p => p.y));
				return new Bounds { center = (Min + Max) / 2, size = Max - Min };
			}
		}

		internal virtual Vector2[] Corners => new Vector2[0];

		internal Vector2 Center => bounds.center;

		/// <summary>
		/// The collider's point nearest to point.
		/// </summary>
		internal virtual Vector2 Closest (Vector2 point)
		{
			var Box = bounds;
			return new Vector2 (System.Math.Clamp (point.x, Box.center.x - Box.size.x / 2, Box.center.x + Box.size.x / 2),
			                    System.Math.Clamp (point.y, Box.center.y - Box.size.y / 2, Box.center.y + Box.size.y / 2));
		}

		/// <summary>
		/// How far the collider reaches from its centre along the unit vector direction.
		/// </summary>
		internal virtual float Extent (Vector2 direction) => (Mathf.Abs (direction.x) * bounds.size.x + Mathf.Abs (direction.y) * bounds.size.y) / 2;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		float WorldRadius => radius * Mathf.Max (Mathf.Abs (transform.localScale.x), Mathf.Abs (transform.localScale.y));

		public override Bounds bounds => new Bounds { center = transform.position, size = new Vector3 (2 * WorldRadius, 2 * WorldRadius, 0) };

		internal override Vector2 Closest (Vector2 point)
		{
			var Offset = point - Center;
			return Offset.magnitude <= WorldRadius ? point : Center + Offset.normalized * WorldRadius;
		}

		internal override float Extent (Vector2 direction) => WorldRadius;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);

		internal override Vector2[] Corners => new[] { size / 2, size / -2, new Vector2 (size.x, -size.y) / 2, new Vector2 (-size.x, size.y) / 2 };
	}

	public class PolygonCollider2D : Collider2D
	{
		Vector2[] Points = new Vector2[0];

		/// <summary>
		/// Local points; the getter returns a copy.
		/// </summary>
		public Vector2[] points
		{
			get => (Vector2[]) Points.Clone ();
			set => Points = (Vector2[]) value.Clone ();
		}

		internal override Vector2[] Corners => Points;
	}

	public class Collision2D
	{
		public Vector2 relativeVelocity;
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Rigidbody2D rigidbody;
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> Touching = new HashSet<(Collider2D, Collider2D)> ();

		static IEnumerable<Collider2D> OnLayers (int layerMask) => Object.FindObjectsOfType<Collider2D> ().Where (c => (layerMask >> c.gameObject.layer & 1) != 0);

		/// <summary>
		/// Within the radius, give or take a contact slop that keeps resting bodies touching.
		/// </summary>
		static bool Near (Collider2D c, Vector2 point, float radius) => (c.Closest (point) - point).magnitude <= radius + 0.05f;

		/// <summary>
		/// A circle touches what lies within its radius; two boxes touch where they overlap.
		/// </summary>
		static bool Touches (Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D)
			{
				return Near (b, a.Center, a.Extent (Vector2.zero));
			}
			return b is CircleCollider2D ? Touches (b, a) : Near (b, a.Closest (b.Center), 0);
		}

		public static int OverlapCircleNonAlloc (Vector2 point, float radius, Collider2D[] results, int layerMask)
		{
			var Found = OnLayers (layerMask).Where (c => Near (c, point, radius)).Take (results.Length).ToArray ();
			Found.CopyTo (results, 0);
			return Found.Length;
		}

		/// <summary>
		/// The scripts cast with distance 0: one hit for each collider that the circle at origin touches.
		/// </summary>
		public static RaycastHit2D[] CircleCastAll (Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
		{
			return OnLayers (layerMask).Where (c => Near (c, origin, radius))
				.Select (c => new RaycastHit2D { point = c.Closest (origin), normal = (origin - c.Center).normalized, rigidbody = c.attachedRigidbody })
				.ToArray ();
		}

		/// <summary>
		/// Moves the bodies, then sends trigger and collision messages for touching pairs and pushes
		/// touching bodies apart.
		/// </summary>
		internal static void Step ()
		{
			foreach (var Body in Object.FindObjectsOfType<Rigidbody2D> ())
			{
				Body.Step ();
			}
			var All = Object.FindObjectsOfType<Collider2D> ();
			var Now = new HashSet<(Collider2D, Collider2D)> ();
			for (int i = 0; i < All.Length; i++)
			{
				for (int j = i + 1; j < All.Length; j++)
				{
					Collider2D a = All[i], b = All[j];
					if (!a.gameObject.activeSelf || !b.gameObject.activeSelf || a.gameObject == b.gameObject || !Touches (a, b))
					{
						continue;
					}
					if (a.isTrigger || b.isTrigger)
					{
						a.gameObject.SendMessage ("OnTriggerStay2D", b);
						b.gameObject.SendMessage ("OnTriggerStay2D", a);
						continue;
					}
					Now.Add ((a, b));
					Rigidbody2D BodyA = a.attachedRigidbody, BodyB = b.attachedRigidbody;
					var Closing = (BodyA?.velocity ?? Vector2.zero) - (BodyB?.velocity ?? Vector2.zero);
					if (!Touching.Contains ((a, b)))
					{
						a.gameObject.SendMessage ("OnCollisionEnter2D", new Collision2D { relativeVelocity = Closing * -1 });
						b.gameObject.SendMessage ("OnCollisionEnter2D", new Collision2D { relativeVelocity = Closing });
					}
					var Gap = b.Center - a.Center;
					var Line = Gap.normalized;
					var Depth = a.Extent (Line) + b.Extent (Line) - Gap.magnitude;
					if (BodyA != null && BodyB != null && Depth > 0)
					{
						var ShareA = BodyB.mass / (BodyA.mass + BodyB.mass);
						var Speed = Mathf.Max (0, Vector2.Dot (Closing, Line));
						a.transform.position -= (Vector3) (Line * Depth * ShareA);
						b.transform.position += (Vector3) (Line * Depth * (1 - ShareA));
						BodyA.velocity -= Line * Speed * ShareA;
						BodyB.velocity += Line * Speed * (1 - ShareA);
					}
				}
			}
			Touching = Now;
		}
	}
}
