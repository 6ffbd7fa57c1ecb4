using UnityEngine;

// The corners and edges of a floor polygon, in the collider's local space.
public class PolygonColliderUtilities {
	static PolygonColliderUtilities instance;
	public static PolygonColliderUtilities Instance {
		get {
			if(instance == null) {
				instance = new PolygonColliderUtilities();
			}
			return instance;
		}
	}

	public Vector2 TopRightPolygonPoint(PolygonCollider2D c) {
		Vector2 a, b;
		TwoExtremePoints(c, true, out a, out b);
		return a.x > b.x ? a : b;
	}

	public Vector2 TopLeftPolygonPoint(PolygonCollider2D c) {
		Vector2 a, b;
		TwoExtremePoints(c, true, out a, out b);
		return a.x > b.x ? b : a;
	}

	public Vector2 BottomRightPolygonPoint(PolygonCollider2D c) {
		Vector2 a, b;
		TwoExtremePoints(c, false, out a, out b);
		return a.x > b.x ? a : b;
	}

	public Vector2 BottomLeftPolygonPoint(PolygonCollider2D c) {
		Vector2 a, b;
		TwoExtremePoints(c, false, out a, out b);
		return a.x > b.x ? b : a;
	}

	public float BottomEdge(PolygonCollider2D c) {
		float min = Mathf.Infinity;
		foreach(Vector2 p in c.points) {
			min = Mathf.Min(min, p.y);
		}
		return min;
	}

	public float TopEdge(PolygonCollider2D c) {
		float max = -Mathf.Infinity;
		foreach(Vector2 p in c.points) {
			max = Mathf.Max(max, p.y);
		}
		return max;
	}

	public float LeftEdge(PolygonCollider2D c) {
		float min = Mathf.Infinity;
		foreach(Vector2 p in c.points) {
			min = Mathf.Min(min, p.x);
		}
		return min;
	}

	public float RightEdge(PolygonCollider2D c) {
		float max = -Mathf.Infinity;
		foreach(Vector2 p in c.points) {
			max = Mathf.Max(max, p.x);
		}
		return max;
	}

	// The two highest (top) or two lowest points: the ends of the polygon's top or bottom side.
	private void TwoExtremePoints(PolygonCollider2D c, bool top, out Vector2 first, out Vector2 second) {
		Vector2[] points = c.points;
		int firstIndex = -1;
		int secondIndex = -1;
		for(int i = 0; i < points.Length; i++) {
			if(firstIndex == -1 || IsBeyond(points[i], points[firstIndex], top)) {
				secondIndex = firstIndex;
				firstIndex = i;
			} else if(secondIndex == -1 || IsBeyond(points[i], points[secondIndex], top)) {
				secondIndex = i;
			}
		}
		first = points[firstIndex];
		second = secondIndex == -1 ? first : points[secondIndex];
	}

	private bool IsBeyond(Vector2 p, Vector2 other, bool top) {
		return top ? p.y > other.y : p.y < other.y;
	}
}
