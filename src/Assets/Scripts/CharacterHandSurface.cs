/*
 * Ties a surface to one of a character's hands. Every item added is also handed to the character's
 * left or right hand, chosen by whether this object's name contains Left. Held items share the
 * character's sorting order at local z -0.05. At initial sorting, pre-placed items get their
 * state-change visuals, a mirrored sprite in the right hand when flipInRightHand is set, and their
 * held rotation.
 */
using UnityEngine;

public class CharacterHandSurface : Surface
{
    public Character character;
    public Vector3 itemPosition;
    public bool leftHand;

    public override void Awake()
    {
        base.Awake();

        // Falls back to a Character on the parent when none is assigned; every add, sort and
        // remove below dereferences it.
        if (character == null && transform.parent != null)
        {
            character = transform.parent.gameObject.GetComponent<Character>();
        }

        if (gameObject.name.Contains("Left"))
        {
            leftHand = true;
        }
        else
        {
            leftHand = false;
        }
    }

    public new void Start()
    {
        base.Start();
    }

    protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
    {
        itemsOnSurface.Add(item);
        
        if (leftHand)
        { 
            character.AddItemToLeftHand(item.gameObject, false); 
        }
        else
        {
            character.AddItemToRightHand(item.gameObject, false);               
        }
        
        

        SortItems(item, itemPositionY);

        // Items that end up under the sidewalk surface's transform are reported to Utilities as
        // added to the sidewalk.
        if (item is DraggableItem && Utilities.Instance.GetSidewalkSurface() != null && item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform))
        {
            Utilities.Instance.AddedToSidewalk(item as DraggableItem);
        }
    }

    public override void SortItems(GeneralItem itemToSort, float targetPosY)
    {
        foreach (GeneralItem item in itemsOnSurface)
        {
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -0.05f);
            item.SetOrderInLayer(character.draggableCharacter.GetSortingOrder());

            //check if this item has surfaces
            if (item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0)
            {
                item.GetComponent<Surface>().SortItems();
            }
        }
    }

    public override void DoInitialSorting()
    {
        if (hasDoneInitialSorting)
        {
            return;
        }

        base.DoInitialSorting();
        // The foreach casts each entry to DraggableItem, so every item on a hand must be one.
        foreach (DraggableItem item in itemsOnSurface)
        {
            
            StateChange sc = item.GetComponent<StateChange>();
            if (sc)
            {
                sc.showCharacterState();
                
                if (sc.flipInRightHand)
                {
                    // Resets the scale first, so only the right-hand branch below leaves the
                    // sprite mirrored with an x scale of -1.
                    item.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                
            }

            if (leftHand)
            {
                character.AddItemToLeftHand(item.gameObject, true);
            }
            else
            {
                //flip the sprite so the object can look ok in the right hand
                if (sc && sc.flipInRightHand)
                {
                    item.transform.localScale = new Vector3(-1f, 1f, 1f);
                }

                character.AddItemToRightHand(item.gameObject, true);
            }

            //rotate it into place
            if (leftHand)
            {
                if (item.doNotMirrorRotation)
                {
                    item.RotateToAngle(item.rotationWhenHeld);
                }
                else
                {
                    // Left hands mirror the angle: a rotationWhenHeld of 30 becomes 330 here,
                    // while the right hand uses 30 as it is.
                    item.RotateToAngle(360f - item.rotationWhenHeld);
                }
            }
            else
            {
                item.RotateToAngle(item.rotationWhenHeld);
            }
        }
    }

    public override bool ItemFitsOnSurface(Bounds itemBounds) 
    {
		return true;
    }

    public override void RemoveItemFromSurface(GeneralItem item)
    {
        base.RemoveItemFromSurface(item);
        // Removes the item from the surface list first, then releases the object from the
        // character's hands.
        character.RemoveItemFromHands(item.gameObject);
    }
}
