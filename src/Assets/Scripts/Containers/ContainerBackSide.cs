/*
 * A container's back-side sprite that passes surface and input queries on to its parent's Surface
 * and DraggableItem, both found once in Start. It reports its own sorting order and world z. It
 * can be dragged only when the parent has a DraggableItem.
 */
using UnityEngine;

public class ContainerBackSide : MonoBehaviour, IInputReceiver, IInputReceiverRelay, ISurfaceRelay
{
    private Surface frontSurface;
    private DraggableItem frontItem;
    private SpriteRenderer spriteRenderer;

    void Start ()
    {
	    if (transform.parent)
        {
            frontSurface = transform.parent.gameObject.GetComponent<Surface>();
            frontItem = transform.parent.gameObject.GetComponent<DraggableItem>();
        }

        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }

    public Surface AssociatedSurface()
    {
        return frontSurface;
    }

    public IInputReceiver AssociatedInputReciever()
    {
        return frontItem;
    }

    /// <summary>
    /// The drag and tap handlers do nothing but log an error; the front item is what
    /// AssociatedInputReciever hands out for input.
    /// </summary>
    public void DragStarted(Vector2 position, int fingerId)
    {
        Debug.LogError("This shouldn't happen!");
    }

    public void DragMoved(Vector2 position, float deltaTime, int fingerId)
    {
        Debug.LogError("This shouldn't happen!");
    }

    public void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
    {
        Debug.LogError("This shouldn't happen!");
    }

    public void Tap(Vector2 position, Vector2 startPosition, int fingerId)
    {
        Debug.LogError("This shouldn't happen!");
    }

    public int GetSortingOrder()
    {
        return spriteRenderer.sortingOrder;
    }

    public float GetZValue()
    {
        return transform.position.z;
    }

    public bool CanBeDragged()
    {
        return frontItem != null;
    }
}
