/*
 * Only DraggableMoney goes through the trash-can handling, but every finished drop toggles the
 * AnimatedSprite if it is not yet toggled.
 */
using UnityEngine;

public class MoneySurface : TrashCanSurface {

	public override void DidFinishAddingItem(DraggableItem item)
	{
		if(item is DraggableMoney)
			base.DidFinishAddingItem(item);

		if(!GetComponent<AnimatedSprite>().hasBeenToggled)
			GetComponent<AnimatedSprite>().ToggleState();
	}
}
