/*
 * A gift box that hides the items parented under it until a tap unwraps it. Unwrapping either
 * swaps in an opened sprite and keeps the box, or removes and destroys it. Either way, the wrapped
 * items are shown and dropped onto the surface the gift was on. hasBeenUnwrapped stores the state,
 * and Start replays it.
 */
using UnityEngine;

// Draggable gift box
public class DraggableGift : DraggableItem {

    /// <summary>
    /// The uniqueID from the wrapped item's DraggableItemData, set by wrapItem.
    /// </summary>
    public string wrappedObjectId;
    public bool hasBeenUnwrapped = false;


    public override void Start() {
        base.Start();

        // Includes inactive children. The gift itself is skipped so only wrapped items are hidden.
        foreach (var generalItem in GetComponentsInChildren<GeneralItem>(true)) {
            if (generalItem.transform == transform) {
                continue;
            }
            makeVisible(generalItem, false);
        }

        if (hasBeenUnwrapped) {
            // With fromStart true, openGiftWrap skips the sounds and always takes its destroy
            // branch, so a gift restored as unwrapped is removed.
            openGiftWrap(true);
        }

        OnLightingChanged(null);
    }

    /// <summary>
    /// The item must have a DraggableItemData component. It is reparented under the gift and
    /// hidden.
    /// </summary>
    public void wrapItem(GeneralItem item) {
        item.transform.parent = transform;
        wrappedObjectId = item.GetComponent<DraggableItemData>().uniqueID;
        makeVisible(item, false);
    }

    public override bool AfterTap(Vector2 position, Vector2 startPosition)
    {
        if (previousSurface is GiftTableSurface || sprite.sprite.name.Contains("_open")) {
            // do not want to unwrap gift while it's on the gift table or already open
            return false;
        }
        
        if (hasBeenUnwrapped) {
            return false;
        }

        // True means the opened box was kept and is now taken off its surface. False means the
        // gift was queued for destruction, which Unity defers to the end of the frame, so the loop
        // below still runs.
        bool clearStoredItemInfo = openGiftWrap();
        if (clearStoredItemInfo) {
            RemoveItemFromSurface();
        }

        Vector3 newPos = transform.position;
        foreach (GeneralItem item in GetComponentsInChildren<GeneralItem>(true)) {
            if (item.transform == transform) {
                continue;
            }
            makeVisible(item, true);
            // Move the item to the surface below
            if (item.transform.parent == transform && item.GetComponent<DraggableItem>() != null) {
                DraggableItem di = item.GetComponent<DraggableItem>();
                di.RemoveItemFromSurface();
                // Each direct draggable child is taken off the gift and dropped onto the surface
                // the gift was last on. previousSurface must be non-null here.
                di.DropDownToNearestSurface(true, previousSurface);
                ParticleManager.addTransformEffect(item.gameObject, ParticleManager.PARTICLE_GIFT_OPEN, Vector2.zero, di.GetSortingOrder() + 1);
                // The gift is placed 0.15 below the revealed item's bottom, so a bottom of 1.0
                // gives 0.85. With several items, the last one decides.
                newPos.y = di.GetBottomPos() - 0.15f;
                previousSurface.SortItems();
            }
        }

        // The kept box is moved and dropped here, while gashapons finish through their own
        // override.
        if (clearStoredItemInfo || this is DraggableGashapon) {
            FinishUpTap(newPos);
        }

        return true;
    }

    protected virtual void FinishUpTap(Vector3 newPos) {
        transform.position = newPos;
        DropDownToNearestSurface(false, null);
        
        // Re-sorts the surface it landed on, if its new parent has one.
        if (transform.parent && transform.parent.GetComponent<Surface>()) {
            transform.parent.GetComponent<Surface>().SortItems();
        }
    }

    protected virtual bool openGiftWrap(bool fromStart = false) {

        if(!fromStart) {
            AudioManager.Play(
                AudioParams.Create("wrapGift", null, 0.7f, false, 0, 1, 60, 300/100.0f, 0, 0, 113)
                );
            AudioManager.Play(
                AudioParams.Create("puff", null, 0.7f, false, 0, 1, 60, 300/100.0f, 0, 0, 113)
                );
        }
        
        // if gift is not in the sidewalk, and "maximum" of 5 gifts are not open, open the gift.
        int limit = 5;
        // Counts every gift in the scene already unwrapped before this one is marked.
        DraggableGift[] gifts = GameObject.FindObjectsOfType<DraggableGift>();
        int openedGifts = 0;
        foreach (var giftItem in gifts) {
            if (giftItem.hasBeenUnwrapped) {
                openedGifts++;
            }
        }
        gifts = null;

        hasBeenUnwrapped = true;
        // The gift opens in place only for a tap (not fromStart), while fewer than 5 gifts are
        // open, outside the sidewalk surface, and under a parent not named LakeSurface. For
        // example, with 5 gifts already open, the next one is destroyed instead.
        if ((!fromStart) 
            && openedGifts < limit 
            && !transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform) 
            && transform.parent != null && transform.parent.gameObject.name != "LakeSurface") 
        {
            // Change sprite to opened sprite
            string sname = this.gameObject.name + "_Open";
            // The opened sprite is named after the object plus _Open and is loaded from the store
            // item sheet.
            SpriteTextureLoader loader = GetComponent<SpriteTextureLoader>();
            if (loader == null) {
                loader = gameObject.AddComponent<SpriteTextureLoader>();
            }
            loader.spritePath = "Graphics/Store/Items_SUFFIX/Items_4";
            loader.spriteName = sname;
            loader.LoadSprite();
            
            // Update bounds
            Destroy(gameObject.GetComponent<BoxCollider2D>());
            // Adding a fresh BoxCollider2D sizes it to the newly loaded sprite, and the cached
            // bounds are invalidated afterwards.
            gameObject.AddComponent<BoxCollider2D>();
            InvalidateBounds();
            
        } else {
            
            // The destroy branch stops audio, leaves the surface and travel data, cancels
            // animations and returns false.
            AudioHelper.StopClipsInTransform(transform);
            
            RemoveItemFromSurface();
            
            TravelObjectsHandler.Instance.HandleObjectSceneRemoval(
                    GetComponent<DraggableItemData>(), false
                );
            
            // Destroy gift
            CancelAllAnimations();
            Destroy(gameObject);
            return false;
        }

        return true;
    }

    private void makeVisible(GeneralItem item, bool visible) {
        // Covers the item and all its children. Hiding leaves the DraggableItem component enabled,
        // while showing re-enables it.
        foreach (var rend in item.GetComponentsInChildren<SpriteRenderer>()) {
            rend.enabled = visible;
        }

        foreach (var col in item.GetComponentsInChildren<BoxCollider2D>()) {
            col.enabled = visible;
        }

        if (visible && item.GetComponent<DraggableItem>()) {
            item.GetComponent<DraggableItem>().enabled = true;
        }
    }
}
