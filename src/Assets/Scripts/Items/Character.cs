using UnityEngine;

// Character
// The body of a character: its poses (standing, sitting, lying asleep), what its hands hold and its walk along the sidewalk.
// Dragging, sorting and surfaces are handled by the DraggableCharacter on the same object.
public class Character : BaseCharacter {

    public DraggableCharacter draggableCharacter;

    public bool isSittingDown;

    // how much of their height the legs keep when they point forward while sitting
    private const float SittingLegScale = 0.5f;
    // walking faster than this uses the fast footsteps
    private const float FastWalkSpeed = 4f;

    private FollowLimb leftArm;
    private FollowLimb rightArm;
    private Transform legLeft;
    private Transform legRight;
    private SpriteRenderer face;
    private EyeBlink eyeBlink;
    private SpriteRenderer snot;

    private GameObject itemInLeftHand;
    private GameObject itemInRightHand;

    private bool legsBent;
    private Vector3 legLeftPosition;
    private Vector3 legLeftScale;
    private Vector3 legRightPosition;
    private Vector3 legRightScale;

    private bool isOnSidewalk;
    private bool isWalking;
    private float walkSpeed = 3f;
    private Vector3 sidewalkPosition;
    private string walkClip;
    private bool isOnStartMenu;

    public GameObject ItemInLeftHand {
        get { return itemInLeftHand; }
    }

    public GameObject ItemInRightHand {
        get { return itemInRightHand; }
    }

    public bool IsOnSidewalk {
        get { return isOnSidewalk; }
        set { isOnSidewalk = value; }
    }

    public bool IsWalking {
        get { return isWalking; }
        set {
            if (isWalking == value) {
                return;
            }
            isWalking = value;

            if (isWalking) {
                StartWalkSound();
            } else {
                StopWalkSound();
            }
        }
    }

    public float WalkSpeed {
        get { return walkSpeed; }
        set { walkSpeed = value; }
    }

    void Awake() {
        if (draggableCharacter == null) {
            draggableCharacter = GetComponent<DraggableCharacter>();
        }

        Transform part = FindPart(transform, "ArmLeft");
        if (part != null) {
            leftArm = part.GetComponent<FollowLimb>();
        }
        part = FindPart(transform, "ArmRight");
        if (part != null) {
            rightArm = part.GetComponent<FollowLimb>();
        }

        legLeft = FindPart(transform, "LegLeft");
        legRight = FindPart(transform, "LegRight");

        part = FindPart(transform, "Face_Default");
        if (part != null) {
            face = part.GetComponent<SpriteRenderer>();
        }

        eyeBlink = GetComponent<EyeBlink>();
        if (eyeBlink == null) {
            eyeBlink = FindPartComponent<EyeBlink>(transform);
        }
        if (eyeBlink != null && eyeBlink.OpenEyesSpriteRenderer != null) {
            face = eyeBlink.OpenEyesSpriteRenderer;
        }

        snot = Snot();
        if (snot != null) {
            snot.enabled = false;
        }
    }

    void Start() {
        // the saved pose is set before Start when a scene loads
        if (isSleeping) {
            ShowSleeping(true);
        } else if (isSittingDown) {
            BendLegs();
        }
    }

    void Update() {
        if (isWalking) {
            Walk();
        }

        if (isSleeping && snot != null && face != null) {
            snot.sortingLayerName = face.sortingLayerName;
            snot.sortingOrder = face.sortingOrder + 1;
        }
    }

    // ***************** POSES *****************

    public void StandUp() {
        isSittingDown = false;
        StraightenLegs();

        if (isSleeping) {
            isSleeping = false;
            ShowSleeping(false);
        }
    }

    public void SitDown() {
        if (isSleeping) {
            isSleeping = false;
            ShowSleeping(false);
        }

        isSittingDown = true;
        BendLegs();
    }

    // The bed and DraggableCharacter turn the whole character on its side; lying down itself is falling asleep.
    public void LieDown(bool initial) {
        isSittingDown = false;
        StraightenLegs();

        if (!isSleeping) {
            isSleeping = true;
            ShowSleeping(true);
        }
    }

    private void ShowSleeping(bool asleep) {
        if (eyeBlink != null) {
            if (asleep) {
                eyeBlink.PauseBlink();
            } else {
                eyeBlink.ResumeBlink();
            }
        }

        if (face != null) {
            Sprite faceSprite = LoadFaceSprite(asleep ? "Blink" : "Default");
            if (faceSprite != null) {
                face.sprite = faceSprite;
            }
        }

        if (snot != null) {
            snot.enabled = asleep;
        }

        if (leftArm != null) {
            if (asleep) {
                leftArm.FreezeAtOriginalRotation();
            } else {
                leftArm.UnFreeze();
            }
        }
        if (rightArm != null) {
            if (asleep) {
                rightArm.FreezeAtOriginalRotation();
            } else {
                rightArm.UnFreeze();
            }
        }
    }

    // The face sprites are the ones EyeBlink switches between
    private Sprite LoadFaceSprite(string state) {
        string characterName = gameObject.name.Replace("(Clone)", string.Empty);
        string path = "Graphics/Characters/" + characterName + "_" + Utilities.Instance.TextureSuffix() + "/Character_" + characterName;

        Sprite faceSprite = SpriteTextureLoader.GetSprite(path, "Character_" + characterName + "_Face_" + state);
        if (faceSprite == null) {
            faceSprite = Resources.Load<Sprite>(path + "_Face_" + state);
        }
        return faceSprite;
    }

    // Sitting legs point forward, so they look shorter; they stay attached at the hip
    private void BendLegs() {
        if (legsBent) {
            return;
        }
        legsBent = true;

        if (legLeft != null) {
            legLeftPosition = legLeft.localPosition;
            legLeftScale = legLeft.localScale;
            BendLeg(legLeft);
        }
        if (legRight != null) {
            legRightPosition = legRight.localPosition;
            legRightScale = legRight.localScale;
            BendLeg(legRight);
        }
    }

    private void BendLeg(Transform leg) {
        float hipY = 0f;
        SpriteRenderer legSprite = leg.GetComponent<SpriteRenderer>();
        if (legSprite != null && legSprite.sprite != null) {
            hipY = legSprite.sprite.bounds.max.y * leg.localScale.y;
        }

        leg.localScale = new Vector3(leg.localScale.x, leg.localScale.y * SittingLegScale, leg.localScale.z);
        leg.localPosition = new Vector3(leg.localPosition.x, leg.localPosition.y + hipY * (1f - SittingLegScale), leg.localPosition.z);
    }

    private void StraightenLegs() {
        if (!legsBent) {
            return;
        }
        legsBent = false;

        if (legLeft != null) {
            legLeft.localPosition = legLeftPosition;
            legLeft.localScale = legLeftScale;
        }
        if (legRight != null) {
            legRight.localPosition = legRightPosition;
            legRight.localScale = legRightScale;
        }
    }

    // ***************** HANDS *****************

    public void AddItemToLeftHand(GameObject item, bool initial) {
        itemInLeftHand = item;
        if (leftArm != null) {
            leftArm.TargetItem = null;
        }
    }

    public void AddItemToRightHand(GameObject item, bool initial) {
        itemInRightHand = item;
        if (rightArm != null) {
            rightArm.TargetItem = null;
        }
    }

    public void RemoveItemFromHands(GameObject item) {
        if (itemInLeftHand == item) {
            itemInLeftHand = null;
        }
        if (itemInRightHand == item) {
            itemInRightHand = null;
        }
    }

    // The arm reaches for an item that is dragged above its hand
    public void ItemIsHoveringAboveLeftHand(GameObject item) {
        if (leftArm != null) {
            leftArm.TargetItem = item;
        }
    }

    public void ItemIsHoveringAboveRightHand(GameObject item) {
        if (rightArm != null) {
            rightArm.TargetItem = item;
        }
    }

    public void ItemStoppedHoveringAboveLeftHand() {
        if (leftArm != null) {
            leftArm.TargetItem = null;
        }
    }

    public void ItemStoppedHoveringAboveRightHand() {
        if (rightArm != null) {
            rightArm.TargetItem = null;
        }
    }

    public bool isHoldingLightSource() {
        return IsLit(itemInLeftHand) || IsLit(itemInRightHand);
    }

    private bool IsLit(GameObject item) {
        if (item == null) {
            return false;
        }
        LightSource lightSource = item.GetComponentInChildren<LightSource>();
        return lightSource != null && lightSource.currentBrightness > lightSource.minBrightness;
    }

    // ***************** SIDEWALK *****************

    // position is in the local space of the character's parent; immediately puts the character there instead of
    // leaving the walk to IsWalking
    public void SetSidewalkPosition(Vector3 position, bool immediately) {
        sidewalkPosition = position;

        if (immediately) {
            IsWalking = false;
            transform.localPosition = new Vector3(position.x, position.y, transform.localPosition.z);
        }
    }

    private void Walk() {
        Vector3 position = transform.localPosition;
        Vector2 toTarget = new Vector2(sidewalkPosition.x - position.x, sidewalkPosition.y - position.y);
        float step = walkSpeed * Time.deltaTime;

        if (toTarget.magnitude <= step) {
            transform.localPosition = new Vector3(sidewalkPosition.x, sidewalkPosition.y, position.z);
            IsWalking = false;
        } else {
            Vector2 move = toTarget * (step / toTarget.magnitude);
            transform.localPosition = new Vector3(position.x + move.x, position.y + move.y, position.z);
        }
    }

    private void StartWalkSound() {
        // the title parade walks to the title music
        if (isOnStartMenu || AudioManager.instance == null) {
            return;
        }

        walkClip = walkSpeed > FastWalkSpeed ? "characterWalkFast" : "characterWalkSlow";
        AudioManager.Play(AudioParams.Create(walkClip, transform, 0.3f, true));
    }

    private void StopWalkSound() {
        if (walkClip == null) {
            return;
        }

        AudioHelper.StopClipWithName(walkClip, transform);
        walkClip = null;
    }

    // ***************** START MENU *****************

    public void SetupForStartMenu() {
        isOnStartMenu = true;

        if (leftArm != null) {
            leftArm.isOnStartMenu = true;
        }
        if (rightArm != null) {
            rightArm.isOnStartMenu = true;
        }
    }

    // ***************** NOSE *****************

    // Called from the editor too, before Awake
    public void setSnotPosition(Vector3 localPos) {
        SpriteRenderer snotSprite = Snot();
        if (snotSprite != null) {
            snotSprite.transform.localPosition = localPos;
        }
    }

    private SpriteRenderer Snot() {
        if (snot != null) {
            return snot;
        }

        Transform snotTransform = FindPart(transform, "Snott");
        if (snotTransform == null) {
            return null;
        }
        return snotTransform.GetComponent<SpriteRenderer>();
    }

    // ***************** PARTS *****************

    // Body parts are found by name below the character, leaving out held items and hats (a held baby has arms too)
    private Transform FindPart(Transform parent, string partName) {
        foreach (Transform child in parent) {
            if (child.GetComponent<GeneralItem>() != null) {
                continue;
            }
            if (child.name.Contains(partName)) {
                return child;
            }

            Transform found = FindPart(child, partName);
            if (found != null) {
                return found;
            }
        }
        return null;
    }

    private T FindPartComponent<T>(Transform parent) where T : Component {
        foreach (Transform child in parent) {
            if (child.GetComponent<GeneralItem>() != null) {
                continue;
            }
            if (child.GetComponent<T>() != null) {
                return child.GetComponent<T>();
            }

            T found = FindPartComponent<T>(child);
            if (found != null) {
                return found;
            }
        }
        return null;
    }
}
