/*
 * Moves items resting on the belt along `direction` until each reaches a stopping point just past
 * `conveyorEnd`, then hands it to the bar code reader. The belt runs only while its
 * `AnimatedSprite` is toggled on. Adding an item toggles it on, and `Update` toggles it off again
 * after `runningTime` seconds with nothing moving. `SortItems` stacks the items in z and picks
 * each one's draw order either from the tabletop sprite or from the surface's bottom edge.
 */
using UnityEngine;

public class ConveyoringSurface : ShelfSurface 
{
	public SpriteRenderer tabletopSprite;
	public Vector3 direction; 
	public float speed;
	
	public bool isOn = true;
	/// <summary>
	/// Time.time at which the belt stops; 0 means no stop is pending. It is reset to 0 whenever an
	/// item moves.
	/// </summary>
	private float emptyTime=0f;
	private float runningTime=5.0f;
	private float speedFactor = 60f; 	
	

	public BarCodeReader barCodeReader;
	
	public float conveyorEnd; 
	
	public override void Start () {
		
		base.Start (); 
		// Set here, so it replaces any value assigned in the inspector.
		conveyorEnd = 1.97f;
			
	}
	
	void Update () {
		
		AnimatedSprite animatedSprite = GetComponent<AnimatedSprite>(); 
		
		// When the belt is switched off, nothing moves and the stop timer is not advanced.
		if( !animatedSprite.hasBeenToggled ){
			return;
		}
		
		bool itemIsOnConveyorBelt = false;
		
		// Right-hand limit that an item's right edge may not pass.
		float maxScreenEdge = 3.4f; 
		
		foreach( GeneralItem item in itemsOnSurface ){
			
			Bounds itemBounds = item.renderer.bounds;
			float theItemsHalfWidth = itemBounds.size.x * 0.5f; 
			
			// Stopping x for the item's position: its left edge lands on conveyorEnd. For width
			// 1.0, half is 0.5, so targetX = 1.97 + 0.5 = 2.47.
			float targetX = conveyorEnd + theItemsHalfWidth; 
			
			if( targetX + theItemsHalfWidth > maxScreenEdge ){
				
				// For width 2.0, half is 1.0 and targetX would be 2.97, whose right edge 3.97
				// passes 3.4. It becomes 3.4 - 1.0 = 2.4.
				targetX = maxScreenEdge - theItemsHalfWidth; 
				
			}
			
			
			// Check if the item is behind the minimum allowed value
			if( item.transform.localPosition.x < targetX ){
				itemIsOnConveyorBelt = true;
				emptyTime = 0f;
				
				
				// move the items along the direction
				Vector2 newPosition = item.transform.localPosition + direction*speed*Time.deltaTime * speedFactor ;
				
				item.transform.localPosition = 
					new Vector3( newPosition.x, newPosition.y, item.transform.localPosition.z ); 
				
					
					// Once within 0.0125 of the stop, which includes a step that overshoots it,
					// the item is scanned. This repeats on each frame it is still moving inside
					// that window.
					if( item.transform.localPosition.x > (targetX - 0.0125) ){
						if( barCodeReader ){
							barCodeReader.Scan( item );
						}
					}
				
			}
			
		}
		
		// If no items on belt, start the timer for stopping the belt
		if( !itemIsOnConveyorBelt && emptyTime == 0f ){
			// The first frame in which nothing moved arms a stop runningTime seconds later.
			emptyTime = Time.time + runningTime;
		}
		
		
		// If there are no items on conveyor, stop the belt
		if( emptyTime != 0f && emptyTime < Time.time ){
			emptyTime = 0f;
			
			// The belt toggles off only if no item moved again before the deadline.
			animatedSprite.ToggleState(); 
		
		}
		
	}
	
	// begin events
	
	protected override void AddItemToSurface( GeneralItem item, float itemPositionY ){
	
		base.AddItemToSurface( item, itemPositionY );
		
		AnimatedSprite animatedSprite = GetComponent<AnimatedSprite>(); 
		
		if( animatedSprite.hasBeenToggled == false ){
			
			// Starting the belt here restarts the movement loop in Update.
			animatedSprite.ToggleState(); 
		}
		
	}


	
	// end events
	
	
	// begin public functions
	
	public override void SortItems( GeneralItem itemToSort, float targetPosY ){
	  float kZDistanceBetweenItems = 0.001f; 
	  
		int itemCount = 1;
		
		for( int i = 0; i < itemsOnSurface.Count; i++){ 
			
			GeneralItem item = (GeneralItem)itemsOnSurface[i];
			
			// Each later item in the list gets a more negative z: 0.001 less for each position.
			item.transform.localPosition = new Vector3( item.transform.localPosition.x, item.transform.localPosition.y, -kZDistanceBetweenItems*itemCount );
			
			if( tabletopSprite != null ){
			  item.SetOrderInLayer( tabletopSprite.sortingOrder + 1 ); 
			}else{
			  
			  // since we have no tablesprite, calculate the z-order based on position
			  
			  float currentRotationVal = item.transform.eulerAngles.z; 
			  
			  // Draggable items other than characters are sorted as if at their shelf rotation
			  // rather than their current one.
			  if( item is DraggableItem && !(item is DraggableCharacter) ) {
			    DraggableItem asDraggable = item as DraggableItem; 
			    currentRotationVal = asDraggable.rotationOnShelf; 
  			}
			  
			  Bounds itemBounds = item.BoundsForRotation( currentRotationVal ); 
			  
			  item.UpdateSortingLayer( BottomEdge() + itemBounds.extents.y); 
			}
			
			
			
			Surface itemsSurface = item.GetComponent<Surface>();
			// Items that carry their own surface re-sort their contents after being moved.
			if( itemsSurface != null && itemsSurface.NumberOfItems() > 0 ){
				itemsSurface.SortItems();
			}
			
			
			itemCount++;
			
		}
	}
	
	// end public functions
	
}
