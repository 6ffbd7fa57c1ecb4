/*
 * A draggable item that follows one finger but is clamped to a box of offsets around the start
 * position recorded in Start. The first finger to start a drag owns it, and other fingers are
 * ignored until that finger ends its drag.
 */
using UnityEngine;

// DraggableConstrained
// Draggable item that is constrained to start point and given X & Y values
public class DraggableConstrained : TappableItem, IInputReceiver {

    /// <summary>
    /// These are offsets from startPos. The default yMin and yMax of 0 lock y to the start height.
    /// </summary>
    public float xMax = 100;
    public float xMin = 0;
    public float yMin = 0;
    public float yMax = 0;

    protected Vector2 startPos = Vector2.zero;

    public override void Start() {
        base.Start();
        startPos = transform.position;
    }

    protected int currentFingerId = -1;

    public override void DragStarted(Vector2 position, int fingerId) {
        if(currentFingerId != -1) {
            return;
        }

        currentFingerId = fingerId;
        setConstrainedPosition(position, fingerId);
    }

    public override void DragMoved(Vector2 position, float deltaTime, int fingerId) {
        if(fingerId != currentFingerId) {
            return;
        }

        setConstrainedPosition(position, fingerId);
    }

    public override void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId) {
        if(fingerId != currentFingerId) {
            return;
        }

        currentFingerId = -1;
    }

    private void setConstrainedPosition(Vector2 position, int fingerId) {
        if(fingerId != currentFingerId) {
            return;
        }

        Vector2 pos = ScreenToGamePoint(position);
        // Clamps each axis to the range from start plus min to start plus max. For example,
        // start.x 2 with the defaults allows 2 to 102. If min exceeds max, the max bound wins.
        pos.x = Mathf.Min(startPos.x + xMax, Mathf.Max(startPos.x + xMin, pos.x));
        pos.y = Mathf.Min(startPos.y + yMax, Mathf.Max(startPos.y + yMin, pos.y));

        transform.position = pos;
    }

    public override bool CanBeDragged()
    {
        return true;
    }
}
