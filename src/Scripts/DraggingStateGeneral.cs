/*
 * Default drag behaviour for a draggable item, with one virtual hook for each input phase. Each
 * hook runs the item's steps in a fixed order. The interactionStarted flag is set when a drag
 * starts and cleared when it ends or on a tap, so subclasses can tell whether an interaction is in
 * progress.
 */
using UnityEngine;

public class DraggingStateGeneral
{
	protected bool interactionStarted;

	public virtual void EnterState( DraggableItem item ) {}
	
	public virtual void ExitState( DraggableItem item ) {}

	public virtual void DragStartedForItem( DraggableItem item, Vector2 position )
	{
		interactionStarted = true;
		// The item is prepared and lifted off its surface before it is brought to the front and
		// re-sorted, so sorting sees it detached.
		item.PrepareForDragging( position );
		item.DragFromSurface();
		item.BringToFrontOfScreen();
		item.SortItemsOnSurface();
		item.SetupAnimationsForDragging( position );
		item.SetupVisualStateForDragging();
	}
	
	public virtual void DragMovedForItem( DraggableItem item, Vector2 position, float deltaTime )
	{
		item.MoveToNewPosition( position, deltaTime );
		item.UpdateHoveringAboveHand();
		item.UpdateDrinkContainerWhileDragging();
		item.UpdateItemScrolling();
		item.UpdateLightingWhileDragging();
		item.UpdateBarCodeReaderWhileDragging();
	}
	
	public virtual void DragEndedForItem( DraggableItem item, Vector2 position, Vector2 startPosition, float deltaTime )
	{
		item.CancelFallDownAnimation();
		item.CancelAnimateDragStart();
		item.MoveToNewPosition( position, deltaTime );
		// The item is detached before the combination check, so a replaced item is no longer on
		// any surface.
		item.RemoveItemFromSurface();



		// When a combination replaces the item, only the animations are reset, and the state,
		// lighting and drop-to-surface steps are skipped.
		if (item.ReplaceWithCombo() != null) {
			item.ResetAnimationsAfterDrag ();
			return;
		}
		//Could change the altered state
		item.TryToSetAlteredState();
		item.UpdateItemStateAfterDrag();
		item.UpdateLightingAfterDrag();
		item.DropDownToNearestSurface( true, null );
		item.ResetAnimationsAfterDrag();
		item.CleanupAfterDrag();
		interactionStarted = false;
	}

	public virtual void TapItem( DraggableItem item, Vector2 position, Vector2 startPosition )
	{
		item.CancelFallDownAnimation();
		item.CancelAnimateDragStart();
		item.RemoveItemFromSurface();
		item.UpdateItemStateAfterDrag();
		item.PlayTapSound();
		// Takes both the tap and start positions, so it can choose a landing surface differently
		// from a drag drop.
		item.DropDownToNearestSurfaceAfterTap( position, startPosition );
		item.ResetAnimationsAfterDrag();
		item.ToggleAfterTap();
		item.CleanupAfterDrag();
		interactionStarted = false;
	}
}
