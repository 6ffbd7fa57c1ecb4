/*
 * Appends items, draws them one order above the sofa sprite when one exists, re-sorts, then clears
 * taken.
 */
using UnityEngine;

public class SofaSurface : ChairSurface {

	protected override void AddItemToSurface (GeneralItem item, float itemPositionY)
	{
		itemsOnSurface.Add(item);

		if (spriteRenderer != null) {
			item.SetOrderInLayer (spriteRenderer.sortingOrder + 1);
		} else {
			item.UpdateSortingLayer(itemPositionY);
		}

		SortItems(item, itemPositionY);

		taken = false;
	}
}
