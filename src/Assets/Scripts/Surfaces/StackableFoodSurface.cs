/*
 * Stacks food items. Each added item is rotated (ice cream flakes to rotationOnIcecream, other
 * draggables to rotationOnShelf), centred horizontally on this surface, appended and re-sorted. An
 * item that ends up under the sidewalk surface is reported to Utilities. Initial sorting applies
 * the flake rotation again, and the fit check allows items up to 1.5 times the scaled collider
 * width.
 */
using UnityEngine;

public class StackableFoodSurface : StackableSurface {
	
	protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
	{
		if(item is DraggableIcecreamFlake)
			((DraggableIcecreamFlake) item).RotateToAngle(((DraggableIcecreamFlake) item).rotationOnIcecream);
		else if(item is DraggableItem)
			((DraggableItem) item).RotateToAngle(((DraggableItem) item).rotationOnShelf);
		
		// Snaps x to this surface's x so stacked pieces line up, and keeps y and z.
		item.transform.position = new Vector3(transform.position.x, item.transform.position.y, item.transform.position.z);
		itemsOnSurface.Add(item);
		SortItems(item, itemPositionY);
		
		// Check if stack is on sidewalk
		if(item is DraggableItem && Utilities.Instance.GetSidewalkSurface() != null && item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform))
			Utilities.Instance.AddedToSidewalk((DraggableItem) item);
	}

	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();

		foreach(GeneralItem item in itemsOnSurface)
		{
			if(item is DraggableIcecreamFlake)
				((DraggableIcecreamFlake) item).RotateToAngle(((DraggableIcecreamFlake) item).rotationOnIcecream);
		}
	}

	public override bool ItemFitsOnSurface(Bounds itemBounds)
	{
		if(hasLimitedHeight)
		{
			if(Box.size.y * transform.localScale.y < itemBounds.size.y)
				return false;
		}

		// Return false if item is too wide
		if(itemBounds.size.x > Box.size.x * transform.localScale.x * 1.5f)
			return false;
		
		return true;
	}
}
