/*
 * The balloon's center is its collider offset, and its bottom is that center minus half the height
 * of its rotated bounds.
 */
using UnityEngine;

public class DraggableBalloon : DraggableItem {

    public override Vector2 Center()
    {
        return GetComponent<BoxCollider2D> ().center;
    }

    public override float GetBottomPos()
    {
        var bounds = BoundsForRotation (transform.eulerAngles.z);

        return transform.position.y + Center().y
            - bounds.extents.y;
    }
}
