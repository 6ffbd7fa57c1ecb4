using UnityEngine;

// An item that takes input from the InputManager. On its own it can only be tapped;
// the draggable items override the drag methods and CanBeDragged.
public class TappableItem : GeneralItem, IInputReceiver
{

	// Sent at touch-down, only to items that can be dragged
	public virtual void DragStarted(Vector2 position, int fingerId)
	{
	}

	public virtual void DragMoved(Vector2 position, float deltaTime, int fingerId)
	{
	}

	public virtual void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
	{
	}

	// A release without movement: for an item that was picked up at touch-down it ends the touch as a drag would
	public virtual void Tap(Vector2 position, Vector2 startPosition, int fingerId)
	{
		DragEnded(position, startPosition, 0f, fingerId);
	}

	public virtual bool CanBeDragged()
	{
		return false;
	}

	public float GetZValue()
	{
		return transform.position.z;
	}

	// Screen pixels to a world point at the item's own depth
	protected Vector3 ScreenToGamePoint(Vector3 screenPos)
	{
		Vector3 point = Camera.main.ScreenToWorldPoint(screenPos);
		point.z = transform.position.z;
		return point;
	}
}
