/*
 * Places shelf items so that their bounds sit on the shelf's bottom edge, and turns draggable
 * items to their rotationOnShelf angle, both during initial sorting and on each add. New items go
 * at the end of the list unless z-position ordering is asked for.
 */
using UnityEngine;
using System.Collections;

public class ShelfSurface : Surface {

	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();

		foreach(GeneralItem item in itemsOnSurface)
		{
			Bounds bounds = item.BoundsOnSurface(this);
			// Lifts the item by its bounds' half-height above BottomEdge(), corrected by the
			// item's Center() y.
			float yPosition = BottomEdge() + bounds.extents.y - item.Center().y;
			item.gameObject.transform.position = new Vector3(item.gameObject.transform.position.x, yPosition, item.gameObject.transform.position.z);

			if(item is DraggableItem)
			{
				// Rotate item to rotationOnShelf
				item.transform.localEulerAngles = new Vector3(0f, 0f, ((DraggableItem) item).rotationOnShelf);
				((DraggableItem) item).RotateToAngle(((DraggableItem) item).rotationOnShelf);
			}
		}
	}

	protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
	{
		base.AddItemToSurface(item, itemPositionY);

		if(item is DraggableItem)
		{
			// Rotate item to rotationOnShelf
			((DraggableItem) item).RotateToAngle(((DraggableItem) item).rotationOnShelf);
		}
	}

	protected override int IndexInList(GeneralItem item, ArrayList tempList, float targetPosY, bool useZPos)
	{
		if(useZPos)
			return base.IndexInList(item, tempList, targetPosY, useZPos);
		else
			return tempList.Count;
	}
}
