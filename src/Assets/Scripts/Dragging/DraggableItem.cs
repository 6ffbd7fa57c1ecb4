using System;
using System.Collections;
using UnityEngine;
#pragma warning disable 109,1591 

public class DraggableItem : TappableItem, IInputReceiver
{
	private float waterLineWidth = 2.64f;
	
	/// <summary>
	/// item scaling factor
	/// </summary>
#pragma warning disable 109
	[HideInInspector]
   
	new public float scaleFactor = 1.200000f;
#pragma warning restore 109

	/// <summary>
	/// item maximum position for dragging
	/// </summary>
#pragma warning disable 109
	[HideInInspector]
    
	new public float maxPosY = - 1.600000f;
#pragma warning restore 109

	/// <summary>
	/// item minimum position for dragging
	/// </summary>
#pragma warning disable 109
	[HideInInspector]
    
	new public float minPosY = - 6.600000f;
#pragma warning restore 109
	
	protected DraggableItemAnimations animationController;
	
	public bool isBeingTrashed = false;
	
	protected int currentFingerId = - 1;
	
	public float rotationWhenHeld,  rotationInContainer,  rotationOnShelf,  rotationWhenHanging;
	
	/// <summary>
	/// The offset when the character is dragged.
	/// </summary>
	public UnityEngine.Vector2 offsetWhenHeld;
	
	[HideInInspector]
	public float originalRotation = 0.000000f;
	public UnityEngine.Vector3 previousPosition;
	private UnityEngine.Vector3 positionBeforeDrag;
	
	[HideInInspector]
	public bool shouldAnimateToOffset = false;
	
	// Item being moved
	private Character hoveringAboveCharacter = null;
	private bool hoveringAboveLeftHand = false;
	private bool hoveringAboveRightHand = false;
	
	// Item rotating
	private UnityEngine.Quaternion rotateTo;
	private UnityEngine.Quaternion lastRotateTo;
	private float lastDir = 0.000000f;
	private bool rotationFrozen = false;
	
	protected UnityEngine.Transform defaultParentTransform = null;
	protected Surface previousSurface = null;
	
	// Special Item locations
	public bool doNotMirrorXOffset = true;
	public bool doNotMirrorRotation = false;
	
	// Item subtypes
	public bool isHangable = false;
	public bool fitsInVase = false;
	
	private UnityEngine.Transform itemTransform;
	
	/// <summary>
	/// Is this item being dragged
	/// </summary>
    [HideInInspector]
	public bool isBeingDragged = false;
	
	/// <summary>
	/// An offset we apply when dragging an item, so that it doesn't appear to be under the finger
	/// </summary>
    [HideInInspector]
    public float dragOffset = 0.000000f;
	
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
	private UnityEngine.GameObject waterLine;
	
	/// <summary>
	/// The original material of this GameObject
	/// </summary>
	protected UnityEngine.Material originalMaterial = null;

	/// <summary>
	/// y position of the water line
	/// </summary>
	protected float currentWaterLevel = 0.000000f;
		
	/// <summary>
	/// the time when this item was last splashed
	/// </summary>
	private float lastSplash;
	
	public bool shouldSink = false;
	
	/// <summary>
	/// The speed with which the item is dragged.
	/// </summary>
	private float draggingSpeed = 0.000000f;
		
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
	private float yPositionForSortingInLake = 0.000000f;
	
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

		this.animationController = base.gameObject.GetComponent<DraggableItemAnimations>();
		if (this.animationController == null)
		{
			this.animationController = base.gameObject.AddComponent<DraggableItemAnimations>();
		}
		
		this.SwitchToDraggingState(new DraggingStateGeneral());
	}
	
	/// <summary>
	/// Item initialization. Specific use for this function is implemented in derived classes
	/// </summary>
	public override void Start()
	{
		base.Start();
		
		this.itemTransform = base.transform;
		
		// calculate a standard drag offset to apply it
		float itemDpi = UnityEngine.Screen.dpi;
		if (itemDpi == 0.000000f)
		{
			itemDpi = 163.000000f;
		}
		const float OFFSET_PER_DPI = 0.26993865f;
		
		float itemOffset = (float)(int)(itemDpi * OFFSET_PER_DPI);
		this.dragOffset = itemOffset;
		
		this.originalRotation = 0.000000f;
		if (UnityEngine.GameObject.Find("LooseItems") != null)
		{
			this.defaultParentTransform = UnityEngine.GameObject.Find("LooseItems").transform;
		}
		if (base.gameObject.GetComponent<UnityEngine.SpriteRenderer>() != null)
		{
			this.originalMaterial = base.gameObject.GetComponent<UnityEngine.SpriteRenderer>().sharedMaterial;
		}
	}

	/// <summary>
	/// <param name="state">The new dragging state</param>
	/// Switch to a new dragging state.
	/// </summary>
	public void SwitchToDraggingState(DraggingStateGeneral state)
	{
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
	public virtual bool BeforeDragStarted(UnityEngine.Vector2 position)
	{
		return true;
	}
	
	/// <param name="position">
	/// The position on screen where the drag started.
	/// </param>

	/// <summary>
	/// Subclass should override this method to handle additional behaviours.
	/// </summary>
	public virtual bool AfterDragStarted(UnityEngine.Vector2 position)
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
	public virtual bool BeforeDragMoved(UnityEngine.Vector2 position, float deltaTime)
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
	public virtual bool AfterDragMoved(UnityEngine.Vector2 position, float deltaTime)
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
	public virtual bool BeforeDragEnded(UnityEngine.Vector2 position, UnityEngine.Vector2 startPosition, float deltaTime)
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
	public virtual bool AfterDragEnded(UnityEngine.Vector2 position, UnityEngine.Vector2 startPosition, float deltaTime)
	{
		return true;
	}
	
	/// <summary>
	/// Called before tap occurs.
	/// </summary>
	public virtual bool BeforeTap(UnityEngine.Vector2 position, UnityEngine.Vector2 startPosition)
	{
		return true;
	}

	/// <summary>
	/// Called after tap occurs.
	/// </summary>
	public virtual bool AfterTap(UnityEngine.Vector2 position, UnityEngine.Vector2 startPosition)
	{
		return true;
	}
	
	/// <param name="position">
	/// Position be what it may.
	/// </param>
	/// <summary>
	/// This method does the pre-drag preparation for the item.
	/// </summary>
	public void PrepareForDragging(UnityEngine.Vector2 position)
	{
		this.animationController.CancelBounceMoveAndFalldownAnims();
		this.positionBeforeDrag = base.transform.position;
		this.previousPosition = this.ScreenToGamePoint(position);
		this.AddToWater(false, 0.000000f, 0.000000f);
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
	public void PrepareForDraggingInWater(UnityEngine.Vector2 position)
	{
		this.StopCoroutine("StartFloatingAnimationAfterDelay");
		
		UnityEngine.Vector2 newPosition = base.transform.position;
		if (this.animationController.GetPositionBeforeFloating() != UnityEngine.Vector3.zero)
		{
			newPosition = this.animationController.GetPositionBeforeFloating();
		}
		
		this.animationController.CancelBounceMoveAndFalldownAnims();
		
		base.transform.position = newPosition;
		
		this.positionBeforeDrag = base.transform.position;
		this.previousPosition = this.ScreenToGamePoint(position);
		
		// Handle waterline
		if (this.waterLine != null)
		{
			this.waterLine.transform.parent = base.transform;
		}
		this.UpdateWaterLineScaleAndPosition();
		
		this.StopDraggingInWaterSound();
		
		this.waterDrag = AudioParams.Create("CharacterDraggedThroughWater", base.transform, 0.1f, true, 0.000000f, 1f, 60.000000f, 3.000000f, 0.000000f, 0.000000f, 113.000000f, "");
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
		if (base.gameObject.GetComponent<StateChange>())
		{
			base.gameObject.GetComponent<StateChange>().showDraggedState();
		}
		if (this is DraggableCharacter)
		{
			base.GetComponent<Character>().StandUp();
		}
	}
	
	/// <summary>
	/// Sorts the items on surface.
	/// </summary>
	public void SortItemsOnSurface()
	{
		if (base.gameObject.GetComponent<Surface>() != null)
		{
			base.gameObject.GetComponent<Surface>().SortItems();
		}
	}
	
	/// <summary>
	/// Brings to front of screen.
	/// </summary>
	public void BringToFrontOfScreen()
	{
		this.SetOrderInLayer(UnityEngine.Screen.height * 20);
	}
	
	/// <param name="position">
	/// Position.
	/// </param>
	/// <summary>
	/// Setups the animations for dragging.
	/// </summary>
	public void SetupAnimationsForDragging(UnityEngine.Vector2 position)
	{
		if (dragOffset != 0f)
		{
			this.shouldAnimateToOffset = true;
			this.animationController.SetupAnimationToPoint(this, this.ScreenToGamePoint(new UnityEngine.Vector2(position.x, position.y + dragOffset)));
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
	public void MoveToNewPosition(UnityEngine.Vector2 position, float deltaTime)
	{
		this.animationController.CancelFallDownAnim();
		
		UnityEngine.Vector3 gamePos = this.ScreenToGamePoint(position);
		
		// The delta could either be the current position - last position or it may be animating to a new offset position
		UnityEngine.Vector3 delta = gamePos - this.previousPosition;
		
		UnityEngine.Vector3 newPosition = new UnityEngine.Vector3(base.transform.position.x + delta.x, base.transform.position.y + delta.y, base.transform.position.z);
		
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
		
		if (newPosition == base.transform.position)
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

		this.isBeingDragged = true;
		
		// Check boundaries
		
		// Limit to the height of the lake
		float bottomY = (newPosition.y + this.Center().y) - this.ItemSize().y * 0.500000f;
		
		float lowestPointInLake = this.MinYPosition();
		
		if (bottomY < lowestPointInLake)
		{
			newPosition = new UnityEngine.Vector3(newPosition.x, lowestPointInLake - this.Center().y + this.ItemSize().y * 0.500000f, newPosition.z);
		}
		
		this.previousPosition = gamePos;
		this.transform.position = newPosition;
	}
	
	/// <summary>
	/// runs item's state change after a drag
	/// </summary>
	public void UpdateItemStateAfterDrag()
	{
		StateChange state = base.gameObject.GetComponent<StateChange>();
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
	public void DropDownToNearestSurfaceAfterTap(UnityEngine.Vector2 position, UnityEngine.Vector2 startPosition)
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
		AudioHelper.playEventSound(transform, AudioParams.SoundEvents.tap, GeneralItem.AudioType.hard, false, 0.000000f);
	}
	
	/// <param name="position">
	/// The position on screen where the drag started.
	/// </param>
	/// <param name="fingerId">
	/// Id of the finger performing the drag
	/// </param>
	/// Handle when a drag has started. A DraggableItem should not have more the one drag active at any time.
	/// </summary>
	public override void DragStarted(UnityEngine.Vector2 position, int fingerId)
	{
		if (this.currentFingerId != - 1)
		{
			UnityEngine.Debug.Log("Error! currentFingerId " + this.currentFingerId + " != -1 when drag started for " + base.gameObject.name);
			return ;
		}
		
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
	public override void DragMoved(UnityEngine.Vector2 position, float deltaTime, int fingerId)
	{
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
	public override void DragEnded(UnityEngine.Vector2 position, UnityEngine.Vector2 startPosition, float deltaTime, int fingerId)
	{
		if (fingerId != this.currentFingerId)
		{
			UnityEngine.Debug.Log("Error! fingerId " + fingerId + " != currentFingerId " + this.currentFingerId + " when drag ended for " + base.gameObject.name);
			return ;
		}
		
		if (!this.BeforeDragEnded(position, startPosition, deltaTime))
		{
			this.currentFingerId = - 1;
			return ;
		}
		
		this.draggingState.DragEndedForItem(this, position, startPosition, deltaTime);
		
		this.AfterDragEnded(position, startPosition, deltaTime);

		this.currentFingerId = - 1;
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
	public override void Tap(UnityEngine.Vector2 position, UnityEngine.Vector2 startPosition, int fingerId)
	{
		if (fingerId != this.currentFingerId)
		{
			UnityEngine.Debug.Log("Error! fingerId " + fingerId + " != currentFingerId " + this.currentFingerId + " when tapping " + base.gameObject.name);
			return ;
		}
		
		this.currentFingerId = - 1;
		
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
			
			Character character = base.gameObject.GetComponent<Character>();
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
			SurfaceManager.Instance.BarCodeReaderAtPosition(base.transform.position, this);
		}
		else
		{
			Character character = base.gameObject.GetComponent<Character>();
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
		UnityEngine.Quaternion rotation = this.itemTransform.rotation;
		if (rotation.eulerAngles.z != rotateTo.eulerAngles.z)
		{
			float diff = rotateTo.eulerAngles.z - rotation.eulerAngles.z;
			
			if (UnityEngine.Mathf.Abs(diff) < 2.000000f)
			{
				this.itemTransform.rotation = rotateTo;
			}
			else
			{
				float dir = 1.000000f;
				
				if (diff > 180.000000f)
				{
					diff = 360.000000f - diff;
					dir = - 1.000000f;
				}
				else if (diff < 0.000000f && UnityEngine.Mathf.Abs(diff) < 180.000000f)
				{
					dir = - 1.000000f;
				}
				else if (diff < 0.000000f && UnityEngine.Mathf.Abs(diff) >= 180.000000f)
				{
					dir = 1.000000f;
					diff = 360.000000f + diff;
				}
				
				UnityEngine.Vector3 changeVector = new UnityEngine.Vector3(0.000000f, 0.000000f, dir) * UnityEngine.Time.deltaTime * UnityEngine.Mathf.Abs(diff) * 10.000000f;
				
				if (UnityEngine.Mathf.Abs(this.lastRotateTo.eulerAngles.z - rotateTo.eulerAngles.z) < 0.100000f && dir != this.lastDir)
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
			waterLine.transform.rotation = UnityEngine.Quaternion.identity;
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
		float targetXPos = base.transform.position.x;
		UnityEngine.Bounds itemBounds = this.BoundsOnSurface(targetSurface);
			
		if (targetSurface != null)
		{
			if (targetSurface is TrashCanSurface)
			{
				this.isBeingTrashed = true;
			}
			if (targetSurface is LakeSurface)
			{
				withBounce = true;
				float itemTopY = base.transform.position.y + this.Center().y;
				float itemBottomY = this.GetBottomPos();
				
				targetYPos = ((LakeSurface)targetSurface).ClosestYPositionWithinSurface(base.transform.position.x, itemTopY, itemBottomY, this.ItemSize().x);
				
				// XPos depends on YPos
				float itemWidth = base.gameObject.GetComponent<UnityEngine.BoxCollider2D>().size.x;
				targetXPos = ((LakeSurface)targetSurface).ClosestXPositionWithinSurface(base.transform.position.x, targetYPos, itemWidth, this.ItemSize().y);
				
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
		
				base.transform.parent = ((UnityEngine.Component)targetSurface).gameObject.transform;
			}
			else if (targetSurface is FloorSurface)
			{
				targetYPos = base.transform.position.y;
				float floorTopY = targetSurface.TopEdge();
				
				if (targetYPos > floorTopY - this.Center().y + itemBounds.extents.y)
				{
					targetYPos = floorTopY - this.Center().y + itemBounds.extents.y;
				}
				else if (targetYPos < targetSurface.BottomEdge() - this.Center().y + itemBounds.extents.y)
				{
					targetYPos = targetSurface.BottomEdge() - this.Center().y + itemBounds.extents.y;
				}
			
				base.transform.parent = ((UnityEngine.Component)targetSurface).gameObject.transform;
			}
			else if (targetSurface is ChairSurface)
			{
				base.transform.parent = ((UnityEngine.Component)targetSurface).gameObject.transform;
				
				targetYPos = targetSurface.BottomEdge() - this.Center().y + this.ItemSize().y * 0.5f + ((ChairSurface)targetSurface).CharacterOffsetY;
				
				if (this is DraggableCharacter)
				{
					// adjust for sitting offset
					targetYPos -= ((DraggableCharacter)this).BodyPositionBottomY();
				}
				
				if (!(targetSurface is SofaSurface))
				{
					targetXPos = ((UnityEngine.Component)targetSurface).transform.position.x + this.Center().x + ((ChairSurface)targetSurface).CharacterOffsetX;
				}
				
				if (base.GetComponent<Character>() != null)
				{
					base.GetComponent<Character>().SitDown();
				}
			}
			else if (targetSurface is ContainerSurface)
			{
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
				
				if (targetSurface is TrashCanSurface || targetSurface is VaseContainerSurface)
				{
					targetYPos = targetSurface.BottomEdge() + itemBounds.extents.y + 0.05f - this.Center().y;
					targetXPos = ((UnityEngine.Component)targetSurface).transform.position.x;
				}
			}
			else if (targetSurface is TabletopSurface)
			{
				base.transform.parent = ((UnityEngine.Component)targetSurface).gameObject.transform;
				
				targetYPos = base.transform.position.y;
				
				if (targetYPos - itemBounds.extents.y + this.Center().y > targetSurface.TopEdge())
				{
					targetYPos = targetSurface.TopEdge() + itemBounds.extents.y - this.Center().y;
				}
				else if (targetYPos - itemBounds.extents.y + this.Center().y < targetSurface.BottomEdge())
				{
					targetYPos = targetSurface.BottomEdge() + itemBounds.extents.y - this.Center().y;
				}
				
				if (targetSurface is BedSurface)
				{
					if (base.GetComponent<Character>() != null)
					{
						base.GetComponent<Character>().LieDown(false);
						withBounce = false;
					}
				}
			}
			else
			{
				base.transform.parent = ((UnityEngine.Component)targetSurface).gameObject.transform;
				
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

						if (base.transform.position.x - itemBounds.extents.x < targetSurface.LeftmostPointAtYPos(itemBottomY))
						{
							targetXPos = targetSurface.LeftmostPointAtYPos(itemBottomY) + itemBounds.extents.x;
						}
						else if (base.transform.position.x + itemBounds.extents.x > targetSurface.RightmostPointAtYPos(itemBottomY))
						{
							targetXPos = targetSurface.RightmostPointAtYPos(itemBottomY) - itemBounds.extents.x;
						}
					}
				}
			}
		}
		else
		{
			UnityEngine.Debug.Log("Couldn't find surface");
			targetYPos = base.transform.position.y;
			return;
		}
		
		
		// Don't place object where a character is
		if (!(this is DraggableCharacter) && !(targetSurface is ContainerSurface) && !(targetSurface is LakeSurface)
			&& !(targetSurface is ChairSurface) && !(targetSurface is StackableSurface))
		{
			BaseCharacter character = SurfaceManager.Instance.LowestCharacterAtPosition(new UnityEngine.Vector3(base.transform.position.x, targetYPos, base.transform.position.z));
			if (character != null && character != base.gameObject.GetComponent<BaseCharacter>())
			{
				float itemOffset = itemBounds.extents.y - this.Center().y - 0.05f;
				
				targetYPos = ((UnityEngine.Component)character).gameObject.GetComponent<DraggableItem>().GetBottomPos() + itemOffset;
				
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
			ContainerSurface container = SurfaceManager.Instance.LowestContainerAtPosition(new UnityEngine.Vector3(base.transform.position.x, targetYPos - itemBounds.extents.y + this.Center().y, base.transform.position.z));
			
			if (!(targetSurface is ContainerSurface) && container != null && base.GetComponent<Surface>() != container)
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
			targetSurface.AddToSurface(this, targetYPos);
		}
		else if (targetSurface is HookSurface)
		{
			UnityEngine.Vector3 moveTo = ((HookSurface)targetSurface).hookPosition;
			moveTo = new UnityEngine.Vector3(moveTo.x, moveTo.y - itemBounds.extents.y, moveTo.z);
			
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
		if (base.transform.parent == null || ((UnityEngine.Component)base.transform.parent).GetComponent<Surface>() == null)
		{
			return ;
		}
			
		this.previousSurface = ((UnityEngine.Component)base.transform.parent).GetComponent<Surface>();
		
		// save off bounds on sidewalk
		if (Utilities.Instance.GetSidewalkSurface() != null && base.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform))
		{
			Utilities.Instance.RemovedFromSidewalk(this);
		} 
		
		if (base.GetComponent<Instrument>())
		{
			base.GetComponent<Instrument>().stopSound();
		}
		
		DraggableHat draggableHatAsked = this as DraggableHat;
		if (draggableHatAsked && base.gameObject.GetComponent<HatSurface>() != null && base.gameObject.GetComponent<HatSurface>().AttachedToCharacter() != null)
		{
			base.gameObject.GetComponent<HatSurface>().AttachedToCharacter().RemoveHat(base.gameObject);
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
		CharacterHandSurface character = null;
		
		Surface surfaceBelow = SurfaceManager.Instance.SurfaceBelowItem(this, true);
		
		if (surfaceBelow != null && surfaceBelow is CharacterHandSurface)
		{
			character = (CharacterHandSurface)surfaceBelow;
		}
		
		if (character != null && character.leftHand && character.character.ItemInLeftHand != null)
		{
			character = null;
		}
		else if (character != null && !character.leftHand && character.character.ItemInRightHand != null)
		{
			character = null;
		}
		else if (character != null && character.character.isSleeping)
		{
			character = null;
		}
		if (character != null)
		{
			if (hoveringAboveCharacter != null && hoveringAboveCharacter != character.character)
			{
				StopHovering();
			}
			
			if (character.leftHand && !hoveringAboveLeftHand)
			{
				character.character.ItemIsHoveringAboveLeftHand(base.gameObject);
				
				hoveringAboveCharacter = character.character;
				hoveringAboveLeftHand = true;
				
				if (hoveringAboveRightHand)
				{
					hoveringAboveCharacter.ItemStoppedHoveringAboveRightHand();
					hoveringAboveRightHand = false;
				}
			}
			else if (!character.leftHand && !hoveringAboveRightHand)
			{
				character.character.ItemIsHoveringAboveRightHand(base.gameObject);
				
				hoveringAboveCharacter = character.character;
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
		float lowestPointInLake = this.ScreenToGamePoint(new UnityEngine.Vector3(0.000000f, 5.000000f, 0.000000f)).y;
		if ( Utilities.Instance.SidewalkIsVisible())
		{
			lowestPointInLake = this.ScreenToGamePoint(new UnityEngine.Vector3(0.000000f, 10.000000f, 0.000000f)).y;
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
		if (zAngle == 360.000000f)
		{
			zAngle = 0.000000f;
		}
		
		rotateTo = UnityEngine.Quaternion.identity;
		rotateTo.eulerAngles = new UnityEngine.Vector3(0f, 0f, zAngle);
	}
	
	/// <param name="freeze">
	/// Whether rotation is frozen or not
	/// </param>
	/// Freezes the rotation.
	/// </summary>
	public void FreezeRotation(bool freeze)
	{
		DraggableItem[] allItems = base.GetComponentsInChildren<DraggableItem>();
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
	public override UnityEngine.Bounds BoundsOnSurface(Surface surface)
	{
		float rotationOnSurface = 0.000000f;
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
		UnityEngine.Vector3 newPosition = this.transform.position;
		if (this.isInTheWater && !this.ItemShouldSink() && this.animationController.GetPositionBeforeFloating() != UnityEngine.Vector3.zero)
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
		UnityEngine.Debug.Log("Cancel drag for " + base.gameObject.name + ", setting parent to " + previousSurface);
		
		this.CancelAllAnimations();
		
		if (this.previousSurface != null)
		{
			base.transform.parent = ((UnityEngine.Component)previousSurface).gameObject.transform;
		}
		else
		{
			base.transform.parent = defaultParentTransform;
		}
		
		base.transform.position = positionBeforeDrag;
	}
	
	/// <summary>
	///  Looks for an edible item under this item and returns the item they combine into, if any
	/// </summary>
	public UnityEngine.GameObject ReplaceWithCombo()
	{
		if (this is DraggableCharacter)
		{
			return null;
		}
		
		UnityEngine.RaycastHit2D[] hits = UnityEngine.Physics2D.RaycastAll(base.transform.position, new UnityEngine.Vector2(0f, 0f), 300.000000f);
		UnityEngine.GameObject combinedItem = null;
			
		foreach (UnityEngine.RaycastHit2D hitInfo in hits)
		{
			// Check if the item is an item in the game
			DraggableItem item = ((UnityEngine.Component)hitInfo.collider).gameObject.GetComponent<DraggableItem>();
			
			if (item is DraggableItem)
			{
				// Check if the item is on top of a container behind the door
				if (((UnityEngine.Component)hitInfo.collider).gameObject.transform.parent != null && SurfaceManager.Instance.DoorIsInFrontOfSurface(((UnityEngine.Component)hitInfo.collider).gameObject.transform.parent.GetComponent<Surface>()))
				{
					continue;
				}


				if (item.isEdible)
				{
					// Check if there is a hit
					combinedItem = RecipeBank.getCombineToRecipe(((UnityEngine.Component)base.transform).gameObject, ((UnityEngine.Component)hitInfo.collider).gameObject);
					if (combinedItem is UnityEngine.GameObject)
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
		UnityEngine.RaycastHit2D[] hits = UnityEngine.Physics2D.RaycastAll(base.transform.position, new UnityEngine.Vector2(0f, 0f), 300.000000f);
		
		foreach (UnityEngine.RaycastHit2D hitInfo in hits)
		{
			// Check if the item is an item in the game
			DraggableItem item = ((UnityEngine.Component)hitInfo.collider).gameObject.GetComponent<DraggableItem>();
			
			if (item is DraggableItem)
			{
				return StateChangeRecipeBank.testSetNewState(((UnityEngine.Component)base.transform).gameObject, item.gameObject, false);
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Waters the level position.
	/// </summary>
	public float WaterLevelPosition()
	{
		float waterLevel = currentWaterLevel;
		if (this.isBeingDragged)
		{
			float posY = base.transform.position.y;
			if (this.ItemShouldSink())
			{
				posY = 100f;
			}	
			this.SetCurrentWaterLevelBasedOnPos(posY);
			waterLevel = currentWaterLevel;
		}
		
		waterLevel -= UnityEngine.Camera.main.transform.position.y;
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
			if (newWaterLevelPos == previousWaterLevelPos && !force)
			{
				return;
			}
			previousWaterLevelPos = newWaterLevelPos;
			
			SpriteRenderer[] spriteRenderers = base.gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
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
		if (base.gameObject.GetComponent<UnityEngine.SpriteRenderer>() != null && (base.gameObject.GetComponent<UnityEngine.SpriteRenderer>().sharedMaterial).name != "Sprites/Sprites-In-Lake")
		{
			originalMaterial = base.gameObject.GetComponent<UnityEngine.SpriteRenderer>().sharedMaterial;
		}
		
		SpriteRenderer[] spriteRenderers = base.gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer spriteRenderer in spriteRenderers)
		{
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
		
		SpriteRenderer[] spriteRenderers = base.gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer spriteRenderer in spriteRenderers)
		{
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
			waterLine.transform.parent = base.transform;
				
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
		UnityEngine.GameObject effect = null;
		
		if (waterLine == null)
		{
			effect = Utilities.Instance.CreateGameObjectWithSprite(animAtlasPath, spriteName);
		}
		else
		{
			effect = waterLine.gameObject;
		}
		
		if (ItemShouldSink())
		{
			// Clear the sprite animations in case they were used for surfacing earlier
			effect.GetComponent<UnityEngine.SpriteRenderer>().sprite = null;
		}
		else
		{
			effect.GetComponent<UnityEngine.SpriteRenderer>().sortingOrder = this.GetSortingOrder() + 1;
			AnimatedSprite anim = effect.GetComponent<AnimatedSprite>();
			if (anim == null)
			{
				anim = effect.AddComponent<AnimatedSprite>();
			}
			anim.sdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_sd");
			anim.hdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_hd");
			anim.iPadhdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_iPadhd");
			anim.loop = true;
			
			Material lakeEffectMaterial = (Material)UnityEngine.Resources.Load("Materials/LakeEffectMaterial");
			
			SpriteTextureLoader textureLoader = effect.GetComponent<SpriteTextureLoader>();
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
		if (base.transform.parent == null)
		{
			return ;
		}
		
		LakeSurface lakeSurface = base.transform.parent.gameObject.GetComponent<LakeSurface>();
		if (lakeSurface == null)
		{
			return ;
		}
		
		float pointOnLake = lakeSurface.ClosestYPositionWithinSurface(base.transform.position.x, base.transform.position.y + this.Center().y, base.transform.position.y, this.ItemSize().x);
		pointOnLake -= 0.3f;
		
		// Set waterline position for animations
		UnityEngine.Vector3 positionForSplashes = new UnityEngine.Vector3(base.transform.position.x, pointOnLake, 0f);
		
		waterLine.transform.position = positionForSplashes;
		
		this.SetupSplashAnimations(positionForSplashes);
		
		// use a split water line graphic to handle the waterline rippling
		this.SetupWaterLineWithSpriteName("Character_WaterLineSplash_00");
		waterLine.transform.parent = base.transform.parent;
		waterLine.transform.eulerAngles = UnityEngine.Vector3.zero;
		AnimatedSprite anim = waterLine.GetComponent<AnimatedSprite>();
		if (anim != null)
		{
			anim.loop = false;
		}
		base.StartCoroutine(this.RemoveGameObjectAfterDelay(waterLine, 2f));
		this.waterLine = null;
	}

	/// <summary>
	/// Removes the waterline after animation has completed
	/// </summary>
	public void RemoveWaterLine()
	{
		base.StartCoroutine(this.RemoveGameObjectAfterDelay(waterLine, 0f));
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
	private IEnumerator RemoveGameObjectAfterDelay(UnityEngine.GameObject go, float delay)
	{
		yield return new UnityEngine.WaitForSeconds(delay);
		Destroy(go);
	}
	
	/// <param name="positionForSplashes">
	/// Position for splashes.
	/// </param>
	/// Setups the splash animations.
	/// </summary>
	private void SetupSplashAnimations(UnityEngine.Vector3 positionForSplashes)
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
		UnityEngine.GameObject effect = Utilities.Instance.CreateGameObjectWithSprite(animAtlasPath, spriteName);
		effect.GetComponent<UnityEngine.SpriteRenderer>().sortingOrder = this.GetSortingOrder() + 1;
		
		UnityEngine.Material lakeEffectMaterial = (Material)UnityEngine.Resources.Load("Materials/LakeEffectMaterial");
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
		UnityEngine.GameObject effect2 = Utilities.Instance.CreateGameObjectWithSprite(animAtlasPath, spriteName);
		effect2.GetComponent<UnityEngine.SpriteRenderer>().sortingOrder = this.GetSortingOrder() + 1;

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
		base.StartCoroutine(this.RemoveGameObjectAfterDelay(effect, 3f));
		base.StartCoroutine(this.RemoveGameObjectAfterDelay(effect2, 3f));
		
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
		UnityEngine.GameObject effect = Utilities.Instance.CreateGameObjectWithSprite(animAtlasPath, spriteName);
		effect.GetComponent<UnityEngine.SpriteRenderer>().sortingOrder = this.GetSortingOrder() - 1;
		AnimatedSprite anim = effect.AddComponent<AnimatedSprite>();
		anim.sdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_sd");
		anim.hdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_hd");
		anim.iPadhdAnimAtlasPath = animAtlasPath.Replace("_SUFFIX", "_iPadhd");
		anim.animAtlasPath = animAtlasPath.Replace("SUFFIX", Utilities.Instance.TextureSuffix());
		anim.ToggleState();
		UnityEngine.Material lakeEffectMaterial = (Material)Resources.Load("Materials/LakeEffectMaterial");
		effect.GetComponent<SpriteTextureLoader>().SetCustomMaterial(lakeEffectMaterial);
		
		effect.name = "Ripple1";
		effect.transform.position = GetWaterLine().transform.position;
		
		if (dir > 0f)
		{
			effect.transform.localScale = new UnityEngine.Vector3(-1f, 1f, 1f);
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
		isInTheWater = shouldAdd;
		
		if (isInTheWater)
		{
			yPositionForSortingInLake = positionY;
			
			float force = startPositionY - positionY;
			
			UnityEngine.Vector3 positionForSplashes = GetPositionForSplashes();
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
				if (!ItemShouldSink() && !(this is DraggableCharacter))
				{
					splashSoundAsset = "LightObjectDropSplash";
				}
				
				AudioManager.Play(
					AudioParams.Create(splashSoundAsset, null, 1f, false, 0f, 1f, 60f, 3f, 0f, 0f, 113f, "")
				);
				
				ParticleSystem particles = ParticleManager.addEffect(waterLine.gameObject, waterParticlesAsset, new UnityEngine.Vector2(0f, - 0.15f), 0);
				base.StartCoroutine(CleanupParticlesAfterDelay(particles, 2f));
			}
			
			if (base.GetComponent<ToggleRadio>())
			{
				base.GetComponent<ToggleRadio>().AddUnderWaterEffect();
			}
			
			// add new purple color
			if (this.ItemShouldSink() && base.GetComponent<DrinkContainerSurface>() != null && base.GetComponent<DrinkContainerSurface>().numberOfDrinkServings == 0)
			{
				base.GetComponent<DrinkContainerSurface>().RefillDrinkItem(new UnityEngine.Color(0.4f, 0.84f, 0.8f, 0.8f));
			}
			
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
			
			if (base.transform.GetComponent<ToggleRadio>())
			{
				base.transform.GetComponent<ToggleRadio>().RemoveUnderWaterEffect();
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
			waterLine.GetComponent<UnityEngine.SpriteRenderer>().sortingOrder = order + 1;
		}
	}
	
	/// <returns>
	/// Waterline game object
	/// </returns>
	public UnityEngine.GameObject GetWaterLine()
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

		float itemWidth = base.gameObject.GetComponent<UnityEngine.BoxCollider2D>().size.x;
		float itemHeight = base.gameObject.GetComponent<UnityEngine.BoxCollider2D>().size.y;
		
		UnityEngine.Vector2 waterLineCenter = (UnityEngine.Vector2)GetWaterLine().transform.position;
		
		UnityEngine.Vector3 waterLinePointLeft = new UnityEngine.Vector3(waterLineCenter.x - itemWidth * 0.5f, waterLineCenter.y, 0f);
		UnityEngine.Vector3 waterLinePointRight = new UnityEngine.Vector3(waterLineCenter.x + itemWidth * 0.5f, waterLineCenter.y, 0f);
		
		UnityEngine.Vector3 lakeTopPointLeft = new UnityEngine.Vector3(base.transform.position.x - itemWidth * 0.5f, base.transform.position.y + this.Center().y - this.ItemSize().y * 0.5f, 0f);
		UnityEngine.Vector3 lakeBottomPointRight = new UnityEngine.Vector3(base.transform.position.x + itemWidth * 0.5f, base.transform.position.y + this.Center().y - this.ItemSize().y * 0.5f, 0f);
		
		
		if (this.ItemShouldSink())
		{
			waterLineCenter = (UnityEngine.Vector2)base.transform.position;
			// Check if the middle point is inside the lake
			UnityEngine.Vector3 itemCenterPoint = new UnityEngine.Vector3(waterLineCenter.x, waterLineCenter.y - itemHeight * 0.5f - 0.2f, 0f);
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
			if (!this.PointIsInWater(lakeTopPointLeft, this.ItemShouldSink()))
			{
				isInTheLake = false;
			}
			if (!this.PointIsInWater(lakeBottomPointRight, this.ItemShouldSink()))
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
	private bool PointIsInWater(UnityEngine.Vector3 pos, bool underWater)
	{
		UnityEngine.RaycastHit2D[] hits = UnityEngine.Physics2D.RaycastAll(pos, new UnityEngine.Vector2(0f, 0f));
		bool success = false;
		
		foreach (UnityEngine.RaycastHit2D hitInfo in hits)
		{
			if (!underWater && ((UnityEngine.Component)hitInfo.collider).gameObject.GetComponent<LakeSurface>() != null || underWater && ((UnityEngine.Component)hitInfo.collider).gameObject.name == "BottomArea")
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
		if (base.transform.parent != null && ((UnityEngine.Component)base.transform.parent).gameObject.GetComponent<LakeSurface>() != null)
		{
			((UnityEngine.Component)base.transform.parent).gameObject.GetComponent<LakeSurface>().SortItems();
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
		yield return new UnityEngine.WaitForSeconds(secondsDelay);
		StartFloatingAnimation();
	}
	
	/// <param name="delta">
	/// Delta.
	/// </param>
	/// Rotates the while dragged in water.
	/// </summary>
	public void RotateWhileDraggedInWater(UnityEngine.Vector3 delta)
	{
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
					ParticleSystem particles = ParticleManager.addEffect(GetWaterLine().gameObject, particleAssetName, new UnityEngine.Vector2(0f, - 0.15f), 0);
					base.StartCoroutine(this.CleanupParticlesAfterDelay(particles, 2f));
					
					lastSplash = Time.time;
				}
			}
		}
		
		if (this.waterLine != null)
		{
			this.waterLine.transform.localScale = new UnityEngine.Vector3(Mathf.Abs(this.waterLine.transform.localScale.x), this.waterLine.transform.localScale.y, 1f);
		}
		
		if (Mathf.Abs(draggingSpeed) > 0.1f && ShouldRunAnimations())
		{
			this.SetupWaterLineWithSpriteName("Character_WaterLine_Drag_00");
			if (draggingSpeed > 0.000000f)
			{
				if (this.waterLine != null)
				{
					this.waterLine.transform.localScale = new UnityEngine.Vector3(Mathf.Abs(this.waterLine.transform.localScale.x) * - 1f, this.waterLine.transform.localScale.y, 1f);
				}
			}
			else if (this.waterLine != null)
			{
				this.waterLine.transform.localScale = new UnityEngine.Vector3(Mathf.Abs(this.waterLine.transform.localScale.x), this.waterLine.transform.localScale.y, 1f);
			}
		}
		else
		{
			this.SetupWaterLineWithSpriteName("Character_WaterLine_00");
		}
		
		if (this.waterLine != null)
		{
			this.waterLine.transform.eulerAngles = UnityEngine.Vector3.zero;
			UnityEngine.Vector3 waterLinePos = new UnityEngine.Vector3(this.waterLine.transform.position.x, this.GetYPositionForWaterLine(), 0f);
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
			transform.localEulerAngles = UnityEngine.Vector3.zero;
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
		float oldWaterLine = currentWaterLevel;
		currentWaterLevel = WaterLevelPosBasedOnPos(posY);
		
		if (oldWaterLine != currentWaterLevel)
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
		float waterLine10PercentAboveBottomOfItem = posY;
		waterLine10PercentAboveBottomOfItem -= ItemSize().y * 0.3f;
		waterLine10PercentAboveBottomOfItem += Center().y;
	
		return waterLine10PercentAboveBottomOfItem;
	}
	
	/// <param name="posY">
	/// Position y.
	/// </param>
	/// Forces the current water level.
	/// </summary>
	public void ForceCurrentWaterLevel(float posY)
	{
		float oldWaterLine = currentWaterLevel;
		currentWaterLevel = posY;
		
		if (oldWaterLine != currentWaterLevel)
		{
			UpdateWaterLineScaleAndPosition();
		}
	}
	
	/// <summary>
	/// Updates the width of the water line based on child items currently placed in the container
	/// </summary>
	public void UpdateWaterLineScaleAndPosition()
	{
		UpdateWaterLineScaleAndPosition(null, null, UnityEngine.Vector3.zero);
	}
	
	/// <summary>
	/// Updates the width of the water line based on child items currently placed in the container
	/// </summary>
	public void UpdateWaterLineScaleAndPosition(DraggableItem ignoreItem, DraggableItem futureItem, UnityEngine.Vector3 positionForFutureItem)
	{
		if (this.waterLine == null)
		{
			return;
		}
		
		bool wasAnimatingFloatAnim = false;
		
		// if this container is animating, cancel the animation and adjust the original position accordingly
		if (this.animationController != null)
		{
			UnityEngine.Vector3 originalPosition = base.transform.position;
			wasAnimatingFloatAnim = this.animationController.IsRunningFloatAnim();
			if (wasAnimatingFloatAnim)
			{
				originalPosition = this.animationController.GetPositionBeforeFloating();
			}
			
			this.animationController.CancelFloatAnim();
			base.transform.position = originalPosition;
		}
		
		UnityEngine.Vector2 waterLineScaleAndXPos = this.GetWaterLineScaleAndXPos(ignoreItem, futureItem, positionForFutureItem);
		
		waterLine.transform.localScale = new UnityEngine.Vector3(waterLineScaleAndXPos.x, 1f, 1f);
		float targetXPos = waterLineScaleAndXPos.y;
		UnityEngine.Debug.DrawLine(new UnityEngine.Vector3(targetXPos, this.currentWaterLevel + 1f, 0f), new UnityEngine.Vector3(targetXPos, this.currentWaterLevel - 1f, 0f), UnityEngine.Color.red);
		UnityEngine.Debug.DrawLine(new UnityEngine.Vector3(targetXPos - 0.5f, this.currentWaterLevel, 0f), new UnityEngine.Vector3(targetXPos + 0.5f, this.currentWaterLevel, 0f), UnityEngine.Color.green);

		UnityEngine.Vector3 waterLinePos = new UnityEngine.Vector3(targetXPos, this.GetYPositionForWaterLine(), 0f);
		waterLine.transform.position = waterLinePos;
		
		if (wasAnimatingFloatAnim && this.animationController != null && ShouldRunAnimations())
		{
			this.animationController.RunFloatAnimation(this);
		}
	}
	
	private float GetYPositionForWaterLine()
	{
		return this.currentWaterLevel + 0.18f;
	}
	
	private UnityEngine.Vector2 GetWaterLineScaleAndXPos(DraggableItem ignoreItem, DraggableItem futureItem, UnityEngine.Vector3 positionForFutureItem)
	{
		// The base of the container
		float leftSideX = base.transform.position.x - base.GetComponent<UnityEngine.BoxCollider2D>().size.x * 0.5f;
		float rightSideX = base.transform.position.x + base.GetComponent<UnityEngine.BoxCollider2D>().size.x * 0.5f;
		
		// Walk through the children of the container to see how big the water line must be.
		DraggableItem[] allItems = base.GetComponentsInChildren<DraggableItem>();
		foreach (var item in allItems)
		{
			if (item == ignoreItem)
			{
				continue;
			}
			
			UnityEngine.Vector3 position = item.transform.position;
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
		float halfLeftWidth = (base.transform.position.x - leftSideX);
		float halfRightWidth = (rightSideX - base.transform.position.x);
		
		float totalWidth = halfLeftWidth + halfRightWidth;

		float maxWidth = waterLineWidth * 3f;
		float minWidth = waterLineWidth * 0.8f;		// Don't allow a width of 0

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
		float newXPos = base.transform.position.x - halfLeftWidth + (totalWidth * 0.5f);
		
		return new UnityEngine.Vector2(scaleAmount, newXPos);
	}

	private UnityEngine.Vector3 GetPositionForSplashes()
	{
		UnityEngine.Vector2 waterLineScaleAndXPos = this.GetWaterLineScaleAndXPos(null, null, UnityEngine.Vector3.zero);
		float targetXPos = waterLineScaleAndXPos.y;
		UnityEngine.Debug.DrawLine(new UnityEngine.Vector3(targetXPos, this.currentWaterLevel + 1f, 0f), new UnityEngine.Vector3(targetXPos, this.currentWaterLevel - 1f, 0f), UnityEngine.Color.red);

		UnityEngine.Vector3 positionForSplashes = new UnityEngine.Vector3(targetXPos, this.GetYPositionForWaterLine(), 0f);
		return positionForSplashes;
	}
	
	/// <param name="system">
	/// Particle System, retrieved using ParticleManager.addEffect
	/// </param>
	/// <param name="delay">
	/// Delay.
	/// </param>
	/// Cleanup particle effects after the delay, if they still exist
	/// </summary>
	private  IEnumerator CleanupParticlesAfterDelay(UnityEngine.ParticleSystem system, float delay)
	{
		yield return new UnityEngine.WaitForSeconds(delay);
		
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
			waterLine.transform.eulerAngles = UnityEngine.Vector3.zero;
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
		
		if (base.gameObject.GetComponent<ContainerSurface>() == null && base.gameObject.GetComponent<StackableSurface>() == null)
		{
			return shouldSink;
		}
		
		// If this is a container, check if it can be filled
		// Normally plastic container and cups can hold stuff so that they float
		// If this container has other items in it, it should sink to the bottom of the lake, so that you don't see those items
		
		bool containsOverflowItems = false;
		
		foreach (GeneralItem item in base.gameObject.GetComponent<Surface>().ItemsOnSurface)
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
		yPositionForSortingInLake = base.transform.position.y;
	}
	
	/// <param name="itemPosition">
	/// Item position.
	/// </param>
	/// Updates the sorting layer of the item.
	/// </summary>
	public override void UpdateSortingLayer(float itemPosition)
	{
		UnityEngine.Bounds itemBoundsOnShelf = this.BoundsForRotation(base.transform.eulerAngles.z);
		float itemBottomY = itemPosition - itemBoundsOnShelf.extents.y + this.Center().y;
		
		if (this.isInTheWater && !this.ItemShouldSink() && this.GetWaterLine() != null && this.GetWaterLine().GetComponent<UnityEngine.SpriteRenderer>() != null)
		{
			itemBottomY = this.currentWaterLevel;
		}
		
		UnityEngine.Vector3 spritePos = new UnityEngine.Vector3(base.transform.position.x, itemBottomY, base.transform.position.z);
			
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
