using UnityEngine;

// Anything the InputManager can hand a finger to. Positions are screen pixels.
public interface IInputReceiver
{
	void Tap(Vector2 position, Vector2 startPosition, int fingerId);
	void DragStarted(Vector2 position, int fingerId);
	void DragMoved(Vector2 position, float deltaTime, int fingerId);
	void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId);
	int GetSortingOrder();
	float GetZValue();
	bool CanBeDragged();
}
