/*
 * A container that applies a state-change recipe to edible items when they are added and to those
 * already inside during initial sorting.
 */
using UnityEngine;

public class FryingContainerSurface : ContainerSurface {
	
  public override void DidFinishAddingItem(DraggableItem item){
    if( item.isEdible ){
      // The item's current cooked flag is passed on a live add. The initial pass below always
      // passes false.
      StateChangeRecipeBank.testSetNewState( item.gameObject, gameObject, item.isCooked ); 
    }
    base.DidFinishAddingItem(item);
  }
  
  public override void DoInitialSorting(){
    
    base.DoInitialSorting(); 
    
    foreach( GeneralItem item in itemsOnSurface ){
      if( item.isEdible ){
        StateChangeRecipeBank.testSetNewState( item.gameObject, gameObject, false ); 
      }
    }
  }

}
