/*
 * Makes a seat that holds a single item, tracked by the taken flag that AddItemToSurface sets and
 * RemoveItemFromSurface clears. Seated items keep their local x and y but are flattened to z zero.
 * They draw just above the chair's sprite, or by world y when the chair has no SpriteRenderer.
 * Nested surfaces on seated items are re-sorted after each pass.
 */
using UnityEngine;

public class ChairSurface : Surface
{
    public float CharacterOffsetX;
    public float CharacterOffsetY;

    protected SpriteRenderer spriteRenderer;

    public bool onlyForBabies;

    [HideInInspector]
    public bool taken;

    public override void Start ()
    {
        base.Start (); 
        spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
    }
		
	protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
	{
        // While taken, any further item is ignored and never enters the list.
        if (taken)
        {
            return;
        }

        taken = true;

		itemsOnSurface.Add (item);
				
        if (spriteRenderer != null)
        {
            item.SetOrderInLayer(spriteRenderer.sortingOrder + 1);
        }
        else
        {
            item.UpdateSortingLayer(itemPositionY);
        }
			
		SortItems (item, itemPositionY);
	}

    public override void RemoveItemFromSurface(GeneralItem item)
    {
        taken = false;
        base.RemoveItemFromSurface(item);
    }

    public override void DoInitialSorting()
    {
        if (hasDoneInitialSorting)
        {
            return;
        }
        // The list stays empty through the loop below, so any child carrying a GeneralItem marks
        // the chair taken before the base sorting runs.
        itemsOnSurface.Clear();

        foreach (Transform child in transform)
        {
            GeneralItem childItem = child.GetComponent<GeneralItem>();
            if (childItem == null)
            {
                continue;
            }
        
            if (itemsOnSurface.Count == 0)
            {
                taken = true;
            }
        }


        base.DoInitialSorting();

    }

    public override void SortItems(GeneralItem itemToSort, float targetPosY)
    {
        //child item sorting index
        int index = 0;

        foreach (GeneralItem item in itemsOnSurface)
        { 
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0f);

            if (spriteRenderer != null)
            {
                // Orders count up from just above the chair: with the chair at 5, the first item
                // gets 6 and the second 7.
                item.SetOrderInLayer(spriteRenderer.sortingOrder + 1 + index);
            }
            else
            {
                item.UpdateSortingLayer(item.transform.position.y);
            }

            //check if this item has surfaces
            Surface itemSurface = item.GetComponent<Surface>();
            if (itemSurface != null && itemSurface.NumberOfItems() > 0)
            {
                item.GetComponent<Surface>().SortItems();
            }
            
            index++;
        }
    }

    public override bool ItemFitsOnSurface(Bounds itemBounds) 
    {
		return true;
    }

}
