/*
 * A shelf that accepts any item and draws each item one step behind the `sortBehind` renderer,
 * then re-sorts any surfaces those items carry.
 */
using UnityEngine;

public class IceCreamGuySurface : ShelfSurface { 
  
  // declare this in the inspector... 
  public SpriteRenderer sortBehind; 
  
  
  public override bool ItemFitsOnSurface( Bounds itemBounds )
  {
    return true; 
  }
  
  public override void SortItems( GeneralItem itemToSort, float targetPosY ){
    
    
     int itemCount = 1;
     
     for( int i = 0; i < itemsOnSurface.Count; i++){
       
       GeneralItem item =  (GeneralItem)itemsOnSurface[i];
       
       if( sortBehind != null ){
         // Without sortBehind, the order is left unchanged. Item z positions are never changed
         // here.
         item.SetOrderInLayer( sortBehind.sortingOrder - 1 ); 
       }
       
       Surface itemsSurface = item.GetComponent<Surface>();
       if( itemsSurface != null && itemsSurface.NumberOfItems() > 0 ){
         itemsSurface.SortItems();
       }
       
       itemCount++;
       
     
     }
  }
  
}
