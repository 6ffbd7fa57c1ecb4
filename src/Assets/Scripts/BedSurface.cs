/*
 * Makes a bed that holds at most one item, tracked by the taken flag, and accepts items of any
 * size. It lays characters down by turning them to 90 degrees, both when initial sorting finds one
 * already on the bed and when one is added later.
 */
using UnityEngine;

public class BedSurface : TabletopSurface
{
    [HideInInspector]
    public bool taken;

    public override bool ItemFitsOnSurface(Bounds itemBounds) 
    {
		return true;
    }

	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();

        foreach(GeneralItem item in itemsOnSurface)
        {
            if (item is DraggableCharacter)
            {
                taken = true;
                item.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                (item as DraggableItem).originalRotation = 0f;
                (item as DraggableItem).RotateToAngle(90f);
            }
        }
	}

    protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
    {
        // While the bed is occupied, any further item is dropped without being added.
        // RemoveItemFromSurface clears the flag again.
        if (taken)
        {
            return;
        }

        taken = true;

        base.AddItemToSurface(item, itemPositionY);

        if (item is DraggableCharacter)
        {
            (item as DraggableItem).RotateToAngle(90f);
        }
    }

    public override void RemoveItemFromSurface(GeneralItem item)
    {
        taken = false;
        base.RemoveItemFromSurface(item);
    }
}
