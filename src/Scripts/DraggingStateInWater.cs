/*
 * Drag behaviour for items floating on the lake, overriding the general steps. There is no surface
 * drop: the item stays in the water, re-sorts by its lake depth while moving, and goes back to
 * floating afterwards. ExitState handles leaving the water in the middle of a drag, and does
 * nothing unless a drag is in progress.
 */
using UnityEngine;

public class DraggingStateInWater : DraggingStateGeneral
{
	public override void EnterState( DraggableItem item ) { }

	public override void ExitState( DraggableItem item )
	{
		// Leaving the water only needs dragging set up if the player is currently holding the
		// item.
		if ( interactionStarted == false )
		{
			return;
		}

		// The world position is saved and restored around the following calls, so the item keeps
		// its exact spot as it switches to normal dragging.
		Vector3 oldPosition = item.transform.position;
		item.ResetRotation( true );
		item.DragFromSurface();
		item.BringToFrontOfScreen();
		item.SortItemsOnSurface();
		item.SetupVisualStateForDragging();
		item.StopDraggingInWaterSound();
		item.playRemovedFromWaterSound();
		item.transform.position = oldPosition;
	}

	public override void DragStartedForItem( DraggableItem item, Vector2 position )
	{
		interactionStarted = true;
		item.PrepareForDraggingInWater(position);
		// The lake sorting value is updated before sorting the lake, so the order reflects the new
		// grab position.
		item.UpdateYPositionForSortingInLake();
		item.SortItemsOnLake();
		item.SetupVisualStateForDragging();
	}
	
	public override void DragMovedForItem( DraggableItem item, Vector2 position, float deltaTime )
	{
		// Reuses the general movement, hover, scrolling and lighting updates, then adds the
		// water-specific ones.
		base.DragMovedForItem(item, position, deltaTime);
		item.UpdateWaterLineRotation();
		item.UpdateYPositionForSortingInLake();
		// Sorting layer follows the item's lake Y position, so items lower on screen draw in
		// front.
		item.UpdateSortingLayer(item.GetYPositionForSortingInLake());
		// If the dragged item is itself a surface, its carried items are re-sorted to match its
		// new order.
		if (item.GetComponent<Surface>() != null) {
			item.GetComponent<Surface>().SortItems();
		}
		// Run last, after position and sorting are current, so the water check uses this frame's
		// values.
		item.CheckIfStillInWater();
	}
	
	public override void DragEndedForItem( DraggableItem item, Vector2 position, Vector2 startPosition, float deltaTime )
	{
		item.CancelFallDownAnimation();
		item.CancelAnimateDragStart();
		item.ResetAnimationsAfterDrag();
		item.ResetRotation( true );
		//Could change the altered state
		item.TryToSetAlteredState();
		item.UpdateItemStateAfterDrag();
		item.UpdateLightingAfterDrag();
		item.CleanupAfterDrag();
		item.SortItemsOnLake();
		// The item is not dropped to a surface here; instead its water line is refreshed and
		// floating restarts at the release spot.
		item.UpdateWaterLineScaleAndPosition();
		item.StartFloatingAnimation();
		item.StopDraggingInWaterSound();
		interactionStarted = false;
	}
	
	public override void TapItem( DraggableItem item, Vector2 position, Vector2 startPosition )
	{
		item.CancelFallDownAnimation();
		item.CancelAnimateDragStart();
		item.ResetAnimationsAfterDrag();
		item.ResetRotation( true );
		item.PlayTapSound();
		// A tap toggles the item in place and, unlike the general tap, never moves it to another
		// surface.
		item.ToggleAfterTap();
		item.UpdateItemStateAfterDrag();
		item.UpdateLightingAfterDrag();
		item.CleanupAfterDrag();
		item.UpdateWaterLineScaleAndPosition();
		item.StartFloatingAnimation();
		item.StopDraggingInWaterSound();
		interactionStarted = false;
	}
}
