/*
 * A hook that hangs items from a point given by a child object named "HookPosition". Draggable
 * items are turned to their hanging rotation both during initial sorting and when added. It
 * accepts an item of any size and reports itself occupied when it holds anything.
 */
using UnityEngine;

public class HookSurface : Surface {
  
  public Vector3 hookPosition = Vector3.zero; 
	
	// Use this for initialization
	public override void Start () {
	  
	  // Only direct children are searched. Without a match, hookPosition keeps its inspector
	  // value.
	  foreach( Transform child in transform ){
	    if( child.gameObject.name == "HookPosition" ){
	      hookPosition = child.transform.position; 
	      break; 
	    }
	  }
	  
	  // The hook point is read before the base start runs.
	  base.Start(); 
	}
	
	public override void DoInitialSorting () { 
	  
	  base.DoInitialSorting(); 
	  
	  foreach( GeneralItem item in itemsOnSurface ){
	    
	    Bounds itemBounds = item.BoundsForRotation( item is DraggableItem ? (item as DraggableItem).rotationWhenHanging : item.transform.eulerAngles.z );
	    
	    // Places the item's position one half-height below the hook. With a hook at y 2.0 and
	    // extents.y 0.5, the item goes to y 1.5.
	    float bottomItemBounds = hookPosition.y - itemBounds.extents.y;
	   	
	   	item.gameObject.transform.position = new Vector3( hookPosition.x, bottomItemBounds, item.gameObject.transform.position.z ); 
	    
	    if( item is DraggableItem ){
	      item.transform.localEulerAngles = new Vector3(0, 0,( item as DraggableItem).rotationWhenHanging); 
	      (item as DraggableItem).RotateToAngle((item as DraggableItem).rotationWhenHanging); 
	    }
	    
	  }
	  
	}
	
	protected override void AddItemToSurface( GeneralItem item, float itemPositionY ){
	  
	  base.AddItemToSurface( item, itemPositionY ); 
	  
	  if( item is DraggableItem ){
	    (item as DraggableItem).RotateToAngle( (item as DraggableItem).rotationWhenHanging ); 
	  }
	  
	}
	
	public bool IsOccupied() {
	  return itemsOnSurface.Count > 0; 
	}
	
  public override bool ItemFitsOnSurface( Bounds itemBounds ) {
    
    return true; 
    
  }

}
