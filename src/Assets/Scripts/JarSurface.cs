/*
 * A jar that holds items at a fixed spot and can tint a child liquid sprite by a light colour. Its
 * surface refuses items through `ItemFitsOnSurface`, and `SortItems` centres the items it holds at
 * `yPosForContents`.
 */
using UnityEngine;

public class JarSurface : Surface {

	public float yPosForContents;
	
	public Color liquidColor;
	
	GameObject liquid;
	Color lightColor = Color.white;
	
	// Use this for initialization
	public override void Awake () {
		base.Awake();
		
		// Assigned in Awake, so it replaces any inspector value.
		liquidColor = new Color32(76,191,179,191);
		
		// find the liquid, if it exists
		for( int i = 0; i < transform.childCount; i++ ){
		  
		  Transform child = transform.GetChild( i ); 
		  // The first direct child whose name contains "Liquid" is used. If none exists,
		  // SetLightColor only stores the colour.
		  if(child.name.Contains("Liquid")) {
		    liquid = child.gameObject; 
		    break;
		  }
		}
		
	}
	
	
	public override bool ItemFitsOnSurface( Bounds itemBounds ){
		return false;
	}


	public override void SortItems( GeneralItem itemToSort, float targetPosY ){
	  
	 float kZDistanceBetweenItems = 0.00001f; 
		
		
		for( int i = 0; i < itemsOnSurface.Count; i++){ 
			
			GeneralItem item = (GeneralItem)itemsOnSurface[i];
			
			// Every item is centred at yPosForContents. Each later item gets a larger positive z:
			// 0.00001 times its position plus one.
			item.transform.localPosition = new Vector3( 0, yPosForContents, kZDistanceBetweenItems * ( i + 1 ) );
			item.SetOrderInLayer( gameObject.GetComponent<SpriteRenderer>().sortingOrder ); 
					
			
		}
	}
	
	public void SetLightColor( Color c ){
	  lightColor = c; 
	  
	  if( liquid != null ){
	    liquid.GetComponent<SpriteRenderer>().color = ( liquidColor * lightColor );
	  }
	  
	}
}
