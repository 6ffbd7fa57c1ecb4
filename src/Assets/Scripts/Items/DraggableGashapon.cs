/*
 * A gift variant that never shows an opened sprite. Unwrapping hides it, disables its collider,
 * and removes it from travel data and from its surface. The tap then finishes by hiding all child
 * sprites and destroying the object one second later.
 */
using UnityEngine;

// GashaponDraggable
public class DraggableGashapon : DraggableGift {

    protected override bool openGiftWrap(bool fromStart = false)
    {
        hasBeenUnwrapped = true;

        if(!fromStart) {
            AudioManager.Play(
                AudioParams.Create("puff", null, 0.7f, false, 0, 1, 60, 300/100.0f, 0, 0, 113)
                );
        }

        TravelObjectsHandler.Instance.HandleObjectSceneRemoval(GetComponent<DraggableItemData>(), false);
        
        renderer.enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;

        RemoveItemFromSurface();
       
        AudioHelper.StopClipsInTransform(transform);

        // Returning false stops AfterTap from removing it from the surface a second time.
        // AfterTap's DraggableGashapon check still runs FinishUpTap.
        return false;
    }

    protected override void FinishUpTap(Vector3 newPos)
    {
        AudioHelper.StopClipsInTransform(transform);

        CancelAllAnimations();

        SpriteRenderer[] renderers = this.GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer renderer in renderers) {
            renderer.enabled = false;
        }

        Destroy(gameObject, 1f);
    }

}
