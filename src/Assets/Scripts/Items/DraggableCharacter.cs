/*
 * A character item that finds its body-part renderers by child name and keeps them all on one
 * sorting order, re-sorting its worn and held items after each change. While the sidewalk is
 * carrying the character, drag and tap input is routed to the sidewalk instead. The Before* hooks
 * return false when this class has forwarded or ended the event itself, and true otherwise. Water
 * helpers size the waterline from the body sprite and the collider.
 */
using UnityEngine;

// DraggableCharacter
// Character without animal rules and where parts are scaled instead of rotated when character is picked up
public class DraggableCharacter : DraggableItem {

    private SpriteRenderer armLeft;

    private SpriteRenderer armRight;

    private SpriteRenderer body;

    private SpriteRenderer head;

    private SpriteRenderer face;

    private SpriteRenderer legLeft;

    private SpriteRenderer legRight;

    private SpriteRenderer hairBack;

    /// <summary>
    /// Surface for hats: the head's, or the body's when there is no head part. It is re-sorted
    /// together with both hand surfaces on every order change.
    /// </summary>
    public Surface headSurface;

    private Surface leftHandSurface;
    private Surface rightHandSurface;

    private Character character;
    
    private DraggableSidewalk draggableSidewalk;

    /// <summary>
    /// A fifth of the item height, computed in Start and subtracted in WaterLevelPosBasedOnPos.
    /// </summary>
    private float waterLineOffset;

    public override void Awake() {
        base.Awake();

        SpriteRenderer[] subSprites = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer item in subSprites) {
            // The else-if chain gives each renderer at most one role, checked in this order, so a
            // name containing both "Body" and "Head" counts as the body. A later match for the
            // same role overwrites an earlier one.
            if (item.gameObject.name.Contains("ArmLeft")) {
                armLeft = item;
            } else if (item.gameObject.name.Contains("ArmRight")) {
                armRight = item;
            } else if (item.gameObject.name.Contains("Body")) {
                body = item;
            } else if (item.gameObject.name.Contains("Head")) {
                head = item;
            } else if (item.gameObject.name.Contains("Face_Default")) {
                face = item;
            } else if (item.gameObject.name.Contains("LegLeft")) {
                legLeft = item;
            } else if (item.gameObject.name.Contains("LegRight")) {
                legRight = item;
            } else if (item.gameObject.name.Contains("HairBack")) {
                hairBack = item;
            }

            // if over 0.5, unity sorts it wrong, so keep it below 0.5
            if (item.transform.localPosition.z > 0.5f) {
                Vector3 fix = item.transform.localPosition;
                fix.z = fix.z/10;
                item.transform.localPosition = fix;
            }
        }


        if (head!=null) {

            headSurface = head.gameObject.GetComponent<Surface>();
        } else {
            // robot, hat is on body
            headSurface = body.gameObject.GetComponent<Surface>();
        }

        // Both arm renderers must exist here, because the hand surfaces are read from them without
        // a null check.
        leftHandSurface = armLeft.gameObject.GetComponent<Surface>();
        rightHandSurface = armRight.gameObject.GetComponent<Surface>();

        character = gameObject.GetComponent<Character>();

        // The sidewalk is looked up by object name and stays null in scenes that have none.
        if (GameObject.Find("Sidewalk") != null) {
            draggableSidewalk = GameObject.Find("Sidewalk").GetComponent<DraggableSidewalk>();
        }
    }

    public override void Start() {
        base.Start();

        // The character's default parent is the scene object named Characters.
        defaultParentTransform = GameObject.Find("Characters").transform;

        dragOffset = 0;

        if (gameObject.GetComponent<Character>().isSleeping) {
            RotateToAngle(90);
        }

        // Reset after the sleeping rotation, so the stored original angle stays upright even for a
        // sleeping character.
        originalRotation = 0;

        if (body!=null) {
            // Only the body's material is recorded as originalMaterial.
            originalMaterial = body.sharedMaterial;
        }

        // For example, an item height of 2 gives an offset of 0.4.
        waterLineOffset = ItemSize().y * 0.2f;
    }

    public override bool BeforeDragStarted(Vector2 position)
    {
        if (character.IsOnSidewalk) {
            // sidewalk on-off animation
            AudioHelper.StopClipWithName("characterWalkFast", transform);
            AudioHelper.StopClipWithName("characterWalkSlow", transform);
        }
        AudioManager.Play(AudioParams.Create("pickUpCharacter", transform, 0.3f, false, 0.1f, 1, 60, 300/100.0f, 0, 0, 113));

        // if character follows sidewalk, start dragging it out from there
        if (character.IsOnSidewalk && draggableSidewalk.FollowingCharacter()==null 
            && draggableSidewalk.DragStartedWithCharacter(position, currentFingerId, this)) 
        {
            // Reached only when three checks pass in order: the character is on the sidewalk, the
            // sidewalk follows no character yet, and the sidewalk accepts this finger's drag. The
            // last check runs only if the first two pass.
            animationController.ScaleUp(this);

            this.previousPosition = ScreenToGamePoint(position);

            return false;
        } else {
            // character is either walking or dragging to sidewalk
            // stop walking when started dragging
            character.IsOnSidewalk = false;
            character.IsWalking = false;

            return true;
        }
    }

    public override bool BeforeDragMoved(Vector2 position, float deltaTime)
    {
        // if character follows sidewalk, keep dragging it out from here
        if (character.IsOnSidewalk && draggableSidewalk.FollowingCharacter() == this) {
            // While the sidewalk follows this character, every move is forwarded to it. If the
            // sidewalk has left view, the drag ends on the spot, with the current position passed
            // as both end and start.
            if (!Utilities.Instance.SidewalkIsVisible()) {

                Debug.Log("Sidewalk isn't visible, will stop dragging " + this.gameObject.name);
                DragEnded(position, position, deltaTime, currentFingerId);
            } else {
                draggableSidewalk.DragMoved(position, deltaTime, currentFingerId);
            }
            // Returns false in both cases, since the sidewalk or the forced end has already
            // handled the move.
            return false;
        } else {
            character.IsOnSidewalk = false;
            character.IsWalking = false;

            return true;
        }
    }

    public override bool BeforeDragEnded(Vector2 position, Vector2 startPosition, float deltaTime)
    {
        // The camera is told to stop tracking this item before either branch runs.
        Camera.main.GetComponent<DraggableCamera>().stopItemDragging(this);
        AudioManager.Play(AudioParams.Create("putDownCharacter", transform, 0.5f, false, 0.1f, 1, 60, 300/100.0f, 0, 0, 113));

        // if character is dragged from sidewalk, set it to sidewalk
        if (character.IsOnSidewalk && draggableSidewalk.FollowingCharacter() == this) {
            animationController.RestoreScale(this);
            draggableSidewalk.DragEnded(position, startPosition, deltaTime, currentFingerId);

            // No finger owns the character once the sidewalk has finished the drag.
            currentFingerId = -1;

            return false;
        } else {
            return true;
        }

    }

    public override bool BeforeTap(Vector2 position, Vector2 startPosition)
    {
        Camera.main.GetComponent<DraggableCamera>().stopItemDragging(this);

        // it the character is in the sidewalk, tap on the sidewalk instead
        if (character.IsOnSidewalk && draggableSidewalk.FollowingCharacter() == this) {
            animationController.RestoreScale(this);
            draggableSidewalk.Tap(position, startPosition, currentFingerId);

            currentFingerId = -1;

            return false;
        } else {
            // if tapped on toilet and it's closed, play FART SOUND
            if (previousSurface is ToiletSeatSurface && !GameObject.FindObjectOfType<TappableToiletLid>().isOpen) {
                // The pitch falls between 0.8 and 1.2.
                float pitch = 0.8f + Random.Range(0.0f,0.4f);
                string clip = "putInToilet";
                // About 60% of taps pick fart1 through fart6 instead, because the int Random.Range
                // excludes 7.
                if (Random.Range(0.0f, 1.0f) > 0.4f)
                {
                    clip = "fart0".Replace("0", Random.Range(1, 7).ToString());
                }
				print ("clipName: " + clip);
				if(clip != "clipName") {
					AudioHelper.stopEventSound (transform, AudioParams.SoundEvents.custom);
				}
                AudioManager.Play( AudioParams.Create( clip, transform, 1.0f, false, 0,pitch, 60, 300/100.0f, 0, 0, 113));
            }

            return true;
        }
    }

    /// <summary>
    /// Takes the character off the sidewalk into a normal drag. With IsOnSidewalk cleared, the
    /// sidewalk branches of the Before* hooks are skipped, and the finger id is reset before
    /// DragStarted runs with the new finger.
    /// </summary>
    public void DraggedFromSidewalk(Vector2 position, int fingerId) {
        character.IsOnSidewalk = false;
        currentFingerId = -1;

        DragStarted(position, fingerId);
    }

    public override void SetOrderInLayer(int order)
    {
        // Returns early while the parts are unassigned, for example before Awake has found the
        // arms.
        if (this.armLeft == null) {
            return;
        }

        // Every part shares one order. Legs, body and face are set without null checks, so those
        // children must exist.
        armLeft.sortingOrder = order;
        armRight.sortingOrder = order;

        legLeft.sortingOrder = order;
        legRight.sortingOrder = order;

        if (hairBack != null) {
            hairBack.sortingOrder = order;
        }

        body.sortingOrder = order;
        
        if (head != null) {
            head.sortingOrder = order;
        }
        
        face.sortingOrder = order;
        // The waterline draws one order above the character.
        if (GetWaterLine() != null) {
            GetWaterLine().GetComponent<SpriteRenderer>().sortingOrder = order + 1;
        }
        // Worn and held items are re-sorted last, once every part has its new order.
        SortHatsAndItems();
    }

    public void SortHatsAndItems() {
        headSurface.SortItems();
        leftHandSurface.SortItems();
        rightHandSurface.SortItems();
    }

    /// <summary>
    /// The transform origin is at the feet, so no size offset is applied.
    /// </summary>
    public override float GetBottomPos() {
        return transform.position.y;
    }

    /// <summary>
    /// The face's order stands for the whole character, since all parts share it.
    /// </summary>
    public override int GetSortingOrder() {
        return face.sortingOrder;
    }
    
    /// <summary>
    /// Width follows the body sprite and height follows the collider. Without a body, both come
    /// from the collider.
    /// </summary>
    public override Vector2 ItemSize() {
        if(body == null) {
            return GetComponent<BoxCollider2D>().size;
        }

        return new Vector2(body.sprite.bounds.size.x, GetComponent<BoxCollider2D>().size.y);
    }

    public override Vector2 Center() {
        return GetComponent<BoxCollider2D> ().center;
    }

    /// <summary>
    /// Ignores the angle and returns the unrotated local box around the collider center.
    /// </summary>
    public override Bounds BoundsForRotation (float angleInDegrees)
    {
        return new Bounds(Center(), ItemSize());
    }

    public override void UpdateSortingLayer(float itemPosition)
    {
        // When the character is in water and has a waterline renderer, sorting uses the water
        // level instead of the given position.
        if (isInTheWater && GetWaterLine() != null && GetWaterLine().GetComponent<SpriteRenderer>() != null) {
            itemPosition = currentWaterLevel;
        }

        var pos = new Vector3(transform.position.x, itemPosition, transform.position.z);
        var orderInLayer = Utilities.Instance.LayerOrderForPosition(pos);

        SetOrderInLayer(orderInLayer);
    }

    /// <summary>
    /// Local y of the body's lowest edge. For example, a body at 1.0 with sprite height 0.6 gives
    /// 0.7.
    /// </summary>
    public float BodyPositionBottomY() {
        return body.transform.localPosition.y - body.sprite.bounds.size.y*0.5f;
    }

    public override float WaterLevelPosBasedOnPos(float posY)
    {
        var waterLevelPos = posY;
        // character transform start from floor, this moves it up one third, giving it an illusion of being submerged to its hips
        waterLevelPos += ItemSize().y*0.5f;
        // The net rise is half the height minus waterLineOffset, which is a fifth of the height.
        // For example, height 2 and posY 0 give 0 + 1 − 0.4 = 0.6.
        waterLevelPos -= waterLineOffset;
        return waterLevelPos;
    }

    public override void AddWaterMaterial()
    {
        // Skips recording while the lake material is already applied, so repeated calls keep the
        // material from before the water.
        if (body.sharedMaterial.name != "Sprites/Sprites-In-Lake") {
            originalMaterial = body.sharedMaterial;
        }

        base.AddWaterMaterial();
    }
}
