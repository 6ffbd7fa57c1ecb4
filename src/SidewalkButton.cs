using UnityEngine;

// The button the Wall puts at its right edge, above the sidewalk. It builds its own sprite and collider.
// A tap scrolls the sidewalk's row of characters by one screen width, bringing in the characters that stand
// to the right of the screen.
public class SidewalkButton : MonoBehaviour, IInputReceiver {

	private const float PushedScale = 0.9f;

	private SpriteRenderer spriteRenderer;

	void Awake() {
		spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		spriteRenderer.sprite = LoadSprite();
		spriteRenderer.sortingLayerName = "Wall";
		spriteRenderer.sortingOrder = 1;

		BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
		if (spriteRenderer.sprite != null) {
			box.size = spriteRenderer.sprite.bounds.size;
		} else {
			box.size = new Vector2(1f, 1f);
		}
	}

	// Loaded as the Sidewalk and the Wall load theirs
	private Sprite LoadSprite() {
		string path = "Graphics/Backgrounds/CharacterPicker_Backgrounds/" + Application.loadedLevelName + "/SUFFIX/";
		path = path.Replace("SUFFIX", Utilities.Instance.TextureSuffix());

		Sprite sprite = SpriteTextureLoader.GetSprite(path, "SidewalkButton");
		if (sprite == null) {
			sprite = Resources.Load<Sprite>(path + "SidewalkButton");
		}
		return sprite;
	}

	public void Tap(Vector2 position, Vector2 startPosition, int fingerId) {
		SetPushed(false);

		GameObject sidewalkObject = GameObject.Find("Sidewalk");
		if (sidewalkObject != null && sidewalkObject.GetComponent<DraggableSidewalk>() != null) {
			sidewalkObject.GetComponent<DraggableSidewalk>().ScrollByDistance(-RoomDimensions.Instance.CameraWidth);
		}
	}

	public void DragStarted(Vector2 position, int fingerId) {
		SetPushed(true);
	}

	// the button stays pushed while the finger moves
	public void DragMoved(Vector2 position, float deltaTime, int fingerId) {
	}

	// released after the finger moved: no scroll
	public void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId) {
		SetPushed(false);
	}

	public int GetSortingOrder() {
		return spriteRenderer.sortingOrder;
	}

	public float GetZValue() {
		return transform.position.z;
	}

	public bool CanBeDragged() {
		return true;
	}

	private void SetPushed(bool pushed) {
		float scale = pushed ? PushedScale : 1f;
		transform.localScale = new Vector3(scale, scale, 1f);
	}
}
