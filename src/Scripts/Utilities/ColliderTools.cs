using UnityEngine;

public static class ColliderTools {
	// A fingertip: about 0.3 inch on the screen.
	const float MinTouchSizeInInches = 0.3f;

	public static void AdjustCollidersMinSize() {
		foreach(GeneralItem item in Object.FindObjectsOfType<GeneralItem>()) {
			// an item that is also a surface keeps its collider: its top is where things rest on it
			BoxCollider2D collider = item.GetComponent<BoxCollider2D>();
			if(collider != null && item.GetComponent<Surface>() == null) {
				collider.SetMinSizeForCollider();
				item.InvalidateBounds();
			}
		}
	}

	// Grows a collider that is smaller than a fingertip. The bottom edge stays where it was,
	// so the item still rests on the same line.
	public static void SetMinSizeForCollider(this BoxCollider2D collider) {
		float dpi = Screen.dpi;
		if(dpi == 0f) {
			dpi = 163f;
		}
		float pixelsPerUnit = Screen.height / (Camera.main.orthographicSize * 2f);
		float minSize = dpi * MinTouchSizeInInches / pixelsPerUnit;

		Vector3 scale = collider.transform.localScale;
		float minWidth = minSize / Mathf.Max(Mathf.Abs(scale.x), 0.0001f);
		float minHeight = minSize / Mathf.Max(Mathf.Abs(scale.y), 0.0001f);

		Vector2 size = collider.size;
		Vector2 center = collider.center;
		if(size.x < minWidth) {
			size.x = minWidth;
		}
		if(size.y < minHeight) {
			float bottom = center.y - collider.size.y * 0.5f;
			size.y = minHeight;
			center.y = bottom + minHeight * 0.5f;
		}
		collider.size = size;
		collider.center = center;
	}
}
