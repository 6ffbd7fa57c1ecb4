/*
 * Stacks a container's items in depth, one behind another, and keeps a child sprite whose name
 * contains _Back deepest of all. Added items turn to their rotationInContainer, share the
 * container's sorting order, and are reported to Utilities when they sit under the sidewalk.
 * IsFull plays the container's full animation at most once per quarter second.
 */
using UnityEngine;

public class ContainerSurface : Surface
{
    public bool canCookFood;
    private SpriteRenderer backSide;
    private DraggableContainer draggableContainer;
    private float lastAnimationTime;

    public override void Start()
    {
        base.Start();

        foreach (Transform child in transform)
        {
            if (child.gameObject.name.Contains("_Back") && child.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                backSide = child.gameObject.GetComponent<SpriteRenderer>();
                break;
            }
        }

        draggableContainer = GetComponent<DraggableContainer>();
    }

    public SpriteRenderer BackSide
    {
        get { 

            // Looks the back sprite up on demand, so callers can reach it before Start has run.
            if (backSide == null)
            {
                foreach (Transform child in transform)
                {
                    if (child.gameObject.name.Contains("_Back") && child.gameObject.GetComponent<SpriteRenderer>() != null)
                    {
                        backSide = child.gameObject.GetComponent<SpriteRenderer>();
                        break;
                    }
                }
            }

            return backSide; 
        }
    }

    public float YOffsetForItemWithHeight(float itemHeight)
    {
        // Items shorter than the box collider are lifted by half their height from itemOffsetY:
        // with an offset of 0.5 and a height of 0.4 the result is 0.3. Taller items get 0.1.
        if (itemHeight < gameObject.GetComponent<BoxCollider2D>().size.y)
        {
            return itemOffsetY - (itemHeight * 0.5f);
        }
        else
        {
            return 0.1f;
        }
    }

    protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
    {
        itemsOnSurface.Add(item);

        if (item is DraggableItem)
	    {
	        (item as DraggableItem).RotateToAngle ((item as DraggableItem).rotationInContainer);
	    }
        
        SortItems(item, itemPositionY);

        if (item is DraggableItem && Utilities.Instance.GetSidewalkSurface() != null && item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform))
        {
            Utilities.Instance.AddedToSidewalk(item as DraggableItem);
        }
    }

    public override void DoInitialSorting ()
    {
		base.DoInitialSorting ();
		
		foreach (GeneralItem item in itemsOnSurface) {
			if (item is DraggableItem) {
				item.transform.localEulerAngles = new Vector3(0f, 0f, (item as DraggableItem).rotationInContainer);
				(item as DraggableItem).RotateToAngle ((item as DraggableItem).rotationInContainer);
			}
		}
		
		SortItems (null, 0f);
	}

	public override void SortItems (GeneralItem itemToSort, float targetPosY)
	{
		float distance = 0.0001f;
		
		// Indexes count down from Count + 1. With a back side and two items, the back sits at z
		// 0.0003 and the items at 0.0002 and 0.0001, so later items are nearer the camera.
		int index = itemsOnSurface.Count+1;

        if (backSide != null)
        {
            backSide.transform.localPosition = new Vector3(backSide.transform.localPosition.x, backSide.transform.localPosition.y, distance * index);
            index--;
        }
		
		int lastItemSortingIndex = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
		
		foreach (GeneralItem item in itemsOnSurface) {
			item.transform.localPosition = new Vector3 (item.transform.localPosition.x, item.transform.localPosition.y, distance * index);
			// Every item takes the container's own sorting order; z alone separates the items
			// within it.
			item.SetOrderInLayer(lastItemSortingIndex);

			//check if this item has surfaces
			if (item.GetComponent<Surface> () != null && item.GetComponent<Surface> ().NumberOfItems () > 0) {
				item.GetComponent<Surface> ().SortItems ();
			}

			index--;
		}
	}

    public void IsFull()
    {
        if (draggableContainer == null)
        {
            return;
        }
        else if (Time.timeSinceLevelLoad < lastAnimationTime + 0.25f)
        {
            return;
        }

        lastAnimationTime = Time.timeSinceLevelLoad;
        draggableContainer.IsFullAnimation();
    }
}
