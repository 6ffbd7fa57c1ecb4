/*
 * A tabletop that plays a looping sound while a coffee pot rests on it. The sound starts when a
 * pot is added or found at initial sorting, and stops when a pot is removed.
 */
using UnityEngine;

public class HeatSurface : TabletopSurface {

	protected override void AddItemToSurface( GeneralItem item, float itemPositionY ){
		
		if(item is DraggableCoffeePot){
			AudioManager.Play( AudioParams.Create("coffeeMaker", transform, 0.4f, true, 0, 1, 60, 3, 0, 0, 113 ) );
		}
		
		base.AddItemToSurface( item, itemPositionY );
	}
	
	
	public override void DoInitialSorting(){
		
		base.DoInitialSorting();
		
		foreach(GeneralItem item in itemsOnSurface){
			if(item is DraggableCoffeePot){
				AudioManager.Play( AudioParams.Create("coffeeMaker", transform, 0.4f, true, 0, 1, 60, 3, 0, 0, 113 ) );
				// The loop starts once, even if several pots are present.
				break;
				
			}
			
		}
	}
	
	
	public override void RemoveItemFromSurface( GeneralItem item ){
		
		if(item is DraggableCoffeePot){
			// Stops every clip under this transform, not only the coffee sound.
			AudioHelper.StopClipsInTransform( transform );
		}
		
		base.RemoveItemFromSurface( item ); 
	}
}
