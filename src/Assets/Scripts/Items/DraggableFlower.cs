/*
 * Each time a drag starts, the flower toggles its ToggleFlower state, if it has one.
 */
using UnityEngine;

public class DraggableFlower : DraggableItem {

    public override bool BeforeDragStarted(Vector2 position)
    {
        ToggleFlower tf = GetComponent<ToggleFlower>();
        
        if(tf) {
            tf.ToggleState();
        }

        return true;
    }
}
