using UnityEngine;

// Draggablebaby
public class DraggableBaby : DraggableCharacter {

}
