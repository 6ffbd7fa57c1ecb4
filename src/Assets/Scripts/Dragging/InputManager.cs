using UnityEngine;
using System.Collections.Generic;

// Reads the engine's touches and the mouse each frame and hands each finger to the IInputReceiver under it:
// DragStarted at touch-down (receivers that can be dragged), DragMoved while it moves, and on release
// DragEnded after a movement or Tap without one. A finger on no receiver drags the room (DraggableCamera).
public class InputManager : MonoBehaviour
{

	// The mouse acts as one more finger, while no touches are down
	private const int MouseFingerId = -2;

	private class Finger
	{
		public IInputReceiver receiver;
		public bool dragging;
		public bool moved;
		public Vector2 startPosition;
		public Vector2 lastPosition;
		public float lastTime;
	}

	private Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();

	void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			switch (touch.phase)
			{
			case TouchPhase.Began:
				FingerDown(touch.fingerId, touch.position);
				break;
			case TouchPhase.Moved:
				FingerMoved(touch.fingerId, touch.position);
				break;
			case TouchPhase.Ended:
				FingerUp(touch.fingerId, touch.position);
				break;
			case TouchPhase.Canceled:
				FingerCanceled(touch.fingerId);
				break;
			}
		}

		if (Input.touchCount == 0 || fingers.ContainsKey(MouseFingerId))
		{
			Vector2 mousePosition = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				FingerDown(MouseFingerId, mousePosition);
			}
			else if (Input.GetMouseButton(0))
			{
				FingerMoved(MouseFingerId, mousePosition);
			}
			if (Input.GetMouseButtonUp(0))
			{
				FingerUp(MouseFingerId, mousePosition);
			}
		}
	}

	private void FingerDown(int fingerId, Vector2 position)
	{
		Finger finger = new Finger();
		finger.receiver = ReceiverAt(position);
		if (finger.receiver == null)
		{
			finger.receiver = RoomCamera();
		}
		finger.startPosition = position;
		finger.lastPosition = position;
		finger.lastTime = Time.time;

		// One finger at a time drags a receiver; another finger on it does nothing
		foreach (Finger other in fingers.Values)
		{
			if (other.dragging && other.receiver == finger.receiver)
			{
				finger.receiver = null;
			}
		}
		fingers[fingerId] = finger;

		if (finger.receiver != null && finger.receiver.CanBeDragged())
		{
			finger.dragging = true;
			finger.receiver.DragStarted(position, fingerId);
		}
	}

	private void FingerMoved(int fingerId, Vector2 position)
	{
		Finger finger;
		if (!fingers.TryGetValue(fingerId, out finger) || position == finger.lastPosition)
		{
			return;
		}
		if (!finger.moved && (position - finger.startPosition).magnitude < MoveThreshold())
		{
			return;
		}
		finger.moved = true;

		float deltaTime = Time.time - finger.lastTime;
		finger.lastPosition = position;
		finger.lastTime = Time.time;
		if (finger.dragging && IsAlive(finger.receiver))
		{
			finger.receiver.DragMoved(position, deltaTime, fingerId);
		}
	}

	private void FingerUp(int fingerId, Vector2 position)
	{
		Finger finger;
		if (!fingers.TryGetValue(fingerId, out finger))
		{
			return;
		}
		fingers.Remove(fingerId);
		if (!IsAlive(finger.receiver))
		{
			return;
		}

		bool moved = finger.moved || (position - finger.startPosition).magnitude >= MoveThreshold();
		if (!moved)
		{
			finger.receiver.Tap(position, finger.startPosition, fingerId);
		}
		else if (finger.dragging)
		{
			finger.receiver.DragEnded(position, finger.startPosition, Time.time - finger.lastTime, fingerId);
		}
	}

	// A cancelled touch puts a picked-up item back where it was, then ends the drag there
	private void FingerCanceled(int fingerId)
	{
		Finger finger;
		if (!fingers.TryGetValue(fingerId, out finger))
		{
			return;
		}
		fingers.Remove(fingerId);
		if (!finger.dragging || !IsAlive(finger.receiver))
		{
			return;
		}

		DraggableItem item = finger.receiver as DraggableItem;
		if (item != null)
		{
			item.CancelDrag();
		}
		finger.receiver.DragEnded(finger.lastPosition, finger.startPosition, Time.time - finger.lastTime, fingerId);
	}

	// The topmost receiver whose collider is under the screen position: the highest sorting order, then the nearest z.
	// A relay (a container's back side) is ranked by itself and stands for the receiver it names.
	private IInputReceiver ReceiverAt(Vector2 position)
	{
		if (Camera.main == null)
		{
			return null;
		}
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));

		List<IInputReceiver> candidates = new List<IInputReceiver>();
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(worldPoint, Vector2.zero))
		{
			foreach (MonoBehaviour behaviour in hit.collider.gameObject.GetComponents<MonoBehaviour>())
			{
				IInputReceiver receiver = behaviour as IInputReceiver;
				if (receiver != null && behaviour.enabled && !candidates.Contains(receiver))
				{
					candidates.Add(receiver);
				}
			}
		}

		while (candidates.Count > 0)
		{
			IInputReceiver best = candidates[0];
			foreach (IInputReceiver candidate in candidates)
			{
				if (candidate.GetSortingOrder() > best.GetSortingOrder()
					|| (candidate.GetSortingOrder() == best.GetSortingOrder() && candidate.GetZValue() < best.GetZValue()))
				{
					best = candidate;
				}
			}

			IInputReceiverRelay relay = best as IInputReceiverRelay;
			if (relay == null)
			{
				return best;
			}
			IInputReceiver associated = relay.AssociatedInputReciever();
			if (IsAlive(associated))
			{
				return associated;
			}
			candidates.Remove(best);
		}
		return null;
	}

	private IInputReceiver RoomCamera()
	{
		if (Camera.main == null)
		{
			return null;
		}
		DraggableCamera draggableCamera = Camera.main.GetComponent<DraggableCamera>();
		if (draggableCamera == null || !draggableCamera.enabled)
		{
			return null;
		}
		return draggableCamera;
	}

	// Receivers are components; a destroyed one equals null
	private bool IsAlive(IInputReceiver receiver)
	{
		return (receiver as Object) != null;
	}

	// About 1.3 mm on the screen
	private float MoveThreshold()
	{
		float dpi = Screen.dpi;
		if (dpi == 0f)
		{
			dpi = 163f;
		}
		return dpi * 0.05f;
	}
}
