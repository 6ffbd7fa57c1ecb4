/*
 * Keeps a sofa bed's surface component in step with its animated state: BedSurface when toggled
 * and SofaSurface otherwise. Start replaces any existing Surface and sorts it. ToggleState swaps
 * the component each time the base class toggles.
 */
using UnityEngine;

public class AnimatedSofaBedSprite : AnimatedSprite {
	private Surface currentSurface;
	
	public override void Start ()
	{
		base.Start ();
		Destroy(gameObject.GetComponent<Surface>());
		if(hasBeenToggled) {
			currentSurface = gameObject.AddComponent<BedSurface>();
			((BedSurface) currentSurface).tabletopSprite = spriteRenderer;
		}
		else {
			currentSurface = gameObject.AddComponent<SofaSurface>();
			((SofaSurface) currentSurface).CharacterOffsetY = 1.5f;
		}
		currentSurface.hasDoneInitialSorting = false;
		currentSurface.DoInitialSorting();
	}
	
	public override void ToggleState(){
		// No toggle happens while any item rests on the current surface, because the swap destroys
		// that component.
		if(currentSurface.NumberOfItems() > 0) {
			return;
		}
		base.ToggleState();
		if(currentSurface is SofaSurface) {
			Destroy(currentSurface);
			currentSurface = gameObject.AddComponent<BedSurface>();
			((BedSurface) currentSurface).tabletopSprite = spriteRenderer;
		}
		else {
			Destroy(currentSurface);
			currentSurface = gameObject.AddComponent<SofaSurface>();
			((SofaSurface) currentSurface).CharacterOffsetY = 1.5f;
		}

	}
}
