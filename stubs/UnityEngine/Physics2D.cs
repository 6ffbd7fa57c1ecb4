// Stand-in for UnityEngine (Unity 4): 2D colliders and ray casts with real geometry.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Collider2D : Behaviour {
		// The outline in world space: the local shape under the transform's position, rotation and scale.
		internal Vector2[] WorldOutline() {
			Vector2[] local = LocalOutline();
			Vector2[] world = new Vector2[local.Length];
			Transform t = transform;
			for (int i = 0; i < local.Length; i++) world[i] = t.TransformPoint(local[i]);
			return world;
		}

		internal virtual Vector2[] LocalOutline() { return new Vector2[0]; }

		// Sized to the sprite of the object it is added to, as the editor does.
		internal virtual void FitToSprite(Bounds spriteBounds) {
		}
	}

	public sealed class BoxCollider2D : Collider2D {
		private Vector2 m_Center = Vector2.zero;
		private Vector2 m_Size = new Vector2(1f, 1f);

		public Vector2 center {
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector2 size {
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override Vector2[] LocalOutline() {
			Vector2 e = m_Size * 0.5f;
			return new Vector2[] {
				new Vector2(m_Center.x - e.x, m_Center.y - e.y),
				new Vector2(m_Center.x + e.x, m_Center.y - e.y),
				new Vector2(m_Center.x + e.x, m_Center.y + e.y),
				new Vector2(m_Center.x - e.x, m_Center.y + e.y)
			};
		}

		internal override void FitToSprite(Bounds spriteBounds) {
			m_Center = spriteBounds.center;
			m_Size = spriteBounds.size;
		}
	}

	public sealed class PolygonCollider2D : Collider2D {
		private Vector2[] m_Points = new Vector2[] {
			new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
		};

		public Vector2[] points {
			get { return (Vector2[])m_Points.Clone(); }
			set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		internal override Vector2[] LocalOutline() { return m_Points; }

		internal override void FitToSprite(Bounds spriteBounds) {
			Vector3 min = spriteBounds.min, max = spriteBounds.max;
			m_Points = new Vector2[] { new Vector2(min.x, min.y), new Vector2(max.x, min.y), new Vector2(max.x, max.y), new Vector2(min.x, max.y) };
		}
	}

	public struct RaycastHit2D {
		internal Collider2D m_Collider;
		internal Vector2 m_Point;
		internal float m_Distance;

		public Collider2D collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector2 point { get { return m_Point; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	public static class Physics2D {
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) {
			return RaycastAll(origin, direction, Mathf.Infinity);
		}

		// Hits against enabled colliders of active objects, nearest first; a zero direction tests the point.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) {
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			bool pointTest = direction.sqrMagnitude < 1E-12f;
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in EngineState.colliders.ToArray()) {
				if (!c.enabled || c.m_Destroyed || !c.m_GameObject.activeInHierarchy) continue;
				Vector2[] outline = c.WorldOutline();
				if (outline.Length < 3) continue;
				RaycastHit2D hit = new RaycastHit2D();
				hit.m_Collider = c;
				if (Geometry.Contains(outline, origin)) {
					hit.m_Point = origin;
					hits.Add(hit);
					continue;
				}
				if (pointTest) continue;
				float t;
				if (!Geometry.RayCast(outline, origin, dir, distance, out t)) continue;
				hit.m_Point = origin + dir * t;
				hit.m_Distance = t;
				hits.Add(hit);
			}
			// Stable: equal distances keep the colliders' order.
			RaycastHit2D[] found = hits.ToArray();
			int[] order = new int[found.Length];
			for (int i = 0; i < order.Length; i++) order[i] = i;
			Array.Sort(order, (a, b) => {
				int d = found[a].m_Distance.CompareTo(found[b].m_Distance);
				return d != 0 ? d : a.CompareTo(b);
			});
			RaycastHit2D[] result = new RaycastHit2D[found.Length];
			for (int i = 0; i < order.Length; i++) result[i] = found[order[i]];
			return result;
		}
	}

	internal static class Geometry {
		private const float Tolerance = 1E-05f;

		// Inside or on the outline.
		internal static bool Contains(Vector2[] polygon, Vector2 p) {
			bool inside = false;
			for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++) {
				Vector2 a = polygon[j], b = polygon[i];
				if (DistanceToSegment(p, a, b) <= Tolerance) return true;
				if ((b.y > p.y) != (a.y > p.y) && p.x < (a.x - b.x) * (p.y - b.y) / (a.y - b.y) + b.x) inside = !inside;
			}
			return inside;
		}

		private static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b) {
			Vector2 ab = b - a;
			float sqrLength = ab.sqrMagnitude;
			float t = sqrLength > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / sqrLength) : 0f;
			return (a + ab * t - p).magnitude;
		}

		// The nearest crossing of the ray with the outline's edges within maxDistance.
		internal static bool RayCast(Vector2[] polygon, Vector2 origin, Vector2 dir, float maxDistance, out float distance) {
			distance = float.PositiveInfinity;
			for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++) {
				Vector2 a = polygon[j], b = polygon[i];
				Vector2 e = b - a;
				float denom = dir.x * e.y - dir.y * e.x;
				if (Math.Abs(denom) < 1E-12f) continue;
				Vector2 ao = a - origin;
				float t = (ao.x * e.y - ao.y * e.x) / denom;
				float u = (ao.x * dir.y - ao.y * dir.x) / denom;
				if (t < 0f || u < -Tolerance || u > 1f + Tolerance || t > maxDistance || t >= distance) continue;
				distance = t;
			}
			return !float.IsPositiveInfinity(distance);
		}
	}
}
