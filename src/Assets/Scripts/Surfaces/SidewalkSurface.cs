using UnityEngine;

public class SidewalkSurface : FloorSurface {

	public Sidewalk Sidewalk;
	public float colliderOffsetY = 0.2f;

	public override void Awake ()
	{
		base.Awake ();

		// Collider spans twice the room width. Sidewalk must be assigned before Awake, since its
		// Height is read here.
		BoxCollider2D boxCollider = gameObject.AddComponent<BoxCollider2D>();
		float width = RoomDimensions.Instance.Bounds.max.x - RoomDimensions.Instance.Bounds.min.x; 
		boxCollider.size = new Vector2(width*2f, Sidewalk.Height);
		boxCollider.center = new Vector2(0f, colliderOffsetY);
	}

	/// <summary>
	/// Any item fits, whatever its size.
	/// </summary>
	public override bool ItemFitsOnSurface (Bounds itemBounds)
	{
		return true;
	}

	protected override void AddItemToSurface (GeneralItem item, float itemPositionY)
	{
		base.AddItemToSurface (item, itemPositionY);

		// Every add and remove re-sorts the whole list.
		SortItems();
	}

	public override void RemoveItemFromSurface (GeneralItem item)
	{
		base.RemoveItemFromSurface (item);

		SortItems();
	}

	/// <summary>
	/// Skips the base initial sort as well.
	/// </summary>
	public override void DoInitialSorting ()
	{
		// Do nothing
	}

	public override void SortItems(GeneralItem itemToSort, float targetPosY)
	{
		float zIncrement = 0.001f;
		int sortingOrder = 1;
		
		for (int i = 0; i < itemsOnSurface.Count; i++) {
			GeneralItem item = (GeneralItem)itemsOnSurface[i];
			
			// Set the relative item's Z-position slightly less if item is behind, otherwise a bit forward
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -zIncrement*sortingOrder);
			
			// Don't want to adjust the order in layer for item, just its z-position/placement in relation to other layers
			if(item != itemToSort)
				item.UpdateSortingLayer(gameObject.transform.position.y);
			
			if(item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0)
				item.GetComponent<Surface>().SortItems();
			
			sortingOrder++;
		}
	}
}
