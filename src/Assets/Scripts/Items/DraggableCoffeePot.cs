/*
 * A coffee pot that keeps the default draggable item behaviour unchanged.
 */
using UnityEngine;

public class DraggableCoffeePot : DraggableItem {

}
