using UnityEngine;

public class HatSurface : Surface {
  
  
  /// <summary>
  /// Walks up through stacked hats until it reaches a head. It returns null if the chain ends
  /// without one.
  /// </summary>
  public BaseCharacter AttachedToCharacter(){
    
    // if no parent in scene graph ( should not be possible )
    if( gameObject.transform.parent == null ){
      return null; 
    }
    else if( gameObject.transform.parent.gameObject.GetComponent<CharacterHeadSurface>() != null ){
      return gameObject.transform.parent.gameObject.GetComponent<CharacterHeadSurface>().character;
    }
    else if( gameObject.transform.parent.gameObject.GetComponent<HatSurface>() != null ){
      return ( gameObject.transform.parent.gameObject.GetComponent<HatSurface>().AttachedToCharacter() ); 
    }
    
    return null; 
  }
  
  
  /// <summary>
  /// This does not call the base add. The item is listed here, the character is told about the hat,
  /// and the item is sorted.
  /// </summary>
  protected override void AddItemToSurface( GeneralItem item, float itemPositionY ){
  
    // if this hatSurface is not attached to a character, send an error
    if( AttachedToCharacter() == null ){
      Debug.Log("Error! Hat is not attached to a character");
      // The item is not added to this surface at all.
      return; 
    }
    
    itemsOnSurface.Add (item);
    
    // let the character know our hat was added
    AttachedToCharacter().AddHat( item.gameObject ); 
    
    SortItems( item, itemPositionY ); 
    
    // this will add items on the sidewalk to the sidewalk
    if( item is DraggableItem ){
      
      if( Utilities.Instance.GetSidewalkSurface() != null && 
      		item.gameObject.transform.IsChildOf( Utilities.Instance.GetSidewalkSurface().transform) ){
      	
        Utilities.Instance.AddedToSidewalk( (DraggableItem)item );
        
      } 
      
    }
    
  }
  
  
  
  // CUSTOMIZED SORT METHOD: 
  public override void SortItems( GeneralItem itemToSort, float currentPosY ) {
    
    // same as setting the Depth to parent...
    
    foreach( GeneralItem item in itemsOnSurface ){
      item.transform.localPosition = 
          new Vector3( item.transform.localPosition.x, item.transform.localPosition.y, -0.00001f );
      // Every hat on this one takes the same z and the same draw order as this hat, so the order
      // of the list decides nothing.
      item.SetOrderInLayer( gameObject.GetComponent<SpriteRenderer>().sortingOrder ); 
      
      Surface itemsSurface = item.GetComponent<Surface>();
      if( itemsSurface != null && itemsSurface.NumberOfItems() > 0 ){
        itemsSurface.SortItems();
      }
      
    }
    
  }
  
  
  public override bool ItemFitsOnSurface( Bounds itemBounds ) {
    // Every item is accepted here, whatever its size.
    return true; 
  }
  
}
