using UnityEngine;

// An item with a door (fridge, oven, ...) that a tap opens or closes. The door's look is the BaseToggleSprite
// on the same object, and a LightSource there follows the door. Closed, the BoxCollider2D is the one the
// scene gives it; open, it takes openColliderCenter/openColliderSize (the opened door only), so that what
// is inside can be reached. A zero openColliderSize keeps the closed collider.
public class TappableDoorItem : TappableItem {
    public bool isOpen = false;
    public Vector2 openColliderCenter;
    public Vector2 openColliderSize;

    private bool hasClosedCollider = false;
    private Vector2 closedColliderCenter;
    private Vector2 closedColliderSize;

    public override void Awake() {
        base.Awake();
        StoreClosedCollider();
    }

    public void setDoorCollider() {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if(box == null) {
            return;
        }
        StoreClosedCollider();
        if(isOpen && openColliderSize != Vector2.zero) {
            box.center = openColliderCenter;
            box.size = openColliderSize;
        } else {
            box.center = closedColliderCenter;
            box.size = closedColliderSize;
        }
    }

    public override void Tap(Vector2 position, Vector2 startPosition, int fingerId) {
        BaseToggleSprite toggleSprite = GetComponent<BaseToggleSprite>();
        if(toggleSprite != null) {
            toggleSprite.ToggleState();
            isOpen = toggleSprite.hasBeenToggled;
        } else {
            isOpen = !isOpen;
        }
        setDoorCollider();
        AudioHelper.playEventSound(transform, AudioParams.SoundEvents.tap);

        // the light reads isOpen, so it toggles after the door
        LightSource lightSource = GetComponent<LightSource>();
        if(lightSource != null) {
            lightSource.toggleLight();
        }
    }

    private void StoreClosedCollider() {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if(hasClosedCollider || box == null) {
            return;
        }
        closedColliderCenter = box.center;
        closedColliderSize = box.size;
        hasClosedCollider = true;
    }
}
