/*
 * A floor surface that accepts an item of any size.
 */
using UnityEngine;

public class DivingBoardSurface : FloorSurface {

	public override bool ItemFitsOnSurface( Bounds itemBounds ) {

		return true; 
	}

	
}
