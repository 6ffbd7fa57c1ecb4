/*
 * A flashlight whose size is its sprite width with a fixed height of 0.7. Without a sprite it logs
 * an error and returns zero.
 */
using UnityEngine;

public class DraggableFlashlight : DraggableItem {

    public override Vector2 ItemSize() {
        if(sprite.sprite == null) {
            Debug.LogError("no sprite for " + this.gameObject.name);
            return Vector2.zero;
        }

        float width = sprite.sprite.bounds.size.x;
        float height = 0.7f;
        
        return new Vector2(width, height);
    }

}
