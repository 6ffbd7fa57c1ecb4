/*
 * Keeps items in a bread basket turned to each item's rotationInContainer and leaves characters as
 * they are. On every sort it restacks everything: later items in the list get a more negative
 * local z. Draw order comes from the tabletop sprite when there is one, otherwise from the
 * basket's bottom edge. Any item that is itself a surface with items is sorted in turn.
 */
using UnityEngine;

public class BreadBasketSurface : TabletopSurface
{
	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();
		
		foreach (GeneralItem item in itemsOnSurface) {
			if (item is DraggableItem && !(item is DraggableCharacter)) {
				item.transform.localEulerAngles = new Vector3(0f, 0f, (item as DraggableItem).rotationInContainer);
				(item as DraggableItem).RotateToAngle ((item as DraggableItem).rotationInContainer);
			}
		}
	}

	public override void SortItems (GeneralItem itemToSort, float targetPosY)
	{
		float distance = 0.001f;
		
		int index = 1;
		for (int i = 0; i < itemsOnSurface.Count; i++) {
			
			var item = (GeneralItem)itemsOnSurface[i];

			// z steps by 0.001 per item. The first item gets -0.001 and the third -0.003, so later
			// items sit nearer the camera.
			item.transform.localPosition = new Vector3 (item.transform.localPosition.x, item.transform.localPosition.y, -distance * index);

			if (tabletopSprite != null) {

				item.SetOrderInLayer (tabletopSprite.sortingOrder + 1);

			} else {
				float itemRotation = item.transform.eulerAngles.z;
				if (item is DraggableItem && !(item is DraggableCharacter)) {
					itemRotation = (item as DraggableItem).rotationInContainer;
				}
				
				Bounds itemBounds = item.BoundsForRotation (itemRotation);
				item.UpdateSortingLayer (BottomEdge () + itemBounds.extents.y);
			}

			//check if this item has surfaces
			if (item.GetComponent<Surface> () != null && item.GetComponent<Surface> ().NumberOfItems () > 0) {
				item.GetComponent<Surface> ().SortItems ();
			}
			
			index++;
		}
	}

	protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
	{
		base.AddItemToSurface (item, itemPositionY);
		
		if (item is DraggableItem && !(item is DraggableCharacter)) {
			(item as DraggableItem).RotateToAngle ((item as DraggableItem).rotationInContainer);
		}
	}
}
