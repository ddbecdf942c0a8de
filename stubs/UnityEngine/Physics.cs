// Stand-in for the Unity engine, not the engine: 2D bodies, colliders and raycasts. No gravity and
// no collision response; Engine moves the bodies.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Holds 2D body and collider data and answers raycasts by testing each edge segment and circle
	/// of every active object whose layer is in the mask.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, drag;
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
		public Vector2 offset;

		/// <summary>
		/// Adds the offset and, for edges, the points without the transform's rotation or scale,
		/// unlike Unity, which applies both.
		/// </summary>
		internal Vector2 center { get { return (Vector2)transform.position + offset; } }
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public struct LayerMask
	{
		int mask;

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point, normal;
	}

	public static class Physics2D
	{
		// The nearest hit on an active edge or circle collider whose layer is in the mask; the normal
		// faces back along the ray.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D nearest = new RaycastHit2D();
			Vector2 d = direction.normalized;
			foreach(GameObject go in Engine.objects)
			{
				if(!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach(Component c in go.components)
				{
					EdgeCollider2D edge = c as EdgeCollider2D;
					CircleCollider2D circle = c as CircleCollider2D;
					if(edge != null)
						for(int i = 0; i + 1 < edge.points.Length; i++)
						{
							Vector2 a = edge.center + edge.points[i], e = edge.points[i + 1] - edge.points[i], w = a - origin;
							float denominator = Cross(d, e), t = Cross(w, e) / denominator, s = Cross(w, d) / denominator;
							if(denominator != 0 && t >= 0 && t <= distance && s >= 0 && s <= 1)
							{
								Vector2 normal = new Vector2(-e.y, e.x).normalized;
								nearest = Hit(edge, origin + d * t, Vector2.Dot(normal, d) > 0 ? -normal : normal);
								distance = t;
							}
						}
					else if(circle != null)
					{
						Vector2 m = origin - circle.center;
						float b = Vector2.Dot(m, d), inside = Vector2.Dot(m, m) - circle.radius * circle.radius, t = -b - (float)Math.Sqrt(b * b - inside);
						if(inside <= 0)
						{
							nearest = Hit(circle, origin, -d);
							distance = 0;
						}
						else if(t >= 0 && t <= distance)
						{
							nearest = Hit(circle, origin + d * t, (origin + d * t - circle.center).normalized);
							distance = t;
						}
					}
				}
			}
			return nearest;
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		static RaycastHit2D Hit(Collider2D collider, Vector2 point, Vector2 normal)
		{
			return new RaycastHit2D { collider = collider, point = point, normal = normal };
		}
	}
}
