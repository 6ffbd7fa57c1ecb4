/*
 * Models a 2D area that items rest on, working out its world edges from a polygon collider when
 * one is present and from a box collider otherwise. It keeps the items on it in a list ordered by
 * bottom position, highest bottom first, and uses that order to give each item a local z depth.
 * Start caches the polygon's corner points and then waits 0.2 seconds before rebuilding the list
 * from child objects and sorting it. Adding or removing items also updates the water line of the
 * topmost object sitting in a lake, and a removal can make that object fall.
 */
using UnityEngine;
using System.Collections;

public class Surface : MonoBehaviour {
	/// <summary>
	/// When true, ItemFitsOnSurface also rejects items taller than the surface; width is always
	/// checked.
	/// </summary>
	public bool hasLimitedHeight;
	public bool onlyForCharacters;
	public float itemOffsetY;
	private BoxCollider2D box;
	private PolygonCollider2D polygonCollider;

	/// <summary>
	/// The -1000 values stay until Start reads the real corners, and they are only used when a
	/// polygon collider exists.
	/// </summary>
	Vector2 topRightPolygonPoint = new Vector2(-1000, -1000);
	Vector2 topLeftPolygonPoint = new Vector2(-1000, -1000);
	Vector2 bottomRightPolygonPoint = new Vector2(-1000, -1000);
	Vector2 bottomLeftPolygonPoint = new Vector2(-1000, -1000);
	public bool hasDoneInitialSorting = false;
	protected ArrayList itemsOnSurface = new ArrayList();

	public virtual void Awake() {}

	public virtual void Start () {
		if(PolygonCollider != null){
			topRightPolygonPoint = PolygonColliderUtilities.Instance.TopRightPolygonPoint(PolygonCollider);
			topLeftPolygonPoint = PolygonColliderUtilities.Instance.TopLeftPolygonPoint(PolygonCollider);
			bottomRightPolygonPoint = PolygonColliderUtilities.Instance.BottomRightPolygonPoint(PolygonCollider);
			bottomLeftPolygonPoint = PolygonColliderUtilities.Instance.BottomLeftPolygonPoint(PolygonCollider);
		}
		StartCoroutine(DoInitialSortingAfterDelay(0.2f));
	}
	
	public int NumberOfItems(){
		return itemsOnSurface.Count;
	}
	
	public ArrayList ItemsOnSurface{
		get{ return itemsOnSurface; }
	}

	/// <summary>
	/// Looked up once and cached; the edge methods use it only when there is no polygon collider.
	/// </summary>
	public BoxCollider2D Box{
		get{
			if(box == null){
				box = GetComponent<BoxCollider2D>();
			}
			return box;
		}
	}

	public PolygonCollider2D PolygonCollider{
		get{
			if(polygonCollider == null){
				polygonCollider = GetComponent<PolygonCollider2D>(); 
			}
			return polygonCollider;
		}
	}

	/// <summary>
	/// Box example: position y 3, center y 0.5 and size y 2 give a bottom of 2.5 and a top of 4.5.
	/// The box path adds no transform scale.
	/// </summary>
	public float BottomEdge(){
		if(PolygonCollider != null){
			return transform.position.y + PolygonColliderUtilities.Instance.BottomEdge(PolygonCollider);
		}
		return transform.position.y + Box.center.y - Box.size.y * 0.5f;
	}
	
	public float TopEdge(){
		if(PolygonCollider != null){
			return transform.position.y + PolygonColliderUtilities.Instance.TopEdge(PolygonCollider);
		}
		return transform.position.y + Box.center.y + Box.size.y * 0.5f;
	}

	public float LeftEdge(){
		if(PolygonCollider != null){
			return transform.position.x + PolygonColliderUtilities.Instance.LeftEdge(PolygonCollider);
		}
		return transform.position.x + Box.center.x - Box.size.x * 0.5f;
	}

	public float RightEdge(){
		if(PolygonCollider != null){
			return transform.position.x + PolygonColliderUtilities.Instance.RightEdge(PolygonCollider);
		}
		return transform.position.x + Box.center.x + Box.size.x * 0.5f;
	}

	/// <summary>
	/// Finds where the slanted right side crosses yPos. theta is that side's angle from vertical,
	/// so tan(theta)·deltaY is the sideways shift. Example at the origin, with bottom-right (2,0)
	/// and top-right (1,2): opp 2, hyp √5, tan 0.5. At yPos 1 the shift is 0.5, and it is negated
	/// because the side leans left, giving 1.5.
	/// </summary>
	public float RightmostPointAtYPos(float yPos){
		if(PolygonCollider == null){
			return RightEdge();
		}
		float oppSide = topRightPolygonPoint.y - bottomRightPolygonPoint.y;
		float hypSide = (topRightPolygonPoint-bottomRightPolygonPoint).magnitude;
		float theta = Mathf.Acos(oppSide/hypSide);
		float deltaY = yPos - (transform.position.y + bottomRightPolygonPoint.y);
		float xOffset = Mathf.Tan(theta) * deltaY;
		if(bottomRightPolygonPoint.x > topRightPolygonPoint.x){
			xOffset *= -1;
		}
		return transform.position.x + bottomRightPolygonPoint.x + xOffset;
	}

	/// <summary>
	/// Mirrors RightmostPointAtYPos using the left-hand corners; a vertical side gives theta 0 and
	/// no shift.
	/// </summary>
	public float LeftmostPointAtYPos(float yPos){
		if(PolygonCollider == null){
			return LeftEdge();
		}
		float oppSide = topLeftPolygonPoint.y - bottomLeftPolygonPoint.y;
		float hypSide = (topLeftPolygonPoint-bottomLeftPolygonPoint).magnitude;
		float theta = Mathf.Acos(oppSide/hypSide);
		float deltaY = yPos - (transform.position.y + bottomLeftPolygonPoint.y);
		float xOffset = Mathf.Tan(theta) * deltaY;
		if(bottomLeftPolygonPoint.x > topLeftPolygonPoint.x){
			xOffset *= -1;
		}
		return transform.position.x + bottomLeftPolygonPoint.x + xOffset;
	}

	/// <summary>
	/// Uses strict comparisons, so an item exactly as wide, or as tall, as the surface still fits.
	/// </summary>
	public virtual bool ItemFitsOnSurface(Bounds itemBounds){
		if(hasLimitedHeight){
			if(TopEdge() - BottomEdge() < itemBounds.size.y){
				return false;
			}
		}
		if(RightEdge() - LeftEdge() < itemBounds.size.x){
			return false;
		} 
		return true;
	}

	/// <summary>
	/// Only the item's bottom-centre is tested, and a point lying exactly on an edge counts as off
	/// the surface.
	/// </summary>
	public bool ItemIsOnSurface(Bounds itemBounds){
		Vector2 itemBottomCenter = new Vector2(itemBounds.center.x, itemBounds.center.y - itemBounds.size.y*0.5f);
		if(itemBottomCenter.x > LeftEdge() && itemBottomCenter.x < RightEdge() &&
		   itemBottomCenter.y < TopEdge() && itemBottomCenter.y > BottomEdge()){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Walks up the hierarchy and returns the ancestor sitting directly under a LakeSurface, or
	/// this transform if its own parent is one. On reaching another Surface first, it hands the
	/// search to that surface. Returns null when no lake is found.
	/// </summary>
	public Transform TopParentInLakeSurface(){
		Transform lastParent = transform;
		for(Transform parent = transform.parent; parent != null; parent = parent.parent){
			if(parent.GetComponent<LakeSurface>() != null){
				return lastParent;
			}else if(parent.GetComponent<Surface>() != null){
				return parent.GetComponent<Surface>().TopParentInLakeSurface();
			}
			lastParent = parent;
		}
		return null;
	}
	
	public void WillAddItemAtPosition(DraggableItem item, Vector3 position){
		CheckIfItemParentIsInLake(item, position);
	}

	public virtual void DidFinishAddingItem(DraggableItem item){
		CheckIfItemParentIsInLake(item, item.transform.position);
    }
    
    /// <summary>
    /// Acts only when that top ancestor is a DraggableItem; its water line is recomputed with the
    /// new item and position before both water levels are refreshed.
    /// </summary>
    private void CheckIfItemParentIsInLake(DraggableItem item, Vector3 position){
        Transform topParent = TopParentInLakeSurface();
        if(topParent != null && topParent.gameObject.GetComponent<DraggableItem>() != null){
            topParent.gameObject.GetComponent<DraggableItem>().UpdateWaterLineScaleAndPosition(null, item, position);
            item.AddWaterMaterial();
            item.UpdateWaterLevel(true);
            topParent.gameObject.GetComponent<DraggableItem>().UpdateWaterLevel(true);
        }
    }

	public void AddToSurface(GeneralItem item, float itemPositionY){
		AddItemToSurface(item, itemPositionY);
	}

	/// <summary>
	/// A duplicate is logged and removed, then reinserted at a freshly computed index, so the list
	/// never holds an item twice.
	/// </summary>
	protected virtual void AddItemToSurface(GeneralItem item, float itemPositionY){
		if(itemsOnSurface.Contains(item)){
			Debug.LogWarning("Warning! " + item.gameObject.name + " is already on surface: " + gameObject.name);
			itemsOnSurface.Remove(item);
		}
        int index = IndexInList(item, itemsOnSurface, itemPositionY, false);
        itemsOnSurface.Insert(index, item);
		// The item's layer is set from the target y, and the item is passed to SortItems so that
		// this layer is not overwritten from its current transform position.
		item.UpdateSortingLayer(itemPositionY);
		SortItems(item, itemPositionY);
		
		if(item is DraggableItem && Utilities.Instance.GetSidewalkSurface() != null && item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform)){
			Utilities.Instance.AddedToSidewalk((DraggableItem)item);
		}
	}
	 
	public virtual void RemoveItemFromSurface(GeneralItem item){
		itemsOnSurface.Remove(item);

		// If the emptied object is a container or stackable surface that is not resting on the
		// lake bottom, it is detached and dropped to the LakeSurface. Its world position is
		// captured before unparenting and written back afterwards.
		if(item is DraggableItem){
			Transform topParent = TopParentInLakeSurface();
			if(topParent != null && topParent.gameObject.GetComponent<DraggableItem>() != null){
				topParent.gameObject.GetComponent<DraggableItem>().UpdateWaterLineScaleAndPosition((DraggableItem)item, null, Vector3.zero);
				if(topParent.gameObject.GetComponent<DraggableContainer>() != null || 
                   topParent.gameObject.GetComponent<StackableSurface>() != null){
					if(!topParent.gameObject.GetComponent<DraggableItem>().ItemIsOnBottomOfLake()){
						Vector3 itemPosition = topParent.position;
						LakeSurface lakeSurface = GameObject.Find("LakeSurface").GetComponent<LakeSurface>();
						topParent.gameObject.GetComponent<DraggableItem>().RemoveItemFromSurface();
						topParent.gameObject.GetComponent<DraggableItem>().CancelAllAnimations();
                        topParent.gameObject.GetComponent<DraggableItem>().RemoveWaterLine();
						topParent.parent = null;
						topParent.position = itemPosition;
						topParent.gameObject.GetComponent<DraggableItem>().DropDownToNearestSurface(true, lakeSurface);
					}
				}
			}
		}
	}

	protected IEnumerator DoInitialSortingAfterDelay(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		DoInitialSorting();
		SortItems();
	} 

	/// <summary>
	/// Runs once, guarded by the flag. The list is cleared, so afterwards it holds only direct
	/// children that have a GeneralItem. Equal bottoms are ordered by world z.
	/// </summary>
	public virtual void DoInitialSorting(){
		if(hasDoneInitialSorting){
			return;
		}
		hasDoneInitialSorting = true;
		itemsOnSurface.Clear();
		foreach(Transform child in transform){
			GeneralItem childItem = child.gameObject.GetComponent<GeneralItem>();
			if(childItem == null){continue;}
			int index = IndexInList(childItem, itemsOnSurface, child.position.y, true);
			itemsOnSurface.Insert(index, childItem);
		}
	}

	public virtual void SortItems(){
		SortItems(null, 0);
	}

	/// <summary>
	/// Later entries get a more negative local z, for example -0.001, -0.002 and -0.003 for three
	/// items, while x and y are left unchanged. The method recurses into any item that is itself a
	/// surface holding items.
	/// </summary>
	public virtual void SortItems(GeneralItem itemToSort, float targetPosY){
		float spacing = 0.001f;
		int i = 1;
		for(int j=0;j<itemsOnSurface.Count;j++){
			GeneralItem item = (GeneralItem)itemsOnSurface[j];
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -spacing * i);
			if(item != itemToSort){
				item.UpdateSortingLayer(item.transform.position.y);
			}
			if(item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0){
				item.GetComponent<Surface>().SortItems();
			}
			i ++;
		}
	}

	/// <summary>
	/// Returns the first index whose item has a lower bottom, comparing values rounded to 3
	/// decimals. The new bottom is worked out from the target centre y minus half the item's
	/// height. Example: with bottoms [2.0, 1.0], a new bottom of 1.5 gives index 1. An empty list
	/// gives 0, and when no item is lower the index is the end of the list.
	/// </summary>
	protected virtual int IndexInList(GeneralItem item, ArrayList tempList, float targetPosY, bool useZPos){
		if(tempList.Count == 0){
			return 0;
		}
		
		int newIndex = -1;
		
		int i = 0;
		foreach(GeneralItem thisItem in tempList){
			float thisItemBottom = thisItem.GetBottomPos();
			float newItemBottom = targetPosY - item.BoundsOnSurface(this).extents.y;
			if(System.Math.Round(newItemBottom, 3) > System.Math.Round(thisItemBottom, 3)){
				newIndex = i;
				break;
			}else if(useZPos && System.Math.Round(newItemBottom, 3) == System.Math.Round(thisItemBottom, 3)){
				if(System.Math.Round(item.gameObject.transform.position.z, 3) > System.Math.Round(thisItem.gameObject.transform.position.z, 3)){
					newIndex = i;
					break;
				}
			}
			i++;
		}
		
		if(newIndex == -1){
			newIndex = tempList.Count;
		}
		return newIndex;
    }

    /// <summary>
    /// Without a sprite or GeneralItem, the result is the box collider's unscaled local height.
    /// </summary>
    public float CalculateTotalHeight(){
        if(gameObject.GetComponent<SpriteRenderer>() == null || gameObject.GetComponent<GeneralItem>() == null){
            return Box.size.y;
        }
        float maxHeight = transform.position.y + gameObject.GetComponent<SpriteRenderer>().bounds.size.y*0.5f;
        // GetComponentsInChildren includes this object, so the highest top is taken over itself
        // and every descendant. Items use their rotation-adjusted bounds, and the item's bottom is
        // subtracted from that top.
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer renderer in renderers){
            float height = renderer.transform.position.y + renderer.bounds.size.y*0.5f;
            if(renderer.gameObject.GetComponent<GeneralItem>() != null){
                GeneralItem item = renderer.gameObject.GetComponent<GeneralItem>();
                Bounds bounds = item.BoundsForRotation(item.transform.eulerAngles.z);
                height = item.transform.position.y + bounds.size.y*0.5f;
            }
            if(height > maxHeight){
                maxHeight = height;
            }
        }
        return maxHeight - gameObject.GetComponent<GeneralItem>().GetBottomPos();
    }
	
}
