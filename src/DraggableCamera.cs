using UnityEngine;

// The room camera (on Camera.main). A finger on no item drags the room sideways, and an item held near the
// left or right screen edge scrolls it. The view never shows past the room's background (RoomDimensions.Bounds).
public class DraggableCamera : MonoBehaviour, IInputReceiver {

	// Share of the screen width, at each side, where a held item scrolls the room
	public float edgeWidth = 0.1f;
	// World units per second
	public float edgeScrollSpeed = 8f;

	private Camera cam;

	private int roomFingerId = -1;
	private float roomDragStartX;
	private float roomDragStartScreenX;

	private DraggableItem scrollingItem;

	void Awake() {
		cam = GetComponent<Camera>();
	}

	void Update() {
		// A combined item is switched off without being let go
		if (scrollingItem == null || !scrollingItem.gameObject.activeInHierarchy) {
			scrollingItem = null;
			return;
		}

		float edge = cam.pixelWidth * edgeWidth;
		float itemScreenX = cam.WorldToScreenPoint(scrollingItem.transform.position).x;
		float direction = 0f;
		if (itemScreenX < edge) {
			direction = -1f;
		} else if (itemScreenX > cam.pixelWidth - edge) {
			direction = 1f;
		}
		if (direction == 0f) {
			return;
		}

		float oldX = transform.position.x;
		MoveTo(oldX + direction * edgeScrollSpeed * Time.deltaTime);

		// The item keeps its place under the finger while the room moves
		Vector3 shift = new Vector3(transform.position.x - oldX, 0f, 0f);
		scrollingItem.transform.position += shift;
		scrollingItem.previousPosition += shift;
	}

	// Called on every drag move of an item
	public void checkItemScrolling(DraggableItem item) {
		scrollingItem = item;
	}

	public void stopItemDragging(DraggableItem item) {
		if (scrollingItem == item) {
			scrollingItem = null;
		}
	}

	private void MoveTo(float x) {
		Bounds room = RoomDimensions.Instance.Bounds;
		float halfWidth = RoomDimensions.Instance.CameraWidth * 0.5f;
		if (room.size.x <= halfWidth * 2f) {
			return;
		}
		x = Mathf.Clamp(x, room.min.x + halfWidth, room.max.x - halfWidth);
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	}

	// The room drag: the InputManager hands over the fingers that land on no item

	public void DragStarted(Vector2 position, int fingerId) {
		if (roomFingerId != -1) {
			return;
		}
		roomFingerId = fingerId;
		roomDragStartX = transform.position.x;
		roomDragStartScreenX = position.x;
	}

	public void DragMoved(Vector2 position, float deltaTime, int fingerId) {
		if (fingerId != roomFingerId) {
			return;
		}
		float unitsPerPixel = cam.orthographicSize * 2f / cam.pixelHeight;
		MoveTo(roomDragStartX - (position.x - roomDragStartScreenX) * unitsPerPixel);
	}

	public void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId) {
		if (fingerId == roomFingerId) {
			roomFingerId = -1;
		}
	}

	public void Tap(Vector2 position, Vector2 startPosition, int fingerId) {
		DragEnded(position, startPosition, 0f, fingerId);
	}

	// The room lies behind everything
	public int GetSortingOrder() {
		return int.MinValue;
	}

	public float GetZValue() {
		return transform.position.z;
	}

	public bool CanBeDragged() {
		return true;
	}
}
