/*
 * Holds a stack in which each added item is appended after the ones already there, so list order
 * is stacking order. SortItems walks that list, gives each item a slightly more negative local z
 * and this surface's sprite sorting order, and recurses into items that carry their own surface.
 * The fit check limits height when hasLimitedHeight is set and limits overhang to 0.3 units on
 * each side. HasSurfaceInStack follows the chain of nested stackable surfaces.
 */
using UnityEngine;

public class StackableSurface : Surface {

	public float yOffset = 0.1f;

	protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
	{
		if(item is DraggableItem)
			((DraggableItem) item).RotateToAngle(((DraggableItem) item).rotationOnShelf);

		itemsOnSurface.Add(item);
		SortItems(item, itemPositionY);

		// Check if stack is on sidewalk
		if(item is DraggableItem && Utilities.Instance.GetSidewalkSurface() != null && item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform))
			Utilities.Instance.AddedToSidewalk((DraggableItem) item);
	}
	
	public override void SortItems(GeneralItem itemToSort, float targetPosY)
	{
		// At 0.00001 per step the first item gets local z -0.00001 and the third -0.00003.
		float zIncrement = 0.00001f;
		int sortingOrder = 1;

		foreach(GeneralItem item in itemsOnSurface)
		{
			// Set the relative item's Z-position slightly less if item is behind, otherwise a bit forward
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -zIncrement*sortingOrder);
			
			sortingOrder++;
			
			item.SetOrderInLayer(gameObject.GetComponent<SpriteRenderer>().sortingOrder);
			
			if(item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0)
				item.GetComponent<Surface>().SortItems();
		}
	}
	
	public override bool ItemFitsOnSurface(Bounds itemBounds)
	{
		if(hasLimitedHeight)
		{
			if(Box.size.y * transform.localScale.y < itemBounds.size.y)
				return false;
		}

		// Return false if item is too far left
		if(itemBounds.center.x - itemBounds.size.x*0.5f < LeftEdge()-0.3f)
			return false;
		
		// Return false if item is too far right
		if(itemBounds.center.x + itemBounds.size.x*0.5f > RightEdge()+0.3f)
			return false;
		
		return true;
	}

	public bool IsOccupiedByStackableSurface()
	{
		if(itemsOnSurface.Count == 0)
			return false;

		// Only the first item in the list is checked for a StackableSurface.
		return ((GeneralItem) itemsOnSurface[0]).gameObject.GetComponent<StackableSurface>() != null;
	}

	public bool HasSurfaceInStack(Surface surface)
	{
		foreach(GeneralItem item in itemsOnSurface)
		{
			if(item.GetComponent<StackableSurface>() != null)
			{
				if(surface == item.GetComponent<StackableSurface>())
				{
					return true;
				}
				else
				{
					// Returns at the first stackable item found, so later items in this list are
					// not searched.
					return item.GetComponent<StackableSurface>().HasSurfaceInStack(surface);
				}
			}
		}
		
		return false;
	}
}
