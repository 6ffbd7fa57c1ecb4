using UnityEngine;
using System.Collections.Generic;

public class LakeSurface : FloorSurface {

	private PolygonCollider2D bottomArea;

	/// <summary>
	/// Keeps itemsOnSurface ordered for sorting. An item already in the list is taken out first, so
	/// adding it again never leaves a duplicate entry.
	/// </summary>
	protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
	{
		if(itemsOnSurface.Contains(item))
		{
			Debug.LogWarning("Warning! "+item.gameObject.name+" is already on surface: "+gameObject.name);
			itemsOnSurface.Remove(item);
		}

		// Passing false means the index is found from itemPositionY, not from z position.
		int itemIndex = IndexInList(item, itemsOnSurface, itemPositionY, false);
		itemsOnSurface.Insert(itemIndex, item);
		item.UpdateSortingLayer(itemPositionY);

		// A nested surface re-sorts its own items after this item's sorting layer changes.
		if(item.GetComponent<Surface>() != null)
			item.GetComponent<Surface>().SortItems();
	}

	public override void RemoveItemFromSurface(GeneralItem item)
	{
		base.RemoveItemFromSurface(item);

		// The item is only told it has left the water after the base removal has run.
		if(item is DraggableItem)
			((DraggableItem) item).AddToWater(false, 0f, 0f);
	}
		
	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();

		// Null entries are skipped, not removed, so the list can still hold them afterwards.
		foreach(GeneralItem item in itemsOnSurface)
		{
			if(item == null)
				continue;
			if(item is DraggableItem)
			{
				// Do initial sorting on the item
				if(item.gameObject.GetComponent<Surface>() != null && !item.gameObject.GetComponent<Surface>().hasDoneInitialSorting)
				{
					// Nested surfaces are sorted before their holder gets a water level, so their
					// contents are in place first.
					item.gameObject.GetComponent<Surface>().DoInitialSorting();
				}

				float waterLevel = item.transform.position.y;

				// Sinking items use the camera's orthographicSize as the water level instead of
				// their own y.
				if(((DraggableItem) item).ItemShouldSink())
					waterLevel=Camera.main.orthographicSize;
				
				((DraggableItem) item).SetCurrentWaterLevelBasedOnPos(waterLevel);

				((DraggableItem) item).AddToWater(true, item.transform.position.y, item.transform.position.y, true);
				((DraggableItem) item).FinishedFallDownToSurface(this, true);
			}
		}

		// The final sort runs only after every draggable has a water level.
		SortItems();
	}

	public override void SortItems(GeneralItem itemToSort, float targetPosY)
	{
		// Each item moves 0.001 further forward in local z by list order: the first gets -0.001
		// and the third gets -0.003.
		float zIncrement = 0.001f;
		int sortingOrder = 1;

		for (int i = 0; i < itemsOnSurface.Count; i++) {
			GeneralItem item = (GeneralItem)itemsOnSurface[i];

			// The y value that is used for sorting items (gets overridden if an item should sink for instance)
			float itemPosY = item.transform.position.y;
			if(item is DraggableItem)
				itemPosY = ((DraggableItem) item).GetYPositionForSortingInLake();

			// Set the relative item's Z-position slightly less if item is behind, otherwise a bit forward
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -zIncrement*sortingOrder);

			// If the item should sink, set the y position to the very edge (because of perspective)
			if(item is DraggableItem && ((DraggableItem) item).ItemShouldSink())
			{
				// A sinking item keeps z at 0 and is sorted as if at orthographicSize plus its
				// local y. For example, size 5 and local y -1 give 4.
				item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0f);
				itemPosY = Camera.main.orthographicSize + item.transform.localPosition.y;
			}

			// Don't want to adjust the order in layer for item, just its z-position/placement in relation to other layers
			if(item != itemToSort)
				item.UpdateSortingLayer(itemPosY);

			if(item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0)
				item.GetComponent<Surface>().SortItems();
			
			sortingOrder++;
		}

		// Sorting by y can give two items the same order, so this pass separates them.
		FixDuplicateSortingOrders();
	}

	/// <summary>
	/// Re-sorts one item's layer without touching the z positions of the others.
	/// </summary>
	public void SortItemOnSurface(GeneralItem item)
	{
		float itemPosY = item.transform.position.y;

		// If the item should sink, set the y position to the very edge (because of perspective)
		if(item is DraggableItem && ((DraggableItem) item).ItemShouldSink())
		{
			itemPosY = Camera.main.orthographicSize;
		}

		item.UpdateSortingLayer(itemPosY);
		FixDuplicateSortingOrders();
	}

	// Fixes so that no two items have the same sorting order in layer
	void FixDuplicateSortingOrders()
	{
		List<int> sortingOrders = new List<int>();
		foreach(GeneralItem item in itemsOnSurface)
		{
			sortingOrders.Add(item.GetSortingOrder());
		}

		int index = 0;
		foreach(GeneralItem item in itemsOnSurface)
		{
			int sortingOrder = sortingOrders[index];

			// Need to remove this from list temporarily to check if it's the same or if new sorting order already exists (without this it would yield true even if they would be the same)
			sortingOrders[index] = -100000;

			int newSortingOrder = sortingOrder;

			// Increase sortingOrder while new sorting order is the same as another sorting order in the surface (increasing by 2 for possible decoration text in between)
			while(sortingOrders.Contains(newSortingOrder))
				newSortingOrder+=2;

			if(sortingOrder != newSortingOrder)
			{
				// Items with their own surface re-sort so their contents follow the new order.
				item.SetOrderInLayer(newSortingOrder);
				if(item.GetComponent<Surface>() != null)
					item.GetComponent<Surface>().SortItems();
			}

			// Storing the final value makes later items step around it too.
			sortingOrders[index] = newSortingOrder;
			index++;
		}
	}

	/// <summary>
	/// Returns a y to sort by, or 0 when no probe meets a LakeSurface. Any LakeSurface counts, not
	/// only this one.
	/// </summary>
	public float ClosestYPositionWithinSurface(float xPos, float centerYPos, float bottomYPos, float itemWidth)
	{
		// Check if item is too high, in that case put it on the surface sorting-wise
		float newYPos = centerYPos;

		// If item isn't low enough to be on the surface, check if it's underneath the surface, lowest pos on item being on the surface
		// Item will be above surface if there's a position inside this surface underneath the item
		RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(xPos, centerYPos), new Vector2(0f, -1f));
		foreach(RaycastHit2D hit in hits)
		{
			if(hit.collider.gameObject.GetComponent<LakeSurface>() != null)
			{
				// This hit is returned only if the bottom ray also meets a lake. Otherwise the
				// upward checks below decide.
				newYPos = hit.point.y;

				// If item is above surface, check if it's underwater. Bottom pos needs to be inside surface
				RaycastHit2D[] bottomHits = Physics2D.RaycastAll(new Vector2(xPos, bottomYPos), new Vector2(0f, -1f));
				foreach(RaycastHit2D bottomHit in bottomHits)
				{
					if(bottomHit.collider.gameObject.GetComponent<LakeSurface>() != null)
					{
						return hit.point.y;
					}
				}
			}
		}

		// Check if item is completely below surface (vertically). Top pos needs to be inside surface
		hits = Physics2D.RaycastAll(new Vector2(xPos, bottomYPos), new Vector2(0f, 1f));
		foreach(RaycastHit2D hit in hits)
		{
			if(hit.collider.gameObject.GetComponent<LakeSurface>() != null)
			{
				// Adding center minus bottom turns the bottom hit into a center y. For example,
				// hit 2, center 1.5 and bottom 1 give 2.5.
				return hit.point.y + (centerYPos-bottomYPos);
			}
		}

		// Check so that right bottom white dot inside surface if bottom pos on item not inside surface
		hits = Physics2D.RaycastAll(new Vector2(xPos + itemWidth*0.5f, bottomYPos), new Vector2(0f, 1f));
		foreach(RaycastHit2D hit in hits)
		{
			if(hit.collider.gameObject.GetComponent<LakeSurface>() != null)
			{
				return hit.point.y + (centerYPos-bottomYPos);
			}
		}

		// Check so that left bottom white dot inside surface if bottom pos on item not inside surface
		hits = Physics2D.RaycastAll(new Vector2(xPos - itemWidth*0.5f, bottomYPos), new Vector2(0f, 1f));
		foreach(RaycastHit2D hit in hits)
		{
			if(hit.collider.gameObject.GetComponent<LakeSurface>() != null)
			{
				return hit.point.y + (centerYPos-bottomYPos);
			}
		}

		return 0;
	}

	// Finds a position along x-axis where a given item is directly above/on surface vertically
	public float ClosestXPositionWithinSurface(float xPos, float yPos, float width, float height)
	{
		// Probes sit at the item's left and right edges, 20% of the height below yPos. Width 2 and
		// height 1 at (0,0) give (-1,-0.2) and (1,-0.2).
		Vector3 leftBottomPos = new Vector3(xPos - width*0.5f, yPos - height*0.2f, 0f);
		Vector3 rightBottomPos = new Vector3(xPos + width*0.5f, yPos - height*0.2f, 0f);

		bool shouldMoveRight = false;

		bool shouldMoveLeft = false;

		// Check if left bottom pos of item is above surface
		RaycastHit2D[] hits = Physics2D.RaycastAll(leftBottomPos, Vector2.zero);
		foreach(RaycastHit2D hit in hits)
		{
			if(hit.collider.gameObject.GetComponent<LakeSurface>() != null)
			{
				shouldMoveRight = true;
				break;
			}
		}

		// Check if right bottom pos of item is above surface
		hits = Physics2D.RaycastAll(rightBottomPos, Vector2.zero);
		foreach(RaycastHit2D hit in hits)
		{
			if(hit.collider.gameObject.GetComponent<LakeSurface>() != null)
			{
				shouldMoveLeft = true;
				break;
			}
		}

		// Other case: left or/and right pos of item is off surface
		bool movedBasedOnSurfaceOverlap = false;

		// check where on surface edge is
		if(!shouldMoveRight)
		{
			// Casts right from the outside left corner, then places the item so its left edge sits
			// on the first lake hit.
			hits = Physics2D.RaycastAll(leftBottomPos, new Vector2(1f, 0f));
			
			foreach(RaycastHit2D hit in hits)
			{
				if(hit.collider.gameObject.GetComponent<LakeSurface>() != null)
				{
					xPos = hit.point.x + width*0.5f;
					movedBasedOnSurfaceOverlap = true;
					break;
				}
			}
		}
		
		// Right side is missing (left of item is above surface too)
		if(!movedBasedOnSurfaceOverlap && !shouldMoveLeft)
		{		
			// The mirror case: the right edge is set on the first lake hit to its left.
			hits = Physics2D.RaycastAll(rightBottomPos, new Vector2(-1f, 0f));
			
			foreach(RaycastHit2D hit in hits)
			{
				if(hit.collider.gameObject.GetComponent<LakeSurface>() != null)
				{
					xPos = hit.point.x - width*0.5f;
					break;
				}
			}
		}
		// Unchanged when both corners are inside or no ray meets a lake.
		return xPos;
	}

	public float ClosestBottomPosition(Vector2 pos)
	{
		// The BottomArea collider is looked up once and cached. Without it the input y is
		// returned.
		if(bottomArea == null && transform.FindChild("BottomArea") != null)
			bottomArea = transform.FindChild("BottomArea").GetComponent<PolygonCollider2D>();

		if(bottomArea == null)
			return pos.y;

		// Searches down first, so a bottom below the point wins over one above.
		RaycastHit2D[] hits = Physics2D.RaycastAll(pos, new Vector2(0f, -1f));
		foreach(RaycastHit2D hit in hits)
		{
			if(hit.collider == bottomArea)
			{
				return hit.point.y;
			}
		}

		hits = Physics2D.RaycastAll(pos, new Vector2(0f, 1f));
		foreach(RaycastHit2D hit in hits)
		{
			if(hit.collider == bottomArea)
			{
				return hit.point.y;
			}
		}

		Debug.Log("Didn't find a position on bottom!");

		return pos.y;
	}
}
