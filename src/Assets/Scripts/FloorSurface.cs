/*
 * A surface that orders its items for drawing by their world y position. Draggable items are
 * turned to their shelf rotation when they land on it.
 */
using UnityEngine;

public class FloorSurface : Surface {

  
  public override void DoInitialSorting(){
    
    base.DoInitialSorting(); 
    
      foreach( GeneralItem o in itemsOnSurface ){
        // Sorting is redone by world y after the base sort, so items lower on screen get a layer
        // set from a smaller y.
        o.UpdateSortingLayer( ItemYPosOnFloor(o) ); 
      }
  }
  
  float ItemYPosOnFloor( GeneralItem item ){
    return item.transform.position.y;
  }
  
  // handle rotating our items
  protected override void AddItemToSurface( GeneralItem item, float itemPositionY ){
    
    base.AddItemToSurface( item, itemPositionY ); 
    
    if( item is DraggableItem ){
      
      DraggableItem temp = ( DraggableItem )item;
      
      temp.RotateToAngle( temp.rotationOnShelf ); 
      
    }
    
  }
  
}
