/*
 * Models a drink container whose servings are drunk by a nearby mouth, poured into an empty
 * container below, or refilled from a container above. A serving count of -1 means unlimited: it
 * is never decremented and refills are ignored. The liquid is a child sprite that is built on
 * demand and shown while servings remain. Its colour is the liquid colour multiplied by the light
 * colour. `DrinkOrRefill` picks which action happens, and `Update` counts down the one-second
 * drinking cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrinkContainerSurface : Surface 
{
	public int numberOfDrinkServings;

	public bool isRefillable = false;
	public bool isDrinkable = true;
	
	
	public bool needsToBeToggled = false;
	
	public bool noLiquidSprite = false;

	public Color liquidColor;
	
	public GameObject liquid;
	
	Color lightColor = Color.white;
	
	
	float drinkDelay;
	
	public override void Start() {
		base.Start();

		// A liquid sprite is built only when the container starts with servings or is unlimited.
		if( (numberOfDrinkServings > 0) || (numberOfDrinkServings == -1)){
			CreateLiquid();
		}
		
		
		if( liquid != null && liquid.GetComponent<SpriteRenderer>() != null && GetComponent<SpriteRenderer>() != null ){
			if( GetComponent<SpriteRenderer>()){
				// Keeps the liquid hidden whenever the container's own sprite starts hidden.
				liquid.GetComponent<SpriteRenderer>().enabled = GetComponent<SpriteRenderer>().enabled;
			}
		}
		
		
	}
	
	
	void DrinkItem(CharacterHeadSurface targetSurface ){
		
		// drinkDelay is decreased in Update, so a character can drink at most once per second.
		if( drinkDelay > 0 ){
			return;
		}
		drinkDelay = 1;
		
		AudioManager.Play( AudioParams.Create("CharacterDrink", targetSurface.transform, 0.3f, false, 0, 1, 100, 3, 0, 0, 113) );
		EmptyDrinkItem( false );
		
	}
	
	public virtual void EmptyDrinkItem( bool shouldRotate ){
		if( shouldRotate ){
			gameObject.GetComponent<DraggableItem>().RotateToAngle( 45 );
			StopCoroutine("ResetRotationAfterDelay");
			// Stopping first keeps an earlier pending reset from firing early during a second
			// pour.
			StartCoroutine("ResetRotationAfterDelay", 0.4f);
		}
		
		
		if (numberOfDrinkServings == -1) {
			return; 
		}
		

		numberOfDrinkServings--;
		
		// When servings reach 0 or below, the liquid is hidden. CreateLiquid shows it again on
		// refill.
		if( numberOfDrinkServings > 0 ){
			return;
		}
		
		
		if( liquid ){
			liquid.SetActive(false);
		}
		
		
	}

	
	
	public virtual void RefillDrinkItem(Color newLiquidColor){
		
		// Unlimited containers never change, so refilling them does nothing.
		if( !isRefillable ||  numberOfDrinkServings == -1 ){ 
			return; 
		}
		
		AudioManager.Play( AudioParams.Create("pourDrink", gameObject.transform, 0.3f, false, 0, 1, 100, 3, 0, 0, 113) );
		
		// A refill adds only one serving, whatever the source holds.
		numberOfDrinkServings += 1;
		
		CreateLiquid();
		// Set after CreateLiquid, so a newly built liquid is first tinted with the old colour and
		// recoloured just below.
		liquidColor = newLiquidColor;
		
		if( liquid ){
			liquid.GetComponent<SpriteRenderer>().color = (lightColor * newLiquidColor);
			
			// Particle FX
			StopCoroutine("CleanupParticles");
			// Any previous particle effect is cleared so that only one runs. CleanupParticles
			// removes it after 0.5 s.
			ParticleManager.removeEffect(gameObject);
			ParticleManager.addEffect(gameObject, "LiquidParticles", new Vector3(0,liquid.GetComponent<SpriteRenderer>().sprite.bounds.size.y*0.5f,0), liquid.GetComponent<SpriteRenderer>().color, 0);
			StartCoroutine("CleanupParticles", 0.5f);
			
		}
		
	}
	
	void CreateLiquid(){
		if(noLiquidSprite) return;
		
		if(liquid == null){
			// The liquid copies the sorting order and sprite path from this object's renderer and
			// loader, so both are required.
			if(gameObject.GetComponent<SpriteRenderer>() == null){
				Debug.Log("Error! "+gameObject.name+" doesn't have a sprite renderer");
				return;
			}
			if(gameObject.GetComponent<SpriteTextureLoader>() == null){
				Debug.Log("Error! "+gameObject.name+" doesn't have a SpriteTextureLoader");
				return;
			}
			
			// The text before the first underscore is used as the base name, so an object named
			// "Cup_2" loads the sprite "Cup_Liquid".
			string name = gameObject.name.Split(new char[]{'_'})[0];
			
			// Set up gameobject
			GameObject newLiquid = new GameObject();
			newLiquid.name = name + "_Liquid";
			SpriteRenderer spriteRenderer = newLiquid.AddComponent<SpriteRenderer>();
			spriteRenderer.sortingLayerName = "Items";
			spriteRenderer.sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
			///////////////////
			
			newLiquid.transform.parent = gameObject.transform;
			// The tiny negative z places the liquid just in front of the container within the same
			// sorting order.
			newLiquid.transform.localPosition = new Vector3(0,0,-0.000001f);
			newLiquid.transform.localScale = Vector3.one;
			
			
			SpriteTextureLoader spriteLoader = newLiquid.AddComponent<SpriteTextureLoader>();
			spriteLoader.spriteName = name + "_Liquid";
			spriteLoader.spritePath = gameObject.GetComponent<SpriteTextureLoader>().spritePath;
			spriteLoader.isMultiSprite = true;
			spriteLoader.spriteRenderer = newLiquid.GetComponent<SpriteRenderer>();
			
			spriteLoader.suffix = gameObject.GetComponent<SpriteTextureLoader>().suffix;
			
			spriteLoader.LoadSprite();
			
			
			spriteRenderer.color = lightColor * liquidColor;
			
			liquid = newLiquid;
			
				
		}
		// Reached when the liquid already existed as well, so a refill shows it again.
		liquid.SetActive(true);
	}
	
	/// <summary>
	/// Tries three actions in order and stops at the first that succeeds: drink into a mouth at the
	/// top centre, pour into an empty refillable container below, or fill up from a container
	/// above.
	/// </summary>
	public void DrinkOrRefill(){
		if(isDrinkable){
			if(numberOfDrinkServings > 0 || numberOfDrinkServings == -1){
				Vector2 targetPosition = new Vector2(transform.position.x, gameObject.transform.position.y + gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.y*0.5f );
				
				
				
				CharacterHeadSurface targetSurface = SurfaceManager.Instance.MouthAtPosition(targetPosition);
				if(targetSurface){
					DrinkItem(targetSurface);
					return;
				}
				
				
				
			}
		}
		
		if(numberOfDrinkServings == -1 || numberOfDrinkServings > 0){
			
			Vector2 targetPosition = new Vector2(transform.position.x, gameObject.GetComponent<GeneralItem>().GetBottomPos());
			
			// First check if there's a surface underneath this item
			DrinkContainerSurface targetSurface = SurfaceManager.Instance.DrinkContainerBelowPosition(targetPosition, this);
			
			if( targetSurface == null ){
				
				// If nothing is found under the bottom centre, the search is repeated under the
				// bottom-left edge of the sprite.
				targetPosition = new Vector2(transform.position.x - gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x*0.5f, gameObject.GetComponent<GeneralItem>().GetBottomPos() );
				
				
				// check if there's a surface underneath this item
				targetSurface = SurfaceManager.Instance.DrinkContainerBelowPosition(targetPosition, this);
			}
			
			// Pouring is allowed only into a container that is exactly empty. An unlimited target
			// has -1 servings and is skipped.
			if(targetSurface && targetSurface.isRefillable && targetSurface.numberOfDrinkServings == 0){
				targetSurface.RefillDrinkItem(liquidColor);
				EmptyDrinkItem( true );
				return;
			}
		}
		
		if(isRefillable && numberOfDrinkServings == 0){
			Vector2 targetPosition = new Vector2(transform.position.x, gameObject.transform.position.y + gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.y*0.5f );
			DrinkContainerSurface targetSurface = SurfaceManager.Instance.DrinkContainerAbovePosition(targetPosition, this);
			if( targetSurface == null ){
				return; 
			}
			
			// ignore dragging items
			if( targetSurface.gameObject.GetComponent<DraggableItem>() != null ){
				return; 
			}
			
			BaseToggleSprite toggleSprite = targetSurface.GetComponent<BaseToggleSprite>();
			// A source that needs toggling gives nothing until it has been switched on.
			if(targetSurface.needsToBeToggled == true && toggleSprite != null && toggleSprite.hasBeenToggled == false){
				return;
			}
			
			if( (targetSurface.numberOfDrinkServings == -1) || (targetSurface.numberOfDrinkServings > 0) ){
				RefillDrinkItem(targetSurface.liquidColor);
				targetSurface.EmptyDrinkItem( false );
				return;
			}
		}
		
		
		
		
		
	}
	
	// IEnumerator to reset rotation after a delay
	IEnumerator ResetRotationAfterDelay( float delay ) {
	  yield return new WaitForSeconds( delay );
	  
	  // The tilt is undone only while the item is still being dragged.
	  if( gameObject.GetComponent<DraggableItem>().IsBeingDragged ){
	    gameObject.GetComponent<DraggableItem>().RotateToAngle( 0 );
	  }
	}

	
	// Particle FX
	IEnumerator CleanupParticles(float delay){
		yield return new WaitForSeconds(delay);
		// Reads the effect from this object, but only if a liquid exists.
		if(liquid)ParticleManager.removeEffect(gameObject);
	}
	
	
	void Update(){
		if(drinkDelay > 0){
			drinkDelay -= Time.deltaTime;
		}
	}
	
	
	public void SetLightColor( Color c ){
	  lightColor = c; 
	  
	  if( liquid != null ){
	    // Same product as in RefillDrinkItem, so the shown colour follows both the liquid and the
	    // light.
	    liquid.GetComponent<SpriteRenderer>().color = ( liquidColor * lightColor );
	  }
	  
	}
	
}
