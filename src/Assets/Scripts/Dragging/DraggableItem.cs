using System;
using System.Collections;
using UnityEngine;

public class DraggableItem : TappableItem, IInputReceiver
{
	/// <summary>
	/// Width of the unscaled water line sprite in world units. GetWaterLineScaleAndXPos divides by
	/// it to get the x scale.
	/// </summary>
	private float waterLineWidth = 2.64f;
	
	/// <summary>
	/// item scaling factor
	/// </summary>
	[HideInInspector]
   
	public float scaleFactor = 1.2f;

	/// <summary>
	/// item maximum position for dragging
	/// </summary>
	[HideInInspector]
    
	public float maxPosY = -1.6f;

	/// <summary>
	/// item minimum position for dragging
	/// </summary>
	[HideInInspector]
    
	public float minPosY = -6.6f;
	
	protected DraggableItemAnimations animationController;
	
	public bool isBeingTrashed = false;
	
	/// <summary>
	/// -1 when no finger is dragging this item.
	/// </summary>
	protected int currentFingerId = -1;
	
	public float rotationWhenHeld,  rotationInContainer,  rotationOnShelf,  rotationWhenHanging;
	
	/// <summary>
	/// The offset when the character is dragged.
	/// </summary>
	public Vector2 offsetWhenHeld;
	
	[HideInInspector]
	public float originalRotation = 0f;
	/// <summary>
	/// Finger position in game space at the last move. Move deltas are taken from it.
	/// </summary>
	public Vector3 previousPosition;
	/// <summary>
	/// Where the item stood when the drag began. CancelDrag moves it back here.
	/// </summary>
	private Vector3 positionBeforeDrag;
	
	[HideInInspector]
	public bool shouldAnimateToOffset = false;
	
	// Item being moved
	private Character hoveringAboveCharacter = null;
	private bool hoveringAboveLeftHand = false;
	private bool hoveringAboveRightHand = false;
	
	// Item rotating
	private Quaternion rotateTo;
	/// <summary>
	/// The target and direction of the previous rotation step, used to detect an overshoot.
	/// </summary>
	private Quaternion lastRotateTo;
	private float lastDir = 0f;
	private bool rotationFrozen = false;
	
	protected Transform defaultParentTransform = null;
	protected Surface previousSurface = null;
	
	// Special Item locations
	public bool doNotMirrorXOffset = true;
	public bool doNotMirrorRotation = false;
	
	// Item subtypes
	public bool isHangable = false;
	public bool fitsInVase = false;
	
	private Transform itemTransform;
	
	/// <summary>
	/// Is this item being dragged
	/// </summary>
    [HideInInspector]
	public bool isBeingDragged = false;
	
	/// <summary>
	/// An offset we apply when dragging an item, so that it doesn't appear to be under the finger
	/// </summary>
    [HideInInspector]
    public float dragOffset = 0f;
	
	/// <summary>
	/// is this item being dragged in the water
	/// </summary>
	protected bool isInTheWater = false;
	
	/// <summary>
	/// The dragging state.
	/// </summary>
	private DraggingStateGeneral draggingState;
	
	/// <summary>
	/// The visual representation of the lake
	/// </summary>
	private GameObject waterLine;
	
	/// <summary>
	/// The original material of this GameObject
	/// </summary>
	protected Material originalMaterial = null;

	/// <summary>
	/// y position of the water line
	/// </summary>
	protected float currentWaterLevel = 0f;
		
	/// <summary>
	/// the time when this item was last splashed
	/// </summary>
	private float lastSplash;
	
	/// <summary>
	/// Asked through ItemShouldSink, which can still return false for containers.
	/// </summary>
	public bool shouldSink = false;
	
	/// <summary>
	/// The speed with which the item is dragged.
	/// </summary>
	private float draggingSpeed = 0f;
		
	/// <summary>
	/// The time since last speed measurement.
	/// </summary>
	private float timeSinceLastSpeedMeasurement;
	
	/// <summary>
	/// The previous position used for doing speed measurements.
	/// </summary>
	private float previousPositionForSpeedMeasurement; 
	
	/// <summary>
	/// The sound played when an item is dragged through water
	/// </summary>
	private AudioParams waterDrag;

	/// <summary>
	/// The y position for sorting in lake
	/// </summary>
	private float yPositionForSortingInLake = 0f;
	
	/// indicates - if this item is on the bottom of the lake
	private bool isOnBottomOfLake = false;

	/// the previous water lever's y-position
	private float previousWaterLevelPos = 0f;

	
	/// <returns>
	/// True if the item is being dragged, false otherwise.
	/// </returns>
	public bool IsBeingDragged
	{
		get
		{
			return this.isBeingDragged;
		}
		
	}

	
	/// <summary>
	/// Called on item being awakened. Specific use for this function is implemented in derived classes
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		this.animationController = gameObject.GetComponent<DraggableItemAnimations>();
		// The controller is added when missing, because nearly every drag and drop path calls into
		// it.
		if (this.animationController == null)
		{
			this.animationController = gameObject.AddComponent<DraggableItemAnimations>();
		}
		
		this.SwitchToDraggingState(new DraggingStateGeneral());
	}
	
	/// <summary>
	/// Item initialization. Specific use for this function is implemented in derived classes
	/// </summary>
	public override void Start()
	{
		base.Start();
		
		this.itemTransform = transform;
		
		// calculate a standard drag offset to apply it
		float itemDpi = Screen.dpi;
		// Unity reports Screen.dpi as 0 when the density is unknown. Without a fallback the offset
		// would be 0, and the animate-to-offset step in SetupAnimationsForDragging would be
		// skipped.
		if (itemDpi == 0f)
		{
			itemDpi = 163f;
		}
		// dragOffset is in screen pixels, because it is added to the touch's screen y before
		// conversion. Truncation by the int cast applies: 200 dpi gives 200 * 0.2699 ≈ 53.99,
		// which is stored as 53.
		const float OFFSET_PER_DPI = 0.26993865f;
		
		this.dragOffset = (int)(itemDpi * OFFSET_PER_DPI);
		
		this.originalRotation = 0f;
		if (GameObject.Find("LooseItems") != null)
		{
			this.defaultParentTransform = GameObject.Find("LooseItems").transform;
		}
		if (gameObject.GetComponent<SpriteRenderer>() != null)
		{
			this.originalMaterial = gameObject.GetComponent<SpriteRenderer>().sharedMaterial;
		}
	}

	/// <summary>
	/// <param name="state">The new dragging state</param>
	/// Switch to a new dragging state.
	/// </summary>
	public void SwitchToDraggingState(DraggingStateGeneral state)
	{
		// The old state always exits before the new one enters. The first call, from Awake, has no
		// old state.
		if (this.draggingState != null)
		{
			this.draggingState.ExitState(this);
		}
		this.draggingState = state;
		this.draggingState.EnterState(this);
	}
	
	/// <param name="position">
	/// The position on screen where the drag started.
	/// </param>
	/// Subclass should override this method and return false if it wants to prevent the default drag behaviour to happen.
	/// </summary>
	public virtual bool BeforeDragStarted(Vector2 position)
	{
		return true;
	}
	
	/// <param name="position">
	/// The position on screen where the drag started.
	/// </param>

	/// <summary>
	/// Subclass should override this method to handle additional behaviours.
	/// </summary>
	public virtual bool AfterDragStarted(Vector2 position)
	{
		return true;
	}
	
	/// <param name="position">
	/// The position on screen.
	/// </param>
	/// <param name="deltaTime">
	/// DeltaTime.
	/// </param>
	/// Subclass should override this method and return false if it wants to prevent the default behaviour to happen.
	/// </summary>
	public virtual bool BeforeDragMoved(Vector2 position, float deltaTime)
	{
		return true;
	}
	
	/// <param name="position">
	/// The position on screen.
	/// </param>
	/// <param name="deltaTime">
	/// DeltaTime.
	/// </param>
	/// Subclass should override this method to handle additional behaviours.
	/// </summary>
	public virtual bool AfterDragMoved(Vector2 position, float deltaTime)
	{
		return true;
	}
	
	/// <param name="position">
	/// The current position at the end of the drag.
	/// </param>
	/// <param name="startPosition">
	/// The start position of the drag.
	/// </param>
	/// <param name="deltaTime">
	/// Delta time.
	/// </param>
	/// Subclass should override this method and return false if it wants to prevent the default behaviour to happen.
	/// </summary>
	public virtual bool BeforeDragEnded(Vector2 position, Vector2 startPosition, float deltaTime)
	{
		return true;
	}
	
	/// <param name="position">
	/// The current position at the end of the drag.
	/// </param>
	/// <param name="startPosition">
	/// The start position of the drag.
	/// </param>
	/// <param name="deltaTime">
	/// Delta time.
	/// </param>
	/// Subclass should override this method and return false if it wants to prevent the default behaviour to happen.
	/// </summary>
	public virtual bool AfterDragEnded(Vector2 position, Vector2 startPosition, float deltaTime)
	{
		return true;
	}
	
	/// <summary>
	/// Called before tap occurs.
	/// </summary>
	public virtual bool BeforeTap(Vector2 position, Vector2 startPosition)
	{
		return true;
	}

	/// <summary>
	/// Called after tap occurs.
	/// </summary>
	public virtual bool AfterTap(Vector2 position, Vector2 startPosition)
	{
		return true;
	}
	
	/// <param name="position">
	/// Position be what it may.
	/// </param>
	/// <summary>
	/// This method does the pre-drag preparation for the item.
	/// </summary>
	public void PrepareForDragging(Vector2 position)
	{
		this.animationController.CancelBounceMoveAndFalldownAnims();
		this.positionBeforeDrag = transform.position;
		this.previousPosition = this.ScreenToGamePoint(position);
		this.AddToWater(false, 0f, 0f);
	}
	
	/// <summary>
	/// This method should be called if we are about to drag the item but it is currently on an item
	/// </summary>
	public void DragFromSurface()
	{
		this.animationController.CancelAllAnimations(this);
		
		// Splash
		if (this.isInTheWater)
		{
			this.RunExitSplash();
		}
		
		this.RemoveItemFromSurface();
		
		// Without a LooseItems object the item keeps its current parent here. CancelDrag, on the
		// other hand, would set the parent to null, the scene root.
		if (defaultParentTransform)
		{
			this.transform.parent = this.defaultParentTransform;
		}
	}

	/// <param name="position">
	/// Position.
	/// </param>
	/// <summary>
	/// Prepares for dragging in water.
	/// </summary>
	public void PrepareForDraggingInWater(Vector2 position)
	{
		this.StopCoroutine("StartFloatingAnimationAfterDelay");
		
		Vector2 newPosition = transform.position;
		// Vector3.zero means no float rest position is stored. An item truly resting at the origin
		// is treated the same way.
		if (this.animationController.GetPositionBeforeFloating() != Vector3.zero)
		{
			newPosition = this.animationController.GetPositionBeforeFloating();
		}
		
		this.animationController.CancelBounceMoveAndFalldownAnims();
		
		transform.position = newPosition;
		
		this.positionBeforeDrag = transform.position;
		this.previousPosition = this.ScreenToGamePoint(position);
		
		// Handle waterline
		if (this.waterLine != null)
		{
			// The water line follows the item while it is dragged. AddToWater detaches it, and
			// FinishedFallDownToSurface attaches it again.
			this.waterLine.transform.parent = transform;
		}
		this.UpdateWaterLineScaleAndPosition();
		
		// Any previous drag sound is faded out before a new looping one starts, so they never
		// stack.
		this.StopDraggingInWaterSound();
		
		this.waterDrag = AudioParams.Create("CharacterDraggedThroughWater", transform, 0.1f, true, 0f, 1f, 60f, 3f, 0f, 0f, 113f, "");
		AudioManager.Play(this.waterDrag);
	}
	
	/// <summary>
	/// Sets up visual states for dragging.
	/// </summary>
	public void SetupVisualStateForDragging()
	{
		timeSinceLastSpeedMeasurement = 0f;
		previousPositionForSpeedMeasurement = this.transform.position.x;
		draggingSpeed = 0f;
		
		this.RotateToAngle(this.originalRotation);
		if (gameObject.GetComponent<StateChange>())
		{
			gameObject.GetComponent<StateChange>().showDraggedState();
		}
		if (this is DraggableCharacter)
		{
			GetComponent<Character>().StandUp();
		}
	}
	
	/// <summary>
	/// Sorts the items on surface.
	/// </summary>
	public void SortItemsOnSurface()
	{
		if (gameObject.GetComponent<Surface>() != null)
		{
			gameObject.GetComponent<Surface>().SortItems();
		}
	}
	
	/// <summary>
	/// Brings to front of screen.
	/// </summary>
	public void BringToFrontOfScreen()
	{
		// For example, a 768-pixel-tall screen gives 15360.
		this.SetOrderInLayer(Screen.height * 20);
	}
	
	/// <param name="position">
	/// Position.
	/// </param>
	/// <summary>
	/// Setups the animations for dragging.
	/// </summary>
	public void SetupAnimationsForDragging(Vector2 position)
	{
		if (dragOffset != 0f)
		{
			this.shouldAnimateToOffset = true;
			// Animates the item to a point dragOffset pixels above the finger, so it is not hidden
			// under it.
			this.animationController.SetupAnimationToPoint(this, this.ScreenToGamePoint(new Vector2(position.x, position.y + dragOffset)));
		}
		
		this.animationController.RunAnimateDragStart(this);
	}

	/// <param name="position">
	/// Position - The position on screen.
	/// </param>
	/// <param name="deltaTime">
	/// DeltaTime.
	/// </param>
	/// <summary>
	/// Moves the item to the new position on screen.
	/// </summary>
	public void MoveToNewPosition(Vector2 position, float deltaTime)
	{
		this.animationController.CancelFallDownAnim();
		
		Vector3 gamePos = this.ScreenToGamePoint(position);
		
		// The delta could either be the current position - last position or it may be animating to a new offset position
		Vector3 delta = gamePos - this.previousPosition;
		
		Vector3 newPosition = new Vector3(transform.position.x + delta.x, transform.position.y + delta.y, transform.position.z);
		
		// Speed is the x distance covered over a window of just over 0.2 s. It is not divided by
		// time. RotateWhileDraggedInWater reads it, for example to set the drag sound volume.
		timeSinceLastSpeedMeasurement += deltaTime;
		
		// if the item has been moved in the opposite direction compared to the previous item
		// throw away all speed measurements
		if ((gamePos.x - previousPosition.x > 0f && draggingSpeed < 0f) || (gamePos.x - previousPosition.x < 0f && draggingSpeed > 0f))
		{
			timeSinceLastSpeedMeasurement = 0f;
			previousPositionForSpeedMeasurement = gamePos.x;
			draggingSpeed = 0f;
		}
		
		if (timeSinceLastSpeedMeasurement > 0.2f)
		{
			// Do a new measurement
			draggingSpeed = gamePos.x - previousPositionForSpeedMeasurement;
			timeSinceLastSpeedMeasurement = 0f;
			previousPositionForSpeedMeasurement = gamePos.x;
		}

		// Adjust item's rotation while in the water instead of changing it's position
		if (this.isInTheWater)
		{
			this.RotateWhileDraggedInWater(delta);
		}
		
		if (newPosition == transform.position)
		{
			return ;
		}
		
		// Stop animation to offset, and snap to the existing position
		if (this.shouldAnimateToOffset)
		{
			this.animationController.PauseAnimationToPoint();
			this.previousPosition = gamePos;
			this.transform.position = this.animationController.WillAnimateTo();
			this.shouldAnimateToOffset = false;
			return ;
		}

		// Set only once the item has actually moved. A press released without movement keeps this
		// false, which ToggleAfterTap and the bounce choice in DropDownToNearestSurfaceAfterTap
		// rely on.
		this.isBeingDragged = true;
		
		// Check boundaries
		
		// Limit to the height of the lake
		float bottomY = (newPosition.y + this.Center().y) - this.ItemSize().y * 0.5f;
		
		float lowestPointInLake = this.MinYPosition();
		
		// The bottom of the item's box is kept at or above MinYPosition. The item is lifted by
		// exactly the overshoot.
		if (bottomY < lowestPointInLake)
		{
			newPosition = new Vector3(newPosition.x, lowestPointInLake - this.Center().y + this.ItemSize().y * 0.5f, newPosition.z);
		}
		
		this.previousPosition = gamePos;
		this.transform.position = newPosition;
	}
	
	/// <summary>
	/// runs item's state change after a drag
	/// </summary>
	public void UpdateItemStateAfterDrag()
	{
		StateChange state = gameObject.GetComponent<StateChange>();
		if (state)
		{
			state.showRestedState();
		}
	}

	/// <summary>
	/// Cleans up after the drag.
	/// </summary>
	public void CleanupAfterDrag()
	{
		this.StopHovering();
		
		this.isBeingDragged = false;
		Camera.main.GetComponent<DraggableCamera>().stopItemDragging(this);
		
		if (this.GetComponent<Emitter>())
		{
			this.GetComponent<Emitter>().removeParticles();
		}
	}

	
	/// <summary>
	/// Resets the animations.
	/// </summary>
	public void ResetAnimationsAfterDrag()
	{
		this.animationController.CancelAnimateDragStart();
		
		this.animationController.CancelAnimationToPoint();
		
		// don't change scale if we're animating to trash
		if (!this.animationController.IsAnimatingScaleDown())
		{
			this.animationController.RestoreScale(this);
		}
	}
	
	/// <param name="position">
	/// The position on screen where the drag ended.
	/// </param>
	/// <param name="startPosition">
	/// The position on screen where the drag started.
	/// </param>
	/// Drops down the nearest surface after tap.
	/// </summary>
	public void DropDownToNearestSurfaceAfterTap(Vector2 position, Vector2 startPosition)
	{
		this.DropDownToNearestSurface(this.isBeingDragged, null);
	}
	
	/// <summary>
	/// handles toggling the animatedsprite or light soruce
	/// </summary>
	public void ToggleAfterTap()
	{
		// toggle the animatedSprite state if we toggled with a short tap - but not a long drag
		if (animatedSprite != null && !this.isBeingDragged)
		{
			animatedSprite.ToggleState();
		}
		
		if (lightSource != null && !this.isBeingDragged)
		{
			lightSource.toggleLight();
		}
	}
	
	/// <summary>
	/// Plays the tap sound.
	/// </summary>
	public virtual void PlayTapSound()
	{
		AudioHelper.playEventSound(transform, AudioParams.SoundEvents.tap, GeneralItem.AudioType.hard, false, 0f);
	}
	
	/// <param name="position">
	/// The position on screen where the drag started.
	/// </param>
	/// <param name="fingerId">
	/// Id of the finger performing the drag
	/// </param>
	/// Handle when a drag has started. A DraggableItem should not have more the one drag active at any time.
	/// </summary>
	public override void DragStarted(Vector2 position, int fingerId)
	{
		// -1 means no finger owns this item. A second finger touching while a drag is active is
		// ignored, so one drag at a time drives the item.
		if (this.currentFingerId != -1)
		{
			Debug.Log("Error! currentFingerId " + this.currentFingerId + " != -1 when drag started for " + gameObject.name);
			return ;
		}
		
		// The finger is claimed before BeforeDragStarted runs. Even a vetoed start therefore keeps
		// the id until the matching DragEnded or Tap releases it.
		this.currentFingerId = fingerId;
		
		if (!this.BeforeDragStarted(position))
		{
			return ;
		}
		
		this.draggingState.DragStartedForItem(this, position);
		
		this.AfterDragStarted(position);
	}
	
	/// <param name="position">
	/// The position on screen where the dragging occured.
	/// </param>
	/// <param name="deltaTime">
	/// DeltaTime.
	/// </param>
	/// <param name="fingerId">
	/// Id of the finger performing the drag
	/// </param>
	/// Handle that the drag has moved.
	/// </summary>
	public override void DragMoved(Vector2 position, float deltaTime, int fingerId)
	{
		// Moves from any finger other than the owning one are ignored silently. Mismatched end and
		// tap events are logged instead.
		if (fingerId != this.currentFingerId)
		{
			return ;
		}
		
		if (!this.BeforeDragMoved(position, deltaTime))
		{
			return ;
		}
		
		this.draggingState.DragMovedForItem(this, position, deltaTime);
		
		this.AfterDragMoved(position, deltaTime);
	}
	
	
	/// <param name="position">
	/// The position on screen where the drag ended.
	/// </param>
	/// <param name="startPosition">
	/// The position on screen where the drag started.
	/// </param>
	/// <param name="fingerId">
	/// Id of the finger performing the drag
	/// </param>
	/// Handle that the drag has ended.
	/// </summary>
	public override void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
	{
		if (fingerId != this.currentFingerId)
		{
			Debug.Log("Error! fingerId " + fingerId + " != currentFingerId " + this.currentFingerId + " when drag ended for " + gameObject.name);
			return ;
		}
		
		if (!this.BeforeDragEnded(position, startPosition, deltaTime))
		{
			// The finger is released even when a subclass vetoes the end, otherwise the item could
			// never be dragged again.
			this.currentFingerId = -1;
			return ;
		}
		
		this.draggingState.DragEndedForItem(this, position, startPosition, deltaTime);
		
		this.AfterDragEnded(position, startPosition, deltaTime);

		this.currentFingerId = -1;
	}
	
	/// <param name="position">
	/// Position on screen.
	/// </param>
	/// <param name="startPosition">
	/// Start position
	/// </param>
	/// <param name="fingerId">
	/// the fingerId which triggered the click
	/// </param>
	/// Handle that the item has been tapped.
	/// </summary>
	public override void Tap(Vector2 position, Vector2 startPosition, int fingerId)
	{
		if (fingerId != this.currentFingerId)
		{
			Debug.Log("Error! fingerId " + fingerId + " != currentFingerId " + this.currentFingerId + " when tapping " + gameObject.name);
			return ;
		}
		
		// Released before BeforeTap so that a vetoed tap still frees the item.
		this.currentFingerId = -1;
		
		if (!this.BeforeTap(position, startPosition))
		{
			return ;
		}
		
		this.draggingState.TapItem(this, position, startPosition);
		
		this.AfterTap(position, startPosition);
	}
	
	/// <summary>
	/// uppdating hovering above hands
	/// </summary>
	public void UpdateHoveringAboveHand()
	{
		// Precedence is Baby OR (not character AND not in water). Babies always hover, other
		// characters never do, and other items only when out of the water.
		if (this is DraggableBaby || !(this is DraggableCharacter) && !this.isInTheWater)
		{
			this.HoverAboveHand();
		} 
	}
	
	//<summary>
	//if in Drink container, drink from it while dragging
	//</summary>
	public void UpdateDrinkContainerWhileDragging()
	{
		if (GetComponent<DrinkContainerSurface>() != null)
		{
			GetComponent<DrinkContainerSurface>().DrinkOrRefill();
		}
	}

	/// <summary>
	/// check if this item should scroll to the side while dragging
	/// </summary>
	public void UpdateItemScrolling()
	{
		Camera.main.GetComponent<DraggableCamera>().checkItemScrolling(this);
	}
	
	/// <summary>
	/// updates lighting while dragging
	/// </summary>
	public void UpdateLightingWhileDragging()
	{
		bool lightsUpdated = false;
		
		if (!(this is DraggableCharacter))
		{
			if (!isLitAsBackground)
			{
				if (lightSource != null)
				{
					// An item whose light is on only marks the lights as needing an update. An
					// unlit one is tinted directly.
					if (lightSource.currentBrightness == 0f)
					{
						if (LightManager.Instance != null)
						{
							LightManager.Instance.setTintForSprite(sprite, isLitAsBackground);
						}
					}
					else
					{
						lightsUpdated = true;
					}
				}
				else if (LightManager.Instance != null && LightManager.Instance is LightManager)
				{
					OnLightingChanged(new LightingEvent());
				}
			}
		}
		else
		{
			OnLightingChanged(new LightingEvent());
			
			Character character = gameObject.GetComponent<Character>();
			if (character.isHoldingLightSource())
			{
				lightsUpdated = true;
			}
		}
		
		if (lightsUpdated && LightManager.Instance != null)
		{
			LightManager.Instance.lightsUpdated = true;
		}
	}

	/// <summary>
	/// check for BarCodeReader under the dragged item
	/// </summary>
	public void UpdateBarCodeReaderWhileDragging()
	{
		if (!(this is DraggableCharacter))
		{
			SurfaceManager.Instance.BarCodeReaderAtPosition(transform.position, this);
		}
		else
		{
			Character character = gameObject.GetComponent<Character>();
			if (character.ItemInLeftHand)
			{
				SurfaceManager.Instance.BarCodeReaderAtPosition(character.ItemInLeftHand.transform.position, character.ItemInLeftHand.GetComponent<GeneralItem>());
			}
			if (character.ItemInRightHand)
			{
				SurfaceManager.Instance.BarCodeReaderAtPosition(character.ItemInRightHand.transform.position, character.ItemInRightHand.GetComponent<GeneralItem>());
			}
		}
	}
	
	/// <summary>
	/// Updates the water level and turns the item towards its target rotation.
	/// </summary>
	public virtual void Update()
	{
		this.UpdateWaterLevel(false);
		
		if (this.rotationFrozen)
		{
			return ;
		}
		
		// Handle rotation
		Quaternion rotation = this.itemTransform.rotation;
		if (rotation.eulerAngles.z != rotateTo.eulerAngles.z)
		{
			// eulerAngles.z is always in [0, 360), so a raw difference can point the long way
			// round. The branches below turn it into the shorter arc and a direction. For example,
			// current 10 and target 345 give diff 335, which becomes 25 with dir -1. Current 345
			// and target 15 give diff -330, which becomes 30 with dir +1.
			float diff = rotateTo.eulerAngles.z - rotation.eulerAngles.z;
			
			// Within 2 degrees the item snaps straight to the target, so it never creeps toward it
			// forever.
			if (Mathf.Abs(diff) < 2f)
			{
				this.itemTransform.rotation = rotateTo;
			}
			else
			{
				float dir = 1f;
				
				if (diff > 180f)
				{
					diff = 360f - diff;
					dir = -1f;
				}
				else if (diff < 0f && Mathf.Abs(diff) < 180f)
				{
					dir = -1f;
				}
				else if (diff < 0f && Mathf.Abs(diff) >= 180f)
				{
					dir = 1f;
					diff = 360f + diff;
				}
				
				// The step is proportional to the remaining angle, so the turn eases out. At 60
				// fps each frame covers about a sixth of the remaining arc (|diff| * 10 / 60).
				Vector3 changeVector = new Vector3(0f, 0f, dir) * Time.deltaTime * Mathf.Abs(diff) * 10f;
				
				// If the target has not changed since last frame but the direction has flipped,
				// the previous step overshot the target. Snapping here stops the item from
				// swinging back and forth around it.
				if (Mathf.Abs(this.lastRotateTo.eulerAngles.z - rotateTo.eulerAngles.z) < 0.1f && dir != this.lastDir)
				{
					this.itemTransform.rotation = rotateTo;
				}
				else
				{
					this.itemTransform.eulerAngles += changeVector;
				}
				
				this.lastRotateTo = rotateTo;
				this.lastDir = dir;
			}
		}
		
		// Make sure waterLine has no rotation
		if (waterLine != null)
		{
			waterLine.transform.rotation = Quaternion.identity;
		}
	}
	

	/// <param name="withBounce">
	/// If set to <c>true</c> with bounce.
	/// </param>
	/// <param name="addToSurface">
	/// Use a special surface instead of using SurfaceManager to pick a surface
	/// </param>
	/// <summary>
	/// Drops down to nearest surface.
	/// </summary>
	public void DropDownToNearestSurface(bool withBounce, Surface addToSurface)
	{
		this.animationController.CancelFallDownAnim();
		
		this.animationController.CancelBounceAnim();
		
		Surface surface = null;
		if (addToSurface != null)
		{
			surface = addToSurface;
		}
		else
		{
			surface = SurfaceManager.Instance.SurfaceBelowItem(this);
		}
		
		
		// Special cases
		if (surface is CharacterHeadSurface && this is DraggableHat)
		{ 
			// Special case: If a hat is dropped down onto a character's head, put the hat on the head
			this.animationController.PutHatOnHead(this, (CharacterHeadSurface)surface);
		}
		else if (surface is HatSurface)
		{
			this.animationController.PutHatOnAnotherHat(this, (HatSurface)surface);
		}
		else if (surface is CharacterHeadSurface && this.isEdible)
		{ 
			// Special case: If an edible item is dropped down onto a character's head, the character Eats the object
			this.animationController.EatItem(this, (CharacterHeadSurface)surface);
		}
		else if (surface is TVSurface && this is DraggableMovieDisc)
		{
			StartMovie((TVSurface)surface);
		}
		else if (surface is CharacterHandSurface)
		{
			this.animationController.PutItemInHand(this, (CharacterHandSurface)surface);
		}
		else if (surface is StackableSurface)
		{
			this.animationController.PutOnStackableSurface(this, (StackableSurface)surface);
		}
		else
		{
			this.DropDownToSurface(surface, withBounce);
		}
	}

	/// <param name="targetSurface">
	/// A <see cref="Surface"/>
	/// </param>
	/// <param name="withBounce">
	/// A <see cref="System.Boolean"/>
	/// </param>
	/// <summary>
	/// Drops to surface
	/// </summary>
	private void DropDownToSurface(Surface targetSurface, bool withBounce)
	{
		float targetYPos = this.maxPosY;
		float targetXPos = transform.position.x;
		Bounds itemBounds = this.BoundsOnSurface(targetSurface);
			
		if (targetSurface != null)
		{
			if (targetSurface is TrashCanSurface)
			{
				this.isBeingTrashed = true;
			}
			if (targetSurface is LakeSurface)
			{
				withBounce = true;
				float itemTopY = transform.position.y + this.Center().y;
				float itemBottomY = this.GetBottomPos();
				
				// On the lake the x position is searched for at the y already chosen, so this y
				// must be computed first.
				targetYPos = ((LakeSurface)targetSurface).ClosestYPositionWithinSurface(transform.position.x, itemTopY, itemBottomY, this.ItemSize().x);
				
				// XPos depends on YPos
				float itemWidth = gameObject.GetComponent<BoxCollider2D>().size.x;
				targetXPos = ((LakeSurface)targetSurface).ClosestXPositionWithinSurface(transform.position.x, targetYPos, itemWidth, this.ItemSize().y);
				
				// Special handling for character and balloon. Float above the lake.
				if (this is DraggableCharacter)
				{
					targetYPos = targetYPos - this.Center().y;
					targetYPos = targetYPos + this.ItemSize().y * 0.1f;
				}else if(this is DraggableBalloon)
				{
					targetYPos = targetYPos - this.Center().y;
					targetYPos = targetYPos + this.ItemSize().y * 0.2f;
				}
		
				transform.parent = targetSurface.gameObject.transform;
			}
			else if (targetSurface is FloorSurface)
			{
				targetYPos = transform.position.y;
				float floorTopY = targetSurface.TopEdge();
				
				// On the floor the item keeps its y, clamped so its bounds stay between the
				// floor's bottom and top edges.
				if (targetYPos > floorTopY - this.Center().y + itemBounds.extents.y)
				{
					targetYPos = floorTopY - this.Center().y + itemBounds.extents.y;
				}
				else if (targetYPos < targetSurface.BottomEdge() - this.Center().y + itemBounds.extents.y)
				{
					targetYPos = targetSurface.BottomEdge() - this.Center().y + itemBounds.extents.y;
				}
			
				transform.parent = targetSurface.gameObject.transform;
			}
			else if (targetSurface is ChairSurface)
			{
				transform.parent = targetSurface.gameObject.transform;
				
				targetYPos = targetSurface.BottomEdge() - this.Center().y + this.ItemSize().y * 0.5f + ((ChairSurface)targetSurface).CharacterOffsetY;
				
				if (this is DraggableCharacter)
				{
					// adjust for sitting offset
					targetYPos -= ((DraggableCharacter)this).BodyPositionBottomY();
				}
				
				// Sofas let the character keep its x. Other chairs centre it on the seat plus the
				// chair's x offset.
				if (!(targetSurface is SofaSurface))
				{
					targetXPos = targetSurface.transform.position.x + this.Center().x + ((ChairSurface)targetSurface).CharacterOffsetX;
				}
				
				if (GetComponent<Character>() != null)
				{
					GetComponent<Character>().SitDown();
				}
			}
			else if (targetSurface is ContainerSurface)
			{
				// Container placement: the item first rests 0.1 above the container bottom. If its
				// top would then be lower than 0.7 above the container's top edge, it is raised.
				// Items at least 0.7 tall get their top at exactly TopEdge + 0.7. Shorter items
				// sit with their bottom 0.1 below the top edge. For example, bottom 0, top 1 and
				// extents 0.2 give 0.3 first, then 1.1.
				targetYPos = targetSurface.BottomEdge() + itemBounds.extents.y + 0.1f;
				if (targetYPos + itemBounds.extents.y < targetSurface.TopEdge() + 0.7f)
				{
					if (itemBounds.extents.y * 2f >= 0.7f)
					{
						targetYPos = targetSurface.TopEdge() + 0.7f - itemBounds.extents.y;
					}
					else
					{
						targetYPos = targetSurface.TopEdge() + itemBounds.extents.y - 0.1f;
					}
				}
				
				// Trash cans and vases override the above. The item is centred on the container
				// and rests 0.05 above its bottom.
				if (targetSurface is TrashCanSurface || targetSurface is VaseContainerSurface)
				{
					targetYPos = targetSurface.BottomEdge() + itemBounds.extents.y + 0.05f - this.Center().y;
					targetXPos = targetSurface.transform.position.x;
				}
			}
			else if (targetSurface is TabletopSurface)
			{
				transform.parent = targetSurface.gameObject.transform;
				
				targetYPos = transform.position.y;
				
				if (targetYPos - itemBounds.extents.y + this.Center().y > targetSurface.TopEdge())
				{
					targetYPos = targetSurface.TopEdge() + itemBounds.extents.y - this.Center().y;
				}
				else if (targetYPos - itemBounds.extents.y + this.Center().y < targetSurface.BottomEdge())
				{
					targetYPos = targetSurface.BottomEdge() + itemBounds.extents.y - this.Center().y;
				}
				
				// A character dropped on a bed lies down and lands without a bounce.
				if (targetSurface is BedSurface)
				{
					if (GetComponent<Character>() != null)
					{
						GetComponent<Character>().LieDown(false);
						withBounce = false;
					}
				}
			}
			else
			{
				transform.parent = targetSurface.gameObject.transform;
				
				targetYPos = targetSurface.BottomEdge() - this.Center().y + itemBounds.extents.y;
				
				if (!(this is DraggableCharacter))
				{
					targetYPos += targetSurface.itemOffsetY;
				}

			}
			
			
			// Moves the item to the left or right using rotated bounds
			if (targetSurface is SofaSurface || !(targetSurface is ChairSurface))
			{
				if (!(targetSurface is TrashCanSurface) && !(targetSurface is VaseContainerSurface))
				{
					if (!(targetSurface is LakeSurface) && !(targetSurface is DivingBoardSurface))
					{
						float itemBottomY = targetYPos - itemBounds.extents.y + this.Center().y;

						if (transform.position.x - itemBounds.extents.x < targetSurface.LeftmostPointAtYPos(itemBottomY))
						{
							targetXPos = targetSurface.LeftmostPointAtYPos(itemBottomY) + itemBounds.extents.x;
						}
						else if (transform.position.x + itemBounds.extents.x > targetSurface.RightmostPointAtYPos(itemBottomY))
						{
							targetXPos = targetSurface.RightmostPointAtYPos(itemBottomY) - itemBounds.extents.x;
						}
					}
				}
			}
		}
		else
		{
			// With no surface found, the item is left where it is and no surface bookkeeping or
			// animation happens.
			Debug.Log("Couldn't find surface");
			targetYPos = transform.position.y;
			return;
		}
		
		
		// Don't place object where a character is
		if (!(this is DraggableCharacter) && !(targetSurface is ContainerSurface) && !(targetSurface is LakeSurface)
			&& !(targetSurface is ChairSurface) && !(targetSurface is StackableSurface))
		{
			// A non-character item dropped where a different character stands is placed relative
			// to that character's bottom and then kept within the surface's edges. The 0.05 lets
			// it overlap slightly.
			BaseCharacter character = SurfaceManager.Instance.LowestCharacterAtPosition(new Vector3(transform.position.x, targetYPos, transform.position.z));
			if (character != null && character != gameObject.GetComponent<BaseCharacter>())
			{
				float itemOffset = itemBounds.extents.y - this.Center().y - 0.05f;
				
				targetYPos = character.gameObject.GetComponent<DraggableItem>().GetBottomPos() + itemOffset;
				
				if (targetYPos - itemOffset < targetSurface.BottomEdge())
				{
					targetYPos = targetSurface.BottomEdge() + itemOffset;
				}
				
				if (targetYPos - itemOffset > targetSurface.TopEdge())
				{
					targetYPos = targetSurface.TopEdge() + itemOffset;
				}
			}
			// Don't place object on other containers
			ContainerSurface container = SurfaceManager.Instance.LowestContainerAtPosition(new Vector3(transform.position.x, targetYPos - itemBounds.extents.y + this.Center().y, transform.position.z));
			
			if (!(targetSurface is ContainerSurface) && container != null && GetComponent<Surface>() != container)
			{
				float itemOffset = itemBounds.extents.y - this.Center().y - 0.05f;
				targetYPos = container.BottomEdge() + itemOffset;
				if (targetYPos - itemOffset < targetSurface.BottomEdge())
				{
					targetYPos = targetSurface.BottomEdge() + itemOffset;
				}
			}
		}

		// Check bounds
		float bottomBoundPosition = targetYPos - itemBounds.extents.y + this.Center().y;
		// Same lower limit as dragging, so a drop can never end below MinYPosition.
		if (bottomBoundPosition <= this.MinYPosition())
		{
			targetYPos = this.MinYPosition() + itemBounds.extents.y - this.Center().y;
		}
		
		if (targetSurface is ContainerSurface)
		{
			this.animationController.RunAddToContainerAnimation(this, targetYPos, targetXPos, (ContainerSurface)targetSurface);
		}
		else if (targetSurface is BedSurface)
		{
			targetSurface.AddToSurface(this, targetYPos);
			this.animationController.RunLieDownAnimation(this, (BedSurface)targetSurface);
		}
		else if (targetSurface is SidewalkSurface)
		{
			// Sidewalk drops only register the item. No fall animation is started.
			targetSurface.AddToSurface(this, targetYPos);
		}
		else if (targetSurface is HookSurface)
		{
			// Hooks place the item's centre half its height below the hook point, so it hangs from
			// its top.
			Vector3 moveTo = ((HookSurface)targetSurface).hookPosition;
			moveTo = new Vector3(moveTo.x, moveTo.y - itemBounds.extents.y, moveTo.z);
			
			targetSurface.AddToSurface(this, moveTo.y);
			this.animationController.RunMoveToPositionAnimation(this, moveTo);
		}
		else
		{
			targetSurface.AddToSurface(this, targetYPos);
			this.animationController.RunFallDownAnimation(this, targetYPos, targetXPos, withBounce, targetSurface);
		}
	}
	
	/// <summary>
	/// Removes the item from surface.
	/// </summary>
	public virtual void RemoveItemFromSurface()
	{
		// Only a parent carrying a Surface counts. Otherwise previousSurface keeps its old value.
		if (transform.parent == null || transform.parent.GetComponent<Surface>() == null)
		{
			return ;
		}
			
		// Recorded so that CancelDrag can return the item to this surface.
		this.previousSurface = transform.parent.GetComponent<Surface>();
		
		// save off bounds on sidewalk
		if (Utilities.Instance.GetSidewalkSurface() != null && transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform))
		{
			Utilities.Instance.RemovedFromSidewalk(this);
		} 
		
		if (GetComponent<Instrument>())
		{
			GetComponent<Instrument>().stopSound();
		}
		
		DraggableHat hat = this as DraggableHat;
		if (hat && gameObject.GetComponent<HatSurface>() != null && gameObject.GetComponent<HatSurface>().AttachedToCharacter() != null)
		{
			gameObject.GetComponent<HatSurface>().AttachedToCharacter().RemoveHat(gameObject);
		}
		
		if (this.previousSurface != null)
		{
			this.previousSurface.RemoveItemFromSurface(this);
		}
	}

	/// <summary>
	/// Hover the item above a character's hands if the item is dropped above the hand
	/// </summary>
	private void HoverAboveHand()
	{
		CharacterHandSurface handSurface = null;
		
		Surface surfaceBelow = SurfaceManager.Instance.SurfaceBelowItem(this, true);
		
		if (surfaceBelow != null && surfaceBelow is CharacterHandSurface)
		{
			handSurface = (CharacterHandSurface)surfaceBelow;
		}
		
		// A hand that already holds something, or that belongs to a sleeping character, is treated
		// as no target.
		if (handSurface != null && handSurface.leftHand && handSurface.character.ItemInLeftHand != null)
		{
			handSurface = null;
		}
		else if (handSurface != null && !handSurface.leftHand && handSurface.character.ItemInRightHand != null)
		{
			handSurface = null;
		}
		else if (handSurface != null && handSurface.character.isSleeping)
		{
			handSurface = null;
		}
		if (handSurface != null)
		{
			// Moving straight from one character to another releases the first character's hands
			// before claiming the new one.
			if (hoveringAboveCharacter != null && hoveringAboveCharacter != handSurface.character)
			{
				StopHovering();
			}
			
			// The flags stop the character from being notified again on every frame the item stays
			// above the same hand. Switching hands clears the other hand.
			if (handSurface.leftHand && !hoveringAboveLeftHand)
			{
				handSurface.character.ItemIsHoveringAboveLeftHand(gameObject);
				
				hoveringAboveCharacter = handSurface.character;
				hoveringAboveLeftHand = true;
				
				if (hoveringAboveRightHand)
				{
					hoveringAboveCharacter.ItemStoppedHoveringAboveRightHand();
					hoveringAboveRightHand = false;
				}
			}
			else if (!handSurface.leftHand && !hoveringAboveRightHand)
			{
				handSurface.character.ItemIsHoveringAboveRightHand(gameObject);
				
				hoveringAboveCharacter = handSurface.character;
				hoveringAboveRightHand = true;
				
				if (hoveringAboveLeftHand)
				{
					hoveringAboveCharacter.ItemStoppedHoveringAboveLeftHand();
					hoveringAboveLeftHand = false;
				}
			}
		}
		else
		{
			this.StopHovering();
		}
	}

	/// <summary>
	/// Stops the hovering.
	/// </summary>
	private void StopHovering()
	{
		hoveringAboveLeftHand = false;
		hoveringAboveRightHand = false;
		
		if (hoveringAboveCharacter == null)
		{
			return ;
		}
		
		// Both hands are always told to stop, whichever one was hovered.
		hoveringAboveCharacter.ItemStoppedHoveringAboveLeftHand();
		hoveringAboveCharacter.ItemStoppedHoveringAboveRightHand();
		hoveringAboveCharacter = null;
	}
	
	/// Keeps updating the lighting for a short while after the item is released
	public void UpdateLightingAfterDrag()
	{
		StartCoroutine("UpdateLightingAfterRelease");
	}
	
	public  IEnumerator UpdateLightingAfterRelease()
	{
		// Lighting is refreshed every frame for about one second after release.
		float time = 1f;
		while (time > 0f)
		{
			time -= Time.deltaTime;
			OnLightingChanged(new LightingEvent());
			yield return null;
		}
	}
	
	/// Start a movie
	private void StartMovie(TVSurface targetSurface)
	{
		targetSurface.insertDisc((DraggableMovieDisc)this);
	}
	
	/// <returns>
	/// Minimum Y position boundary for dropping an item
	/// </returns>
	public float MinYPosition()
	{
		// Limit to the height of the lake
		float lowestPointInLake = this.ScreenToGamePoint(new Vector3(0f, 5f, 0f)).y;
		if ( Utilities.Instance.SidewalkIsVisible())
		{
			lowestPointInLake = this.ScreenToGamePoint(new Vector3(0f, 10f, 0f)).y;
		}
		
		return lowestPointInLake;
	}
	
	/// <param name="zAngle">
	/// zAngle.
	/// </param>
	/// Rotates to angle.
	/// </summary>
	public void RotateToAngle(float zAngle)
	{
		// 360 is stored as 0 so it matches the 0..360 range that eulerAngles returns.
		if (zAngle == 360f)
		{
			zAngle = 0f;
		}
		
		rotateTo = Quaternion.identity;
		rotateTo.eulerAngles = new Vector3(0f, 0f, zAngle);
	}
	
	/// <param name="freeze">
	/// Whether rotation is frozen or not
	/// </param>
	/// Freezes the rotation.
	/// </summary>
	public void FreezeRotation(bool freeze)
	{
		// Applies to this item and every DraggableItem nested below it.
		DraggableItem[] allItems = GetComponentsInChildren<DraggableItem>();
		foreach (DraggableItem item in allItems)
		{
			item.rotationFrozen = freeze;
		}
	}

	/// <summary>
	/// Gets the light source of the item
	/// </summary>
	public LightSource GetLightSource()
	{
		return lightSource;
	}
	
	/// <param name="s">
	/// Specify previous surface
	/// </param>
	/// Sets the previous surface.
	/// </summary>
	public void SetPreviousSurface(Surface s)
	{
		previousSurface = s;
	}
	
	/// <returns>
	/// If items of this type can be dragged
	/// </returns>
	public override bool CanBeDragged()
	{
		return true;
	}
	
	/// <param name="surface">
	/// Item bounds on a specific surface
	/// </param>
	/// Bounds on surface.
	/// </summary>
	public override Bounds BoundsOnSurface(Surface surface)
	{
		float rotationOnSurface = 0f;
		// Containers and bread baskets use rotationInContainer, and floors, shelves, tabletops and
		// stackables use rotationOnShelf. Every other surface uses 0.
		if (surface is ContainerSurface || surface is BreadBasketSurface)
		{
			rotationOnSurface = this.rotationInContainer;
		}
		else if (surface is FloorSurface || surface is ShelfSurface || surface is TabletopSurface || surface is StackableSurface)
		{
			rotationOnSurface = this.rotationOnShelf;
		}
		
		return this.BoundsForRotation(rotationOnSurface);
	}
	
	/// <summary>
	/// Cancels all animations.
	/// </summary>
	public void CancelAllAnimations()
	{
		Vector3 newPosition = this.transform.position;
		// The float rest position is read before the animations are cancelled and written back
		// afterwards, so the item ends at rest rather than part way through a bob.
		if (this.isInTheWater && !this.ItemShouldSink() && this.animationController.GetPositionBeforeFloating() != Vector3.zero)
		{
			newPosition = this.animationController.GetPositionBeforeFloating();
		}
		
		if (this.animationController != null)
		{
			this.animationController.CancelAllAnimations(this);
		}
		
		this.transform.position = newPosition;
	}
	
	/// <summary>
	/// Cancels the fall down animation.
	/// </summary>
	public void CancelFallDownAnimation()
	{
		if (this.animationController != null)
		{
			this.animationController.CancelFallDownAnim();
		}
	}
	
	/// <summary>
	/// Cancels the animate drag start.
	/// </summary>
	public void CancelAnimateDragStart()
	{
		if (this.animationController != null)
		{
			this.animationController.CancelAnimateDragStart();
		}
	}
	
	/// <summary>
	/// Cancels the drag.
	/// </summary>
	public void CancelDrag()
	{
		Debug.Log("Cancel drag for " + gameObject.name + ", setting parent to " + previousSurface);
		
		this.CancelAllAnimations();
		
		if (this.previousSurface != null)
		{
			transform.parent = previousSurface.gameObject.transform;
		}
		else
		{
			transform.parent = defaultParentTransform;
		}
		
		transform.position = positionBeforeDrag;
	}
	
	/// <summary>
	///  Looks for an edible item under this item and returns the item they combine into, if any
	/// </summary>
	public GameObject ReplaceWithCombo()
	{
		if (this is DraggableCharacter)
		{
			return null;
		}
		
		// Returns the first recipe found. Hits on surfaces hidden behind a door, and non-edible
		// hits, are skipped.
		RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, new Vector2(0f, 0f), 300f);
		GameObject combinedItem = null;
			
		foreach (RaycastHit2D hitInfo in hits)
		{
			// Check if the item is an item in the game
			DraggableItem item = hitInfo.collider.gameObject.GetComponent<DraggableItem>();
			
			if (item is DraggableItem)
			{
				// Check if the item is on top of a container behind the door
				if (hitInfo.collider.gameObject.transform.parent != null && SurfaceManager.Instance.DoorIsInFrontOfSurface(hitInfo.collider.gameObject.transform.parent.GetComponent<Surface>()))
				{
					continue;
				}


				if (item.isEdible)
				{
					// Check if there is a hit
					combinedItem = RecipeBank.getCombineToRecipe(transform.gameObject, hitInfo.collider.gameObject);
					if (combinedItem is GameObject)
					{
						return combinedItem;
					}
				}
			}
		}
		
		return combinedItem;
	}
	
	/// <summary>
	/// Test if a changed state hit can occur on this
	/// </summary>
	public bool TryToSetAlteredState()
	{
		RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, new Vector2(0f, 0f), 300f);
		
		foreach (RaycastHit2D hitInfo in hits)
		{
			// Check if the item is an item in the game
			DraggableItem item = hitInfo.collider.gameObject.GetComponent<DraggableItem>();
			
			// Only the first hit carrying a DraggableItem is tested. Later hits are ignored.
			if (item is DraggableItem)
			{
				return StateChangeRecipeBank.testSetNewState(transform.gameObject, item.gameObject, false);
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Waters the level position.
	/// </summary>
	public float WaterLevelPosition()
	{
		// While dragging, the level follows the item. A sinking item uses y = 100, which puts the
		// level far above the item so the whole sprite renders as underwater.
		float waterLevel = currentWaterLevel;
		if (this.isBeingDragged)
		{
			float posY = transform.position.y;
			if (this.ItemShouldSink())
			{
				posY = 100f;
			}	
			this.SetCurrentWaterLevelBasedOnPos(posY);
			waterLevel = currentWaterLevel;
		}
		
		// The result is relative to the camera and scaled by orthographicSize, so -1..1 spans the
		// visible height. For example, level 2 with the camera at y 0 and size 4 gives 0.5.
		waterLevel -= Camera.main.transform.position.y;
		waterLevel /= Camera.main.orthographicSize;
		return waterLevel;
	}
	
	/// <param name="force">
	/// A <see cref="System.Boolean"/>
	/// </param>
	/// <summary>
	/// Updates the water level.
	/// </summary>
	public virtual void UpdateWaterLevel(bool force)
	{
		if (this.isInTheWater)
		{
			float newWaterLevelPos = this.WaterLevelPosition();
			// The shader value is rewritten only when it changes, unless forced. AddToWater forces
			// it right after swapping in the new materials.
			if (newWaterLevelPos == previousWaterLevelPos && !force)
			{
				return;
			}
			previousWaterLevelPos = newWaterLevelPos;
			
			SpriteRenderer[] spriteRenderers = gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer spriteRenderer in spriteRenderers)
			{
				spriteRenderer.sharedMaterial.SetFloat("_WaterLevel", newWaterLevelPos);
			}
		}
	}

	/// <summary>
	/// Change this objects material so that it is in relation with the lake object below.
	/// </summary>
	public virtual void AddWaterMaterial()
	{
		// The original material is kept only while the root is not already on the lake material,
		// so calling this again does not overwrite it with the lake one.
		if (gameObject.GetComponent<SpriteRenderer>() != null && (gameObject.GetComponent<SpriteRenderer>().sharedMaterial).name != "Sprites/Sprites-In-Lake")
		{
			originalMaterial = gameObject.GetComponent<SpriteRenderer>().sharedMaterial;
		}
		
		SpriteRenderer[] spriteRenderers = gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer spriteRenderer in spriteRenderers)
		{
			// Each renderer gets its own new material, so writing _WaterLevel through
			// sharedMaterial later affects only this item. Renderers already on the lake material
			// are left alone.
			if ((spriteRenderer.sharedMaterial).name != "Sprites/Sprites-In-Lake")
			{
				Color oldColor = spriteRenderer.sharedMaterial.color;
				
				Shader shaderIn = (Shader)Resources.Load("Shaders/Sprites-In-Lake");
				Material material = new Material(shaderIn);
				
				material.SetTexture("_MainTex", spriteRenderer.sprite.texture);   
				
				material.SetTexture("_AlphaTex", spriteRenderer.sharedMaterial.GetTexture("_AlphaTex"));
				
				spriteRenderer.sharedMaterial = material;
				spriteRenderer.sharedMaterial.color = oldColor;
				
				Color bgColor = LightManager.Instance.getTintForSprite(spriteRenderer.transform.position, true);
				spriteRenderer.sharedMaterial.SetColor("_BgColor", bgColor);
			}
		}
	}
	
	protected virtual void ResetMaterial()
	{
		if (originalMaterial == null)
		{
			return;
		}
		
		SpriteRenderer[] spriteRenderers = gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer spriteRenderer in spriteRenderers)
		{
			// The water line and this child keep their own materials. Every other renderer gets
			// the root's original material, and the per-item lake materials are destroyed so they
			// do not accumulate.
			if (spriteRenderer.gameObject.name == "WaterLine") continue;
			if (spriteRenderer.gameObject.name == "Snott") continue;
			if ((spriteRenderer.sharedMaterial).name == "Sprites/Sprites-In-Lake") Destroy(spriteRenderer.sharedMaterial);
			spriteRenderer.sharedMaterial = originalMaterial;
		}
	}
	
	/// <param name="surface">
	/// Surface that the item was dropped on
	/// </param>
	/// <param name="initialSorting">
	/// Sorting is done on scene loading, this is special for items that have a animation timeline set.
	/// </param>
	/// Does additional actions after falldown
	/// </summary>
	public void FinishedFallDownToSurface(Surface surface, bool initialSorting)
	{
		if (surface is LakeSurface && waterLine != null)
		{
			this.UpdateYPositionForSortingInLake();
			this.SortItemsOnLake();
			
			// If the item was dropped onto the lake, parent it to the item so it will move.
			waterLine.transform.parent = transform;
				
			// Items placed at load start floating after a random 0.1–0.6 s, so they do not all
			// start bobbing in step.
			if (initialSorting)
			{
				this.StartCoroutine("StartFloatingAnimationAfterDelay");
			}
			else
			{
				StartFloatingAnimation();
			}
		}
	}
	
	private void SetupWaterLineWithSpriteName(string spriteName)
	{
		string animAtlasPath = "Graphics/Park/Animations_SUFFIX/Animations_3";
		GameObject effect = null;
		
		if (waterLine == null)
		{
			effect = Utilities.Instance.CreateGameObjectWithSprite(animAtlasPath, spriteName);
		}
		else
		{
			effect = waterLine.gameObject;
		}
		
		// For sinking items the sprite is cleared rather than the object removed, so a later
		// surfacing can reuse it.
		if (ItemShouldSink())
		{
			// Clear the sprite animations in case they were used for surfacing earlier
			effect.GetComponent<SpriteRenderer>().sprite = null;
		}
		else
		{
			// One above the item so the line draws over it. SetOrderInLayer keeps this offset when
			// the item is re-sorted.
			effect.GetComponent<SpriteRenderer>().sortingOrder = this.GetSortingOrder() + 1;
			AnimatedSprite anim = effect.GetComponent<AnimatedSprite>();
			if (anim == null)
			{
				anim = effect.AddComponent<AnimatedSprite>();
			}
			anim.sdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_sd");
			anim.hdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_hd");
			anim.iPadhdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_iPadhd");
			anim.loop = true;
			
			Material lakeEffectMaterial = (Material)Resources.Load("Materials/LakeEffectMaterial");
			
			SpriteTextureLoader textureLoader = effect.GetComponent<SpriteTextureLoader>();
			// Sprites are reloaded and rewound only when the name changes. Repeated calls with the
			// same name just make sure it keeps playing.
			if(textureLoader.spriteName != spriteName)
			{
				textureLoader.spriteName = spriteName;
				textureLoader.spritePath = animAtlasPath;
				textureLoader.LoadSprite();
				anim.LoadSprites();
				anim.RewindToBeginning();
				anim.ToggleState();
			}
			textureLoader.SetCustomMaterial(lakeEffectMaterial);
			if(!anim.IsPlaying())
			{
				anim.ToggleState();
			}
		}

		effect.name = "WaterLine";
		
		this.waterLine = effect;
		
		if(waterLine.GetComponent<LightReceiver>() == null) waterLine.AddComponent<LightReceiver>();
		waterLine.GetComponent<LightReceiver>().OnLightingChanged(new LightingEvent());
	}

	/// <summary>
	/// Runs the exit splash.
	/// </summary>
	public void RunExitSplash()
	{
		if (transform.parent == null)
		{
			return ;
		}
		
		// The splash only happens when the item's parent is a lake.
		LakeSurface lakeSurface = transform.parent.gameObject.GetComponent<LakeSurface>();
		if (lakeSurface == null)
		{
			return ;
		}
		
		float pointOnLake = lakeSurface.ClosestYPositionWithinSurface(transform.position.x, transform.position.y + this.Center().y, transform.position.y, this.ItemSize().x);
		pointOnLake -= 0.3f;
		
		// Set waterline position for animations
		Vector3 positionForSplashes = new Vector3(transform.position.x, pointOnLake, 0f);
		
		waterLine.transform.position = positionForSplashes;
		
		this.SetupSplashAnimations(positionForSplashes);
		
		// use a split water line graphic to handle the waterline rippling
		this.SetupWaterLineWithSpriteName("Character_WaterLineSplash_00");
		// The splash line is handed to the lake, set to play once and destroyed after 2 s. The
		// field is cleared so the item no longer owns it.
		waterLine.transform.parent = transform.parent;
		waterLine.transform.eulerAngles = Vector3.zero;
		AnimatedSprite anim = waterLine.GetComponent<AnimatedSprite>();
		if (anim != null)
		{
			anim.loop = false;
		}
		StartCoroutine(this.RemoveGameObjectAfterDelay(waterLine, 2f));
		this.waterLine = null;
	}

	/// <summary>
	/// Removes the waterline after animation has completed
	/// </summary>
	public void RemoveWaterLine()
	{
		// The object is destroyed from a coroutine, but the field is cleared at once.
		StartCoroutine(this.RemoveGameObjectAfterDelay(waterLine, 0f));
		this.waterLine = null;
	}
	
	/// <param name="go">
	/// Game Object.
	/// </param>
	/// <param name="delay">
	/// Delay.
	/// </param>
	/// Removes the game object after delay.
	/// </summary>
	private IEnumerator RemoveGameObjectAfterDelay(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		Destroy(go);
	}
	
	/// <param name="positionForSplashes">
	/// Position for splashes.
	/// </param>
	/// Setups the splash animations.
	/// </summary>
	private void SetupSplashAnimations(Vector3 positionForSplashes)
	{
		if (waterLine == null)
		{
			// use a split water line graphic to handle the water splash
			this.SetupWaterLineWithSpriteName("Character_WaterLine_00");
			UpdateWaterLineScaleAndPosition();
		}
		// create splashes on lake surface
		
		string animAtlasPath = "Graphics/Park/Animations_SUFFIX/Animations_4";
		string spriteName = "Circles1_00";
		GameObject effect = Utilities.Instance.CreateGameObjectWithSprite(animAtlasPath, spriteName);
		effect.GetComponent<SpriteRenderer>().sortingOrder = this.GetSortingOrder() + 1;
		
		Material lakeEffectMaterial = (Material)Resources.Load("Materials/LakeEffectMaterial");
		effect.GetComponent<SpriteTextureLoader>().SetCustomMaterial(lakeEffectMaterial);
		AnimatedSprite anim = effect.AddComponent<AnimatedSprite>();
		anim.sdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_sd");
		anim.hdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_hd");
		anim.iPadhdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_iPadhd");
		anim.animAtlasPath = animAtlasPath.Replace("SUFFIX", Utilities.Instance.TextureSuffix());
		anim.ToggleState();
		
		effect.name = "Circles1";
		
		animAtlasPath = "Graphics/Park/Animations_SUFFIX/Animations_4";
		spriteName = "Circles2_00";
		GameObject effect2 = Utilities.Instance.CreateGameObjectWithSprite(animAtlasPath, spriteName);
		effect2.GetComponent<SpriteRenderer>().sortingOrder = this.GetSortingOrder() + 1;

		effect2.GetComponent<SpriteTextureLoader>().SetCustomMaterial(lakeEffectMaterial);
		
		AnimatedSprite anim2 = effect2.AddComponent<AnimatedSprite>();
		anim2.sdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_sd");
		anim2.hdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_hd");
		anim2.iPadhdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_iPadhd");
		anim2.animAtlasPath = animAtlasPath.Replace("SUFFIX", Utilities.Instance.TextureSuffix());
		anim2.ToggleState();
		
		effect2.name = "Circles2";
		
		effect.transform.position = positionForSplashes;
		effect2.transform.position = positionForSplashes;
		
		if (effect.gameObject.GetComponent<LightReceiver>() == null) effect.gameObject.AddComponent<LightReceiver>();
		if (effect2.gameObject.GetComponent<LightReceiver>() == null) effect2.gameObject.AddComponent<LightReceiver>();
		
		effect.gameObject.GetComponent<LightReceiver>().OnLightingChanged(new LightingEvent());
		effect2.gameObject.GetComponent<LightReceiver>().OnLightingChanged(new LightingEvent());
		
		// Cleanup circles after a while
		StartCoroutine(this.RemoveGameObjectAfterDelay(effect, 3f));
		StartCoroutine(this.RemoveGameObjectAfterDelay(effect2, 3f));
		
		// RotateWhileDraggedInWater compares against this and spaces drag splashes at least 0.07 s
		// apart.
		lastSplash = Time.time;
	}

	/// <param name="dir">
	/// Direction.
	/// </param>
	/// Runs the drag ripple animations.
	/// </summary>
	private void RunDragRippleAnimations(float dir)
	{
		if (!ShouldRunAnimations())
		{
			return;
		}
		
		string animAtlasPath = "Graphics/Park/Animations_SUFFIX/Animations_3";
		string spriteName = "DragRipples1_00";
		GameObject effect = Utilities.Instance.CreateGameObjectWithSprite(animAtlasPath, spriteName);
		effect.GetComponent<SpriteRenderer>().sortingOrder = this.GetSortingOrder() - 1;
		AnimatedSprite anim = effect.AddComponent<AnimatedSprite>();
		anim.sdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_sd");
		anim.hdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_hd");
		anim.iPadhdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_iPadhd");
		anim.animAtlasPath = animAtlasPath.Replace("SUFFIX", Utilities.Instance.TextureSuffix());
		anim.ToggleState();
		Material lakeEffectMaterial = (Material)Resources.Load("Materials/LakeEffectMaterial");
		effect.GetComponent<SpriteTextureLoader>().SetCustomMaterial(lakeEffectMaterial);
		
		effect.name = "Ripple1";
		effect.transform.position = GetWaterLine().transform.position;
		
		// Mirrored when dragging right, so the ripple trails behind the movement.
		if (dir > 0f)
		{
			effect.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		
		if (effect.GetComponent<LightReceiver>() == null) effect.AddComponent<LightReceiver>();
		effect.GetComponent<LightReceiver>().OnLightingChanged(new LightingEvent());
		
		// Cleanup after a while
		this.StartCoroutine(this.RemoveGameObjectAfterDelay(effect, 3f));
	}

	
	/// <param name="shouldAdd">
	/// Whether or not to change material
	/// </param>
	/// <param name="startPositionY">
	/// start position y of finger.
	/// </param>
	/// <param name="positionY">
	/// position y of the object.
	/// </param>
	/// Sets a material that simulates that the item is being dragged in the water
	/// </summary>
	public void AddToWater(bool shouldAdd, float startPositionY, float positionY)
	{
		AddToWater(shouldAdd, startPositionY, positionY, false);
	}
	public void AddToWater(bool shouldAdd, float startPositionY, float positionY, bool enteringScene)
	{
		// The flag is set first because the helpers called below, including ItemShouldSink
		// consumers and the sorting logic, read it.
		isInTheWater = shouldAdd;
		
		if (isInTheWater)
		{
			yPositionForSortingInLake = positionY;
			
			// The splash strength is the fall distance. More than 4 units uses the big splash
			// particles.
			float force = startPositionY - positionY;
			
			Vector3 positionForSplashes = GetPositionForSplashes();
			// Items placed when the scene is set up get a plain water line, with no splash, sound
			// or particles.
			if (!enteringScene)
			{
				this.SetupSplashAnimations(positionForSplashes);
			}
			else
			{
				this.SetupWaterLineWithSpriteName("Character_WaterLine_00");
			}
			
			if (this.waterLine != null)
			{
				this.waterLine.transform.parent = null;
			}
			UpdateWaterLineScaleAndPosition();
			
			if (waterLine != null && !enteringScene)
			{
				string waterParticlesAsset = "LakeSplashParticles";
				
				if (force > 4f)
				{
					waterParticlesAsset = "LakeSplashBigParticles";
				}
				
				string splashSoundAsset = "HeavyObjectDropSplash";
				// Sinking items and characters use the heavy splash sound. Everything else uses
				// the light one.
				if (!ItemShouldSink() && !(this is DraggableCharacter))
				{
					splashSoundAsset = "LightObjectDropSplash";
				}
				
				AudioManager.Play(
					AudioParams.Create(splashSoundAsset, null, 1f, false, 0f, 1f, 60f, 3f, 0f, 0f, 113f, "")
				);
				
				ParticleSystem particles = ParticleManager.addEffect(waterLine.gameObject, waterParticlesAsset, new Vector2(0f, -0.15f), 0);
				StartCoroutine(CleanupParticlesAfterDelay(particles, 2f));
			}
			
			if (GetComponent<ToggleRadio>())
			{
				GetComponent<ToggleRadio>().AddUnderWaterEffect();
			}
			
			// add new purple color
			if (this.ItemShouldSink() && GetComponent<DrinkContainerSurface>() != null && GetComponent<DrinkContainerSurface>().numberOfDrinkServings == 0)
			{
				GetComponent<DrinkContainerSurface>().RefillDrinkItem(new Color(0.4f, 0.84f, 0.8f, 0.8f));
			}
			
			// The materials are swapped before the forced level update so the new materials
			// receive _WaterLevel.
			this.AddWaterMaterial();
			this.UpdateWaterLevel(true);
			
			this.SwitchToDraggingState(new DraggingStateInWater());
			
			if (waterLine != null && waterLine.GetComponent<LightReceiver>() != null) waterLine.GetComponent<LightReceiver>().OnLightingChanged(new LightingEvent());
			
			if (this.ItemShouldSink())
			{
				isOnBottomOfLake = true;
			}
		}
		else
		{
			isOnBottomOfLake = false;
			
			this.ResetMaterial();
			
			if (transform.GetComponent<ToggleRadio>())
			{
				transform.GetComponent<ToggleRadio>().RemoveUnderWaterEffect();
			}
		}
	}
	
	/// 
	/// Overrides the sorting order
	/// 
	public override void SetOrderInLayer(int order)
	{
		base.SetOrderInLayer(order);
		
		if (waterLine != null)
		{
			waterLine.GetComponent<SpriteRenderer>().sortingOrder = order + 1;
		}
	}
	
	/// <returns>
	/// Waterline game object
	/// </returns>
	public GameObject GetWaterLine()
	{
		return this.waterLine;
	}
	
	/// <summary>
	/// Check if the object is still in the water
	/// </summary>
	public void CheckIfStillInWater()
	{
		if (GetWaterLine() == null)
		{
			return ;
		}

		bool isInTheLake = true;

		float itemWidth = gameObject.GetComponent<BoxCollider2D>().size.x;
		float itemHeight = gameObject.GetComponent<BoxCollider2D>().size.y;
		
		Vector2 waterLineCenter = GetWaterLine().transform.position;
		
		Vector3 waterLinePointLeft = new Vector3(waterLineCenter.x - itemWidth * 0.5f, waterLineCenter.y, 0f);
		Vector3 waterLinePointRight = new Vector3(waterLineCenter.x + itemWidth * 0.5f, waterLineCenter.y, 0f);
		
		Vector3 itemBottomPointLeft = new Vector3(transform.position.x - itemWidth * 0.5f, transform.position.y + this.Center().y - this.ItemSize().y * 0.5f, 0f);
		Vector3 itemBottomPointRight = new Vector3(transform.position.x + itemWidth * 0.5f, transform.position.y + this.Center().y - this.ItemSize().y * 0.5f, 0f);
		
		
		// A sinking item stays in the water only while a point 0.2 below its lower edge hits the
		// lake's BottomArea. A floating item needs both water line ends and both bottom corners
		// over a lake collider.
		if (this.ItemShouldSink())
		{
			waterLineCenter = transform.position;
			// Check if the middle point is inside the lake
			Vector3 itemCenterPoint = new Vector3(waterLineCenter.x, waterLineCenter.y - itemHeight * 0.5f - 0.2f, 0f);
			if (!this.PointIsInWater(itemCenterPoint, this.ItemShouldSink()))
			{
				isInTheLake = false;
			}
		}
		else
		{
			// Check if the waterline items are inside the lake
			if (!this.PointIsInWater(waterLinePointLeft, this.ItemShouldSink()))
			{
				isInTheLake = false;
			}
			if (!this.PointIsInWater(waterLinePointRight, this.ItemShouldSink()))
			{
				isInTheLake = false;
			}
			if (!this.PointIsInWater(itemBottomPointLeft, this.ItemShouldSink()))
			{
				isInTheLake = false;
			}
			if (!this.PointIsInWater(itemBottomPointRight, this.ItemShouldSink()))
			{
				isInTheLake = false;
			}
		}
		
		if (!isInTheLake)
		{
			// Remove from lake
			this.SwitchToDraggingState(new DraggingStateGeneral());
		}
	}

	/// <param name="pos">
	/// Position
	/// </param>
	/// <summary>
	/// Checks if the provided position is on the lake
	/// </summary>
	private bool PointIsInWater(Vector3 pos, bool underWater)
	{
		// With a zero direction the cast reports only colliders overlapping the point.
		RaycastHit2D[] hits = Physics2D.RaycastAll(pos, new Vector2(0f, 0f));
		bool success = false;
		
		foreach (RaycastHit2D hitInfo in hits)
		{
			// && binds tighter than ||. Floating items match any LakeSurface collider, and
			// underwater items match only an object named BottomArea.
			if (!underWater && hitInfo.collider.gameObject.GetComponent<LakeSurface>() != null || underWater && hitInfo.collider.gameObject.name == "BottomArea")
			{
				success = true;
				break;
			}
		}
		
		return success;
	}
	
	/// <summary>
	/// Sorts the items on lake.
	/// </summary>
	public void SortItemsOnLake()
	{
		if (transform.parent != null && transform.parent.gameObject.GetComponent<LakeSurface>() != null)
		{
			transform.parent.gameObject.GetComponent<LakeSurface>().SortItems();
		}
	}
	
	/// <summary>
	/// Starts the floating animation.
	/// </summary>
	public void StartFloatingAnimation()
	{
		if (!ShouldRunAnimations())
		{
			return;
		}

		if (!this.ItemShouldSink())
		{
			this.animationController.RunFloatAnimation(this);
		}
	}
	
	public  IEnumerator StartFloatingAnimationAfterDelay()
	{
		float secondsDelay = UnityEngine.Random.Range(0.1f, 0.6f);
		yield return new WaitForSeconds(secondsDelay);
		StartFloatingAnimation();
	}
	
	/// <param name="delta">
	/// Delta.
	/// </param>
	/// Rotates the while dragged in water.
	/// </summary>
	public void RotateWhileDraggedInWater(Vector3 delta)
	{
		// Volume scales with the windowed drag distance and caps at 1. For example, 2 units per
		// window gives 0.2.
		if (waterDrag && waterDrag.source)
		{
			waterDrag.source.volume = Mathf.Min(Mathf.Abs(draggingSpeed) / 10, 1);
		}
		
		float maxRotation = 15f;
		
		if (delta.x < 0f)
		{
			RotateToAngle(maxRotation);
		}
		else if (delta.x > 0f)
		{
			// 360 - 15 = 345, which is a 15 degree tilt the other way from the left-drag angle.
			RotateToAngle(360f - maxRotation);
		}
		else
		{
			ResetRotation(false);
		}
		
		if (!ItemShouldSink())
		{
			if (Mathf.Abs(delta.x) > 0.3f || Mathf.Abs(delta.y) > 0.3f)
			{
				if (Time.time - lastSplash > 0.07f)
				{
					this.RunDragRippleAnimations(delta.x);
					
					string particleAssetName = "LakeSplashParticles_Drag_toRight";
					if (delta.x < 0f)
					{
						particleAssetName = "LakeSplashParticles_Drag_toLeft";
					}
					ParticleSystem particles = ParticleManager.addEffect(GetWaterLine().gameObject, particleAssetName, new Vector2(0f, -0.15f), 0);
					StartCoroutine(this.CleanupParticlesAfterDelay(particles, 2f));
					
					lastSplash = Time.time;
				}
			}
		}
		
		if (this.waterLine != null)
		{
			this.waterLine.transform.localScale = new Vector3(Mathf.Abs(this.waterLine.transform.localScale.x), this.waterLine.transform.localScale.y, 1f);
		}
		
		// Above 0.1 units per window the drag water line is shown. It is mirrored for rightward
		// drags by a negative x scale.
		if (Mathf.Abs(draggingSpeed) > 0.1f && ShouldRunAnimations())
		{
			this.SetupWaterLineWithSpriteName("Character_WaterLine_Drag_00");
			if (draggingSpeed > 0f)
			{
				if (this.waterLine != null)
				{
					this.waterLine.transform.localScale = new Vector3(Mathf.Abs(this.waterLine.transform.localScale.x) * -1f, this.waterLine.transform.localScale.y, 1f);
				}
			}
			else if (this.waterLine != null)
			{
				this.waterLine.transform.localScale = new Vector3(Mathf.Abs(this.waterLine.transform.localScale.x), this.waterLine.transform.localScale.y, 1f);
			}
		}
		else
		{
			this.SetupWaterLineWithSpriteName("Character_WaterLine_00");
		}
		
		if (this.waterLine != null)
		{
			this.waterLine.transform.eulerAngles = Vector3.zero;
			Vector3 waterLinePos = new Vector3(this.waterLine.transform.position.x, this.GetYPositionForWaterLine(), 0f);
			this.waterLine.transform.position = waterLinePos;
		}
	}
	
	/// <param name="force">
	/// Whether to reset the rotation immediately
	/// </param>
	/// <summary>
	/// Resets the rotation.
	/// </summary>
	public void ResetRotation(bool force)
	{
		RotateToAngle(0f);
		
		if (force)
		{
			transform.localEulerAngles = Vector3.zero;
		}
		
		this.SetupWaterLineWithSpriteName("Character_WaterLine_00");
	}
	
	/// <param name="posY">
	/// Position y.
	/// </param>
	/// Sets the current water level based on position y.
	/// </summary>
	public void SetCurrentWaterLevelBasedOnPos(float posY)
	{
		float oldWaterLevel = currentWaterLevel;
		currentWaterLevel = WaterLevelPosBasedOnPos(posY);
		
		if (oldWaterLevel != currentWaterLevel)
		{
			UpdateWaterLineScaleAndPosition();
		}
	}
	
	/// <param name="posY">
	/// Position y.
	/// </param>
	/// <summary>
	/// Waters the level position based on position y.
	/// </summary>
	public virtual float WaterLevelPosBasedOnPos(float posY)
	{
		// The line sits at centre - 0.3h, which is 20% of the item's height above its bottom. For
		// example, y 0, height 2 and centre 0.5 give -0.1, with the bottom at -0.5.
		float waterLevel = posY;
		waterLevel -= ItemSize().y * 0.3f;
		waterLevel += Center().y;
	
		return waterLevel;
	}
	
	/// <param name="posY">
	/// Position y.
	/// </param>
	/// Forces the current water level.
	/// </summary>
	public void ForceCurrentWaterLevel(float posY)
	{
		float oldWaterLevel = currentWaterLevel;
		currentWaterLevel = posY;
		
		if (oldWaterLevel != currentWaterLevel)
		{
			UpdateWaterLineScaleAndPosition();
		}
	}
	
	/// <summary>
	/// Updates the width of the water line based on child items currently placed in the container
	/// </summary>
	public void UpdateWaterLineScaleAndPosition()
	{
		UpdateWaterLineScaleAndPosition(null, null, Vector3.zero);
	}
	
	/// <summary>
	/// Updates the width of the water line based on child items currently placed in the container
	/// </summary>
	public void UpdateWaterLineScaleAndPosition(DraggableItem ignoreItem, DraggableItem futureItem, Vector3 positionForFutureItem)
	{
		if (this.waterLine == null)
		{
			return;
		}
		
		// The float bob is cancelled and the rest position restored, so the line is measured from
		// where the item really sits. The bob is restarted at the end.
		bool wasAnimatingFloatAnim = false;
		
		// if this container is animating, cancel the animation and adjust the original position accordingly
		if (this.animationController != null)
		{
			Vector3 originalPosition = transform.position;
			wasAnimatingFloatAnim = this.animationController.IsRunningFloatAnim();
			if (wasAnimatingFloatAnim)
			{
				originalPosition = this.animationController.GetPositionBeforeFloating();
			}
			
			this.animationController.CancelFloatAnim();
			transform.position = originalPosition;
		}
		
		Vector2 waterLineScaleAndXPos = this.GetWaterLineScaleAndXPos(ignoreItem, futureItem, positionForFutureItem);
		
		waterLine.transform.localScale = new Vector3(waterLineScaleAndXPos.x, 1f, 1f);
		float targetXPos = waterLineScaleAndXPos.y;
		Debug.DrawLine(new Vector3(targetXPos, this.currentWaterLevel + 1f, 0f), new Vector3(targetXPos, this.currentWaterLevel - 1f, 0f), Color.red);
		Debug.DrawLine(new Vector3(targetXPos - 0.5f, this.currentWaterLevel, 0f), new Vector3(targetXPos + 0.5f, this.currentWaterLevel, 0f), Color.green);

		Vector3 waterLinePos = new Vector3(targetXPos, this.GetYPositionForWaterLine(), 0f);
		waterLine.transform.position = waterLinePos;
		
		if (wasAnimatingFloatAnim && this.animationController != null && ShouldRunAnimations())
		{
			this.animationController.RunFloatAnimation(this);
		}
	}
	
	private float GetYPositionForWaterLine()
	{
		// The water line sprite is drawn 0.18 above the computed level.
		return this.currentWaterLevel + 0.18f;
	}
	
	private Vector2 GetWaterLineScaleAndXPos(DraggableItem ignoreItem, DraggableItem futureItem, Vector3 positionForFutureItem)
	{
		// The base of the container
		float leftSideX = transform.position.x - GetComponent<BoxCollider2D>().size.x * 0.5f;
		float rightSideX = transform.position.x + GetComponent<BoxCollider2D>().size.x * 0.5f;
		
		// Walk through the children of the container to see how big the water line must be.
		DraggableItem[] allItems = GetComponentsInChildren<DraggableItem>();
		foreach (var item in allItems)
		{
			if (item == ignoreItem)
			{
				continue;
			}
			
			Vector3 position = item.transform.position;
			// futureItem is measured at positionForFutureItem and ignoreItem is skipped. This lets
			// a caller size the line for a placement that has not happened yet.
			if (item == futureItem)
			{
				position = positionForFutureItem;
			}
			
			float itemLeftSideX = position.x - item.ItemSize().x * 0.5f;
			float itemRightSideX = position.x + item.ItemSize().x * 0.5f;
			if (itemLeftSideX < leftSideX)
			{
				leftSideX = itemLeftSideX;
			}
			
			if (itemRightSideX > rightSideX)
			{
				rightSideX = itemRightSideX;
			}
		}
		
		// Calculate how skewed the scale should be, i.e. how much bigger is the left side?
		float halfLeftWidth = (transform.position.x - leftSideX);
		float halfRightWidth = (rightSideX - transform.position.x);
		
		float totalWidth = halfLeftWidth + halfRightWidth;

		float maxWidth = waterLineWidth * 3f;
		float minWidth = waterLineWidth * 0.8f;		// Don't allow a width of 0

		// Clamping trims or pads both halves equally, so the centre of the line stays where it
		// was. Only the width is limited, to between 0.8 and 3 times the base sprite width.
		if (totalWidth > maxWidth)
		{
			halfLeftWidth -= (totalWidth - maxWidth) * 0.5f;
			halfRightWidth -= (totalWidth - maxWidth) * 0.5f;
			totalWidth = halfLeftWidth + halfRightWidth;
		}
		else if (totalWidth < minWidth)
		{
			halfLeftWidth += (minWidth - totalWidth) * 0.5f;
			halfRightWidth += (minWidth - totalWidth) * 0.5f;
			totalWidth = halfLeftWidth + halfRightWidth;
		}
		
		float scaleAmount = totalWidth / waterLineWidth;
		
		// Re-position the item so that it is centered
		float newXPos = transform.position.x - halfLeftWidth + (totalWidth * 0.5f);
		
		return new Vector2(scaleAmount, newXPos);
	}

	private Vector3 GetPositionForSplashes()
	{
		Vector2 waterLineScaleAndXPos = this.GetWaterLineScaleAndXPos(null, null, Vector3.zero);
		float targetXPos = waterLineScaleAndXPos.y;
		Debug.DrawLine(new Vector3(targetXPos, this.currentWaterLevel + 1f, 0f), new Vector3(targetXPos, this.currentWaterLevel - 1f, 0f), Color.red);

		return new Vector3(targetXPos, this.GetYPositionForWaterLine(), 0f);
	}
	
	/// <param name="system">
	/// Particle System, retrieved using ParticleManager.addEffect
	/// </param>
	/// <param name="delay">
	/// Delay.
	/// </param>
	/// Cleanup particle effects after the delay, if they still exist
	/// </summary>
	private  IEnumerator CleanupParticlesAfterDelay(ParticleSystem system, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// This also catches a particle system Unity has already destroyed.
		if (system == null)
		{
			yield break;
		}
		
		system.Stop();
		Destroy(system.gameObject);
	}
	
	/// <summary>
	/// Stops the dragging in the water sound.
	/// </summary>
	public void StopDraggingInWaterSound()
	{
		if (waterDrag && waterDrag.source)
		{
			// Fades to silence over 0.8 s.
			AudioManager.FadeClipToVolume(waterDrag, 0f, 0.8f, true);
		}
	}
	
	/// <summary>
	/// Plays the item has left water sound
	/// </summary>
	public void playRemovedFromWaterSound()
	{
		AudioManager.Play(
			AudioParams.Create("ObjectRemovedFromPond_2", null, 1f, false, 0f, 1f, 60f, 3f, 0f, 0f, 113f, "")
		);
	}

	/// <returns>
	/// is this item in water?
	/// </returns>
	public bool IsInTheWater()
	{
		return isInTheWater;
	}
	
	/// <summary>
	/// Updates the water line rotation.
	/// </summary>
	public void UpdateWaterLineRotation()
	{
		if (waterLine != null)
		{
			waterLine.transform.eulerAngles = Vector3.zero;
		}
	}
	
	/// <returns>
	/// Should this item sink into the lake?
	/// </returns>
	public virtual bool ItemShouldSink()
	{
		if (!this.shouldSink)
		{
			return false;
		}
		
		// Items that are neither containers nor stackable sink exactly as shouldSink says.
		if (gameObject.GetComponent<ContainerSurface>() == null && gameObject.GetComponent<StackableSurface>() == null)
		{
			return shouldSink;
		}
		
		// If this is a container, check if it can be filled
		// Normally plastic container and cups can hold stuff so that they float
		// If this container has other items in it, it should sink to the bottom of the lake, so that you don't see those items
		
		bool containsOverflowItems = false;
		
		// A container or stackable holding another container, a stackable or an animal does not
		// sink. Any other contents, or none, lets it sink.
		foreach (GeneralItem item in gameObject.GetComponent<Surface>().ItemsOnSurface)
		{
			if (item.gameObject.GetComponent<StackableSurface>() != null || item.gameObject.GetComponent<ContainerSurface>() != null || item.gameObject.GetComponent<DraggableAnimal>() != null)
			{
				containsOverflowItems = true;
			}
		}
		
		if (containsOverflowItems)
		{
			return false;
		}
		
		return true;
	}
	
	public float GetYPositionForSortingInLake()
	{
		return yPositionForSortingInLake;
	}
	
	public void UpdateYPositionForSortingInLake()
	{
		yPositionForSortingInLake = transform.position.y;
	}
	
	/// <param name="itemPosition">
	/// Item position.
	/// </param>
	/// Updates the sorting layer of the item.
	/// </summary>
	public override void UpdateSortingLayer(float itemPosition)
	{
		Bounds itemBoundsOnShelf = this.BoundsForRotation(transform.eulerAngles.z);
		float itemBottomY = itemPosition - itemBoundsOnShelf.extents.y + this.Center().y;
		
		// Floating items are sorted by the water level instead of their bottom edge, so everything
		// along the same line orders consistently.
		if (this.isInTheWater && !this.ItemShouldSink() && this.GetWaterLine() != null && this.GetWaterLine().GetComponent<SpriteRenderer>() != null)
		{
			itemBottomY = this.currentWaterLevel;
		}
		
		Vector3 spritePos = new Vector3(transform.position.x, itemBottomY, transform.position.z);
			
		int sortingOrder = Utilities.Instance.LayerOrderForPosition(spritePos);
		SetOrderInLayer(sortingOrder);
	}
	
	public bool ItemIsOnBottomOfLake()
	{
		return isOnBottomOfLake;
	}
	
	private bool ShouldRunAnimations()
	{
		// No alpha or particles on low end
		return (!Utilities.Instance.IsLowEndDevice());
	}
}
