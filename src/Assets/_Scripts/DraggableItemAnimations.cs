/*
 * Drives the tweened movement of a draggable item with HOTween. This covers the pickup scale-up
 * and follow tween, drops onto surfaces with a bounce or a water dip, two-phase drops into
 * containers, placement in hands and on heads, eating, and a looping float on water. Each kind of
 * motion lives in its own Sequence field, and most Run or Put methods first stop the float loop
 * and the sequence they are about to replace. Drops and placements record their end point in
 * localAnimationTargetPosition so CancelAllAnimations can snap an interrupted item into place.
 * Completion callbacks read the item and surface from the tween's parameter array and then hand
 * control to the surface or item.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class DraggableItemAnimations : MonoBehaviour 
{	
	/// <summary>
	/// Pickup growth, trash-can shrink and eating all use this one sequence. CancelScaleAnim nulls
	/// it, and RestoreScale reads that null as nothing to wait for.
	/// </summary>
	protected Sequence scaleSequence;
	private Sequence bounceSequence;
	private Sequence fallDownSequence;
	private Sequence generalMoveSequence;
	private Sequence eatAnim;
	private Sequence floatSequence;
	private Sequence waterLineFloatSequence;
	private Sequence rotationFloatSequence;
	private Tweener restoreScaleAction;
	/// <summary>
	/// World point given to the last SetupAnimationToPoint call; WillAnimateTo returns it even
	/// after the tween is killed.
	/// </summary>
	private Vector3 animateTo;
	/// <summary>
	/// Paused tween toward the drag point. AnimateDragStart plays it after the pickup delay, and
	/// CancelAnimateDragStart kills it.
	/// </summary>
	private Tweener animationToPoint;
	/// <summary>
	/// End point of the latest drop, container, lie-down, move, hand or hat placement, in the local
	/// space of the surface or parent the item moves under.
	/// </summary>
	private Vector3 localAnimationTargetPosition;

	/// <summary>
	/// Set when floating starts and zeroed by CancelFloatAnim; as a Vector2 it keeps only x and y.
	/// </summary>
	private Vector2 positionBeforeFloating;
	/// <summary>
	/// True while a trash-can or eating shrink is in place; only CancelScaleAnim clears it.
	/// </summary>
	private bool isScalingDown = false;

	/// <summary>
	/// Stops every tween this component owns. The position fix-ups come first because they test
	/// whether the eat, fall or move sequences are still unfinished, and the kills below end them.
	/// </summary>
	public void CancelAllAnimations(DraggableItem item)
	{
		CancelAnimateDragStart();

		// unparent item if it is being eaten
		if(eatAnim != null && ! eatAnim.isComplete)
		{
			item.transform.parent = null;
		}

		// reset position as to avoid bugs where item is placed out of alignment with other items
		// when being put away
		if(fallDownSequence != null && ! fallDownSequence.isComplete)
		{
			// Snapping to the stored end point before the kill leaves the item where the
			// unfinished fall or move would have placed it.
			item.transform.localPosition = localAnimationTargetPosition;
		}
		else if (generalMoveSequence != null && ! generalMoveSequence.isComplete)
		{
			item.transform.localPosition = localAnimationTargetPosition;
		}
		// kill all anim
		if(fallDownSequence != null)
		{
			fallDownSequence.Kill();
		}
		if(bounceSequence != null)
		{
			bounceSequence.Kill();
		}
		if(generalMoveSequence != null)
		{
			generalMoveSequence.Kill();
		}
		if(animationToPoint != null)
		{
			animationToPoint.Kill();
		}
		if(eatAnim != null)
		{
			eatAnim.Kill();
		}
		CancelFloatAnim();
		CancelScaleAnim();
	}

	/// <summary>
	/// Killing and nulling both scale tweens means RestoreScale takes its no-sequence branch the
	/// next time it runs.
	/// </summary>
	public void CancelScaleAnim()
	{
		isScalingDown = false;
		if(scaleSequence != null)
		{
			scaleSequence.Kill();
		}
		scaleSequence = null;
		if(restoreScaleAction != null)
		{
			restoreScaleAction.Kill();
		}
		restoreScaleAction = null;
	}

	/// <summary>
	/// Stops motion but leaves scale and any eat tween running; unlike CancelAllAnimations it does
	/// not snap the position.
	/// </summary>
	public void CancelBounceMoveAndFalldownAnims()
	{
		if(bounceSequence != null)
		{
			bounceSequence.Kill();
		}
		if(generalMoveSequence != null)
		{
			generalMoveSequence.Kill();
		}
		if(fallDownSequence != null)
		{
			fallDownSequence.Kill();
		}
		CancelFloatAnim();
		CancelAnimateDragStart();
	}

	public void CancelFallDownAnim()
	{
		if(fallDownSequence != null)
		{
			fallDownSequence.Kill();
		}
	}

	public void CancelBounceAnim()
	{
		if(bounceSequence != null)
		{
			bounceSequence.Kill();
		}
	}

	/// <summary>
	/// Nulling the three looping sequences is what makes IsRunningFloatAnim return false
	/// afterwards.
	/// </summary>
	public void CancelFloatAnim()
	{
		if (floatSequence != null) 
		{
			floatSequence.Kill ();
		}
		if (waterLineFloatSequence != null)
		{
			waterLineFloatSequence.Kill ();
		}
		if (rotationFloatSequence != null)
		{
			rotationFloatSequence.Kill ();
		}

		floatSequence=null;
		waterLineFloatSequence=null;
		rotationFloatSequence=null;

		positionBeforeFloating=Vector3.zero;
	}

	/// <summary>
	/// Drops to 0.2 below targetPosY in 0.15 s, rises to 0.1 below in 0.07 s and falls back in 0.07
	/// s, all in world space. The x and z values are captured at call time, so with targetPosY = 3
	/// the item ends at y = 2.8.
	/// </summary>
	public void RunBounceAnimation(DraggableItem item, float targetPosY)
	{
		CancelFloatAnim ();

		if (bounceSequence != null) 
		{
			bounceSequence.Kill ();
		}

		bounceSequence=new Sequence ();
		float dt = 0.15f;
		bounceSequence.Append (HOTween.To (
			item.transform, dt, new TweenParms ()
				.Prop ("position", new Vector3 (item.transform.position.x, targetPosY - 0.2f, item.transform.position.z))
				.Ease (EaseType.EaseInSine)));
		bounceSequence.Append (HOTween.To (
			item.transform, 0.07f, new TweenParms ()
				.Prop ("position", new Vector3 (item.transform.position.x, targetPosY - 0.1f, item.transform.position.z))
				.Ease (EaseType.EaseOutSine)));
		bounceSequence.Append (HOTween.To (
			item.transform, 0.07f, new TweenParms ()
				.Prop ("position", new Vector3 (item.transform.position.x, targetPosY - 0.2f, item.transform.position.z))
				.Ease (EaseType.EaseInSine)));
		// The drop sound plays only for an item being carried by the pointer, with the first
		// step's length passed as the last argument.
		if(item.isBeingDragged)
		{
			AudioHelper.playEventSound(item.transform, AudioParams.SoundEvents.dropDown, item.audioType, false, dt);
		}

		// Ice balls get a splash effect on every bounce or fall, whatever surface they land on.
		CheckIcecreamSplat (item);
		
		bounceSequence.Play();
	}

	/// <summary>
	/// Moves the item in the target surface's local space onto (targetPosX, targetPosY). With
	/// withBounce it overshoots by dy and then settles; on a lake the overshoot becomes a dip below
	/// the landing line, or a sink to the bottom. Sorting runs before the tween so layering is
	/// right while the item falls.
	/// </summary>
	public void RunFallDownAnimation(DraggableItem item, float targetPosY, float targetPosX, bool withBounce, Surface targetSurface)
	{
		CancelFloatAnim();

		// update sorting layer
		if(targetSurface is ChairSurface
		|| targetSurface is TabletopSurface
		|| targetSurface is StackableSurface
		|| targetSurface is SidewalkSurface)
		{
			// update z index based on all items
			targetSurface.SortItems();
		}
		else if(targetSurface is ShelfSurface)
		{
			// A shelf sorts using the landing y. A lake sets the layer from the water-level
			// position for that y and re-sorts whatever is stacked on the item. Any other surface
			// just takes a layer from targetPosY.
			targetSurface.SortItems(item, targetPosY);
		}
		else if(targetSurface is LakeSurface)
		{
			item.UpdateSortingLayer(item.WaterLevelPosBasedOnPos(targetPosY));
			if(item.GetComponent<Surface>() != null)
			{
				item.GetComponent<Surface>().SortItems();
			}
		}
		else
		{
			item.UpdateSortingLayer(targetPosY);
		}

		if(fallDownSequence != null)
		{
			fallDownSequence.Kill();
		}

		// The target keeps the item's current world z and is converted into the surface's local
		// space, the space these tweens animate in.
		localAnimationTargetPosition = targetSurface.transform.InverseTransformPoint(new Vector3(targetPosX, targetPosY, item.transform.position.z));

		Vector3 newPosition = localAnimationTargetPosition;

		fallDownSequence = new Sequence(
			new SequenceParms().OnComplete(FinishedFallDownAnimation, item, targetSurface));

		float dt = 0.2f;
		float bounceTime = 0.1f;
		float settleTime = 0.1f;
		// The overshoot grows with fall distance but is held to 0.1 to 0.3. Falling from y = 5 to
		// 2 gives (2 - 5) * -0.1 = 0.3; from 2.5 to 2 gives 0.05, raised to 0.1; a rising item
		// also gets 0.1.
		float dy = Mathf.Clamp((targetPosY - item.transform.position.y) * -0.1f, 0.1f, 0.3f);

		if(targetSurface is LakeSurface)
		{
			// On water the bounce goes downward: falling from 5 to 2 gives 0.9, within 0.2 to 2.8,
			// negated to -0.9.
			dy = Mathf.Clamp((targetPosY - item.transform.position.y) * -0.3f, 0.2f, 2.8f);
			dy *= -1;

			// SHRINK BIG STUFF
			float referenceHeight = 4.7f;
			// Taller items dip deeper. A 2.35-tall item gives a factor of 0.5, which turns -0.9
			// into -0.45; the factor is held to 0.3 to 1.2.
			float sizeFactor = item.ItemSize().y / referenceHeight;

			sizeFactor = Mathf.Clamp(sizeFactor, 0.3f, 1.2f);

			dy *= sizeFactor;

			float targetFallY = targetPosY + dy;
			// Asks the lake for the nearest allowed y at the dip depth, from the item's center and
			// lower edge, then converts from center back to pivot.
			float closestY = ((LakeSurface)targetSurface).
					ClosestYPositionWithinSurface(targetPosX,
					targetFallY + item.Center().y,
					targetFallY + item.Center().y - item.ItemSize().y * 0.5f,
					item.ItemSize().x);
			closestY -= item.Center().y;

			// If the dip would pass below what the lake allows at this x, a shallow dip of 0.1 is
			// used instead.
			if(targetPosY + dy < closestY)
			{
				dy = -0.1f;
			}

			// set how long the item will be inside of the water (target pos y should be the change)
			bounceTime = Mathf.Clamp (dy * -1 * 0.3f, 0.1f, 0.5f);
			// With dy = -0.45 the dip takes 0.135 s and the settle takes 0.108 s; deeper dips are
			// capped at 0.5 s.
			settleTime = bounceTime * 0.8f;
			
			//check if the item hits the bottom.
			if (item.ItemShouldSink()) 
			{
				// A sinking item probes 2.5 below the landing point for the lake bottom and rests
				// with its center half its height above it. dy becomes the whole drop from the
				// landing line to there.
				float sinkPosY = targetPosY - 2.5f;
				float bottomPosY = ((LakeSurface)targetSurface).ClosestBottomPosition (new Vector2 (targetPosX, sinkPosY));
				bottomPosY += item.ItemSize ().y * 0.5f;

				sinkPosY = bottomPosY;
				dy = sinkPosY - targetPosY;
					
				bounceTime = 0.5f;
				settleTime = 0.1f;
				// The settle step now ends at the bottom instead of back at the landing line, so
				// the item stays sunk.
				newPosition = targetSurface.transform.InverseTransformPoint (new Vector3 (targetPosX, targetPosY + dy, 0));

				float itemSize = item.ItemSize().y;
				float tempItemSize = itemSize;
				if(item.GetComponent<Surface>() != null)
				{
					tempItemSize = item.GetComponent<Surface>().CalculateTotalHeight();
				}

				// A container back-side child replaces the height used for the lower edge, can
				// raise the total height, and shifts targetPosY by its local y.
				if(item.gameObject.GetComponentInChildren<ContainerBackSide>() != null)
				{
					itemSize = item.gameObject.GetComponentInChildren<ContainerBackSide>	 ().gameObject.GetComponent<SpriteRenderer>().bounds.size.y;
					targetPosY += item.gameObject.GetComponentInChildren<ContainerBackSide>().gameObject.transform.localPosition.y;
					if(itemSize > tempItemSize)
					{
						tempItemSize = itemSize;
					}
				}


				// Water level is the sunk position's lower edge, raised by the tallest of item
				// height, stacked-surface height or back-side sprite height, plus 0.1.
				float currentWaterLevel = targetPosY - itemSize * 0.5f + dy + tempItemSize + 0.1f;
				item.ForceCurrentWaterLevel(currentWaterLevel);
			}
			else
			{
				// A floating item takes its water level from the landing y.
				item.SetCurrentWaterLevelBasedOnPos(targetPosY);
			}
		}

		if (withBounce) 
		{

			// DidHitSurface fires when the item reaches the landing line; on a lake it adds the
			// item to the water with the fall's start and end heights.
			fallDownSequence.Append (
				HOTween.To (
					item.transform,
					dt,
					new TweenParms ()
					.Prop ("localPosition", localAnimationTargetPosition)
					.Ease (EaseType.EaseInSine)
					.OnComplete (DidHitSurface, item, targetSurface, item.transform.position.y, targetPosY)));		

			// AfterBounce1 fires at the top of the overshoot or the bottom of the dip, which is
			// where a jar on a lake gets filled.
			fallDownSequence.Append (
				HOTween.To (
					item.transform,
					bounceTime,
					new TweenParms ()
					.Prop ("localPosition", new Vector3 (localAnimationTargetPosition.x, localAnimationTargetPosition.y + dy, localAnimationTargetPosition.z))
					.Ease (EaseType.EaseOutSine)
					.OnComplete (AfterBounce1, item, targetSurface, targetPosY)));

			fallDownSequence.Append (
				HOTween.To (
					item.transform,
					settleTime,
					new TweenParms ()
					.Prop ("localPosition", newPosition)
					.Ease (EaseType.EaseInSine)));
		}
		else
		{
			fallDownSequence.Append (
				HOTween.To (
					item.transform,
					dt,
					new TweenParms ()
					.Prop ("localPosition", localAnimationTargetPosition)
					.Ease (EaseType.EaseInSine)));
		}
		if(item.isBeingDragged)
		{
			AudioHelper.playEventSound(item.transform, AudioParams.SoundEvents.dropDown, item.audioType, false, dt);
		}

		CheckIcecreamSplat (item);

		fallDownSequence.Play();
	}

	void CheckIcecreamSplat(DraggableItem item)
	{
		if (item is DraggableIceBall) 
		{
			ParticleSystem splashParticles = ParticleManager.addEffect (item.gameObject, "LakeSplashParticles", new Vector2 (0, 0), item.eatParticlesColor, -1);
			StartCoroutine (CleanupParticlesAfterDelay (splashParticles, 2.0f));
		}
	}

	/// <summary>
	/// Removes the splash once it has had time to play. The coroutine belongs to this component, so
	/// Unity stops it if this GameObject is destroyed or deactivated first.
	/// </summary>
	IEnumerator CleanupParticlesAfterDelay(ParticleSystem system, float delay)
	{
		yield return new WaitForSeconds (delay);

		system.Stop ();
		Destroy (system.gameObject);
	}

	void DidHitSurface(TweenEvent data)
	{
		DraggableItem item = (DraggableItem)data.parms[0];
		Surface targetSurface = (Surface)data.parms[1];
		float fromY = (float)data.parms[2];
		float toY = (float)data.parms[3];

		if(targetSurface is LakeSurface)
		{
			item.AddToWater(true, fromY, toY);
		}
	}

	void AfterBounce1(TweenEvent data)
	{
		DraggableItem item = (DraggableItem)data.parms[0];
		Surface targetSurface = (Surface)data.parms[1];

		if(targetSurface is LakeSurface)
		{
			if(item is DraggableJar)
			{
				((DraggableJar)item).FillJar();
			}
		}
	}

	/// <summary>
	/// Runs when the whole fall ends: non-lake surfaces re-sort only now that the item has arrived,
	/// and then the item is told it has landed.
	/// </summary>
	void FinishedFallDownAnimation(TweenEvent data)
	{
		DraggableItem item = (DraggableItem)data.parms[0];
		Surface targetSurface = (Surface)data.parms[1];
		if(!(targetSurface is LakeSurface))
		{
			targetSurface.SortItems();
		}
		else
		{
			// sort items must be avoided on lake surface at it changes the local position of the item before the surface has been updated in the item.
			//static order in layer befor animation
		}
		item.FinishedFallDownToSurface(targetSurface, false);
	}



	/// <summary>
	/// First phase of a container drop. The item is reparented and registered with the container at
	/// once, then moves on order 15000 to a point just above the top edge;
	/// RunAddToContainerAnimationPart2 lets it fall in.
	/// </summary>
	public void RunAddToContainerAnimation(DraggableItem item, float finalTargetPosY, float finalTargetPosX, ContainerSurface targetSurface)
	{
		CancelFloatAnim();

		if(fallDownSequence != null)
		{
			fallDownSequence.Kill();
		}

		// Bounds use the rotation the item will have inside the container. The hover point is 0.2
		// above the top edge plus half the item's height.
		Bounds originalBounds = item.BoundsForRotation(item.rotationInContainer);
		// initial target pos is above surface
		float targetPosY = targetSurface.TopEdge() + 0.2f + originalBounds.extents.y;

		// update sorting order
		item.transform.parent = targetSurface.gameObject.transform;
		targetSurface.AddToSurface(item, finalTargetPosY);
		item.SetOrderInLayer(15000);

		// make sure the x position is within the container
		if(!(targetSurface is VaseContainerSurface)
		   && !(targetSurface is TrashCanSurface))
		{
			// Keeps the item inside the side walls. With walls at 0 and 4 and a half-width of 0.5,
			// x = 0.2 becomes 0.5 and x = 3.8 becomes 3.5; vases and trash cans skip this.
			if(finalTargetPosX - originalBounds.extents.x < targetSurface.LeftEdge())
			{
				finalTargetPosX = targetSurface.LeftEdge() + originalBounds.extents.x;
			}
			else if (finalTargetPosX + originalBounds.extents.x > targetSurface.RightEdge())
			{
				finalTargetPosX = targetSurface.RightEdge() - originalBounds.extents.x;
			}
		}

		// calculate the real target as a transform in local space, because we do animation in local space
		Vector3 targetPosition = new Vector3(finalTargetPosX, targetPosY, item.transform.position.z);
		targetPosition = targetSurface.transform.InverseTransformPoint(targetPosition);
		
		Vector3 finalTargetPosition = new Vector3(finalTargetPosX, finalTargetPosY, item.transform.position.z);
		finalTargetPosition = targetSurface.transform.InverseTransformPoint(finalTargetPosition);
		// The final position, not the hover point, is stored, so an interrupted drop snaps into
		// the container.
		localAnimationTargetPosition = finalTargetPosition;


		// create tweens
		fallDownSequence = new Sequence(
			new SequenceParms().OnComplete(RunAddToContainerAnimationPart2, targetSurface, finalTargetPosition, item));

		fallDownSequence.Append(
			HOTween.To(
				item.transform, 
				0.2f,
				new TweenParms()
				.Prop("localPosition", targetPosition)
				.Ease(EaseType.EaseInSine)));


		// run animation
		fallDownSequence.Play();
	}

	/// <summary>
	/// Second phase: SortItems replaces the temporary order of 15000, then the item falls for 0.2 s
	/// to its final spot. Most containers add a 0.1 bounce, while a trash can shrinks the item
	/// instead.
	/// </summary>
	public void RunAddToContainerAnimationPart2(TweenEvent data)
	{
		ContainerSurface targetSurface = (ContainerSurface)data.parms[0];
		Vector3 finalTargetPosition = (Vector3)data.parms[1];
		DraggableItem item = (DraggableItem)data.parms[2];

		// sort layers before running animation part 2
		targetSurface.SortItems();

		// another animation fall down
		if(fallDownSequence != null)
		{
			fallDownSequence.Kill();
		}
		fallDownSequence = new Sequence(
			new SequenceParms().OnComplete(FinishedAddToContainerAnimation, targetSurface, item));
		
		fallDownSequence.Append(
			HOTween.To(
				item.transform, 
				0.2f,
				new TweenParms()
				.Prop("localPosition", finalTargetPosition)
				.Ease(EaseType.EaseInSine)));
		if(! (targetSurface is TrashCanSurface))
		{
			// bounce
			fallDownSequence.Append(
				HOTween.To(
					item.transform, 
					0.07f,
					new TweenParms()
					.Prop("localPosition", new Vector3(finalTargetPosition.x, finalTargetPosition.y + 0.1f, finalTargetPosition.z))
					.Ease(EaseType.EaseOutSine)));
			
			fallDownSequence.Append(
				HOTween.To(
					item.transform, 
					0.07f,
					new TweenParms()
					.Prop("localPosition", finalTargetPosition)
					.Ease(EaseType.EaseInSine)));
		}
		else
		{
			// Only x is scaled, to fit 80 percent of the can's box width. A width of 2 and an item
			// 3.2 wide give 1.6 / 3.2 = 0.5; a wide enough can leaves the factor at 1.
			CancelScaleAnim();
			
			//max width is canWidth * 80%
			float possibleWidth = targetSurface.Box.size.x * 0.8f;
			
			//what to scale item.x with to make it as big as possible
			float amount = possibleWidth / item.ItemSize().x;
			if(amount > 1f)
			{
				//only scale down
				amount = 1f;
			}
			
			// Stays true until FinishedAddToContainerAnimation cancels the scale.
			isScalingDown = true;
			
			scaleSequence = new Sequence();
			scaleSequence.Append(
				HOTween.To(
					item.transform,
					0.1f,
					new TweenParms()
					.Prop("localScale", new Vector3(amount, 1, 1))
					.Ease(EaseType.EaseInSine)));
			
			scaleSequence.Play();
		}
		


		
		// run animation
		fallDownSequence.Play();

		if(item.isBeingDragged)
		{
			AudioHelper.playEventSound(item.transform, AudioParams.SoundEvents.dropDown, item.audioType, false, 0.1f);
		}
		
	}

	private void FinishedPutInHandAnimation(TweenEvent data)
	{
		CharacterHandSurface target = (CharacterHandSurface)data.parms[0];
		DraggableItem item = (DraggableItem)data.parms[1];
		target.DidFinishAddingItem(item);
	}

	/// <summary>
	/// Clears the shrink flag and tween before the container is told the item has arrived.
	/// </summary>
	private void FinishedAddToContainerAnimation(TweenEvent data)
	{
		CancelScaleAnim();

		ContainerSurface target = (ContainerSurface)data.parms[0];
		DraggableItem item = (DraggableItem)data.parms[1];
		target.DidFinishAddingItem(item);
	}
	
	/// <summary>
	/// Targets the left end of the bed collider at its center height, shifted right by the item's
	/// height. The tween drives world position; the stored local target is used only for snapping
	/// after a cancel, and no completion callback is attached.
	/// </summary>
	public void RunLieDownAnimation(DraggableItem item, BedSurface targetSurface)
	{
		CancelFloatAnim();
		
		if(fallDownSequence != null)
		{
			fallDownSequence.Kill();
		}

		// calculate edges of surface
		Vector3 originalSurfacePosition = targetSurface.transform.position;
		Vector2 surfaceCenter = targetSurface.GetComponent<BoxCollider2D>().center;
		float surfaceWidth = targetSurface.GetComponent<BoxCollider2D>().size.x;
		float leftEdge = originalSurfacePosition.x + surfaceCenter.x - surfaceWidth * 0.5f + item.ItemSize().y;
		float topEdge = originalSurfacePosition.y + surfaceCenter.y;
		Vector3 targetPosition = new Vector3(leftEdge, topEdge, 0);
		localAnimationTargetPosition = targetSurface.transform.InverseTransformPoint(targetPosition);

		fallDownSequence = new Sequence();
		fallDownSequence.Append(
			HOTween.To(
				item.transform, 
				0.2f,
				new TweenParms()
				.Prop("position", targetPosition)
				.Ease(EaseType.EaseInSine)));

		fallDownSequence.Play();
	}
	
	/// <summary>
	/// The stored local target is taken relative to the parent, so an item with no parent is left
	/// where it is.
	/// </summary>
	public void RunMoveToPositionAnimation(DraggableItem item, Vector3 position)
	{
		//if item is not yet on a surface don't move it
		if (item.transform.parent == null) 
		{
			return;
		}

		CancelFloatAnim();
		
		if(fallDownSequence != null)
		{
			fallDownSequence.Kill();
		}
		
		localAnimationTargetPosition = item.transform.parent.InverseTransformPoint(position);

		fallDownSequence = new Sequence();
		fallDownSequence.Append(
			HOTween.To(
				item.transform, 
				0.2f,
				new TweenParms()
				.Prop("position", position)
				.Ease(EaseType.EaseInSine)));
		
		fallDownSequence.Play();
	}
	
	/// <summary>
	/// Collisions are turned off, then the item moves for 0.4 s to the mouth point (head-local,
	/// converted to world) and straightens in 0.1 s, while shrinking to zero over the same 0.4 s.
	/// DidEatFoodItem destroys it when the move sequence ends.
	/// </summary>
	public void EatItem(DraggableItem item, CharacterHeadSurface targetSurface)
	{
		CancelFloatAnim();
		
		TravelObjectsHandler.Instance.ThrewAwayItem(item);
		
		item.transform.collider2D.enabled = false;
		
		// calculate real target from mouth position
		Vector3 target = targetSurface.mouthPosition;
		target = targetSurface.transform.TransformPoint(target);
		
		// create tweens
		if(eatAnim != null)
		{
			eatAnim.Kill();
		}
		eatAnim = new Sequence(
			new SequenceParms().OnComplete(DidEatFoodItem, item));
		
		eatAnim.Append(
			HOTween.To(
				item.transform, 
				0.4f,
				new TweenParms()
				.Prop("position", target)
				.Ease(EaseType.EaseInOutSine)));
	
		eatAnim.Append(
			HOTween.To(
				item.transform, 
				0.1f,
				new TweenParms()
				.Prop("rotation", Quaternion.identity)));
		
		// run animation
		eatAnim.Play();
		
		
		// scale down animation.
		CancelScaleAnim();
		
		// Drag-start is stopped too, so its delayed ScaleUp cannot restart growth while the item
		// shrinks.
		CancelAnimateDragStart();
		
		isScalingDown = true;
		
		scaleSequence = new Sequence();
		scaleSequence.Append(
			HOTween.To(
				item.transform,
				0.4f,
				new TweenParms()
				.Prop("localScale", Vector3.zero)
				.Ease(EaseType.EaseInOutSine)));
		scaleSequence.Play();


		
		// AUDIO
		string chewType = "characterChew";
		if (item.chewAudioType == GeneralItem.ChewAudioType.chrispy) 
		{
			chewType = "characterChewCrispy";		
		}
		if (item.chewAudioType == GeneralItem.ChewAudioType.sloppy) 
		{
			chewType = "characterChewSloppy";		
		}
		if (item.chewAudioType != GeneralItem.ChewAudioType.silent) 
		{
			// Sounds already playing on the item stop before the chew sound starts on the head;
			// crispy and sloppy pick their own clip, and silent plays none.
			AudioHelper.StopClipsInTransform(item.transform);
			AudioManager.Play(AudioParams.Create(chewType, targetSurface.transform, 0.3f, false, 0f, 1f, 100f, 3f, 0f, 0f, 113f,string.Empty));
		}

		targetSurface.Eat(item.eatParticlesColor);
	}
	
	
	/// <summary>
	/// Every tween on the item is cleared before it is destroyed, so none keeps driving its
	/// transform.
	/// </summary>
	void DidEatFoodItem(TweenEvent data)
	{
		DraggableItem item = (DraggableItem)data.parms[0];
		CancelAllAnimations(item);
		Destroy(item.gameObject);
	}
	
	/// <summary>
	/// Reparents the item to a hand and moves it to the hand's item position plus offsetWhenHeld.
	/// The left hand mirrors the pose: rotation becomes 360 minus rotationWhenHeld unless
	/// doNotMirrorRotation is set, and the x offset is negated unless doNotMirrorXOffset is set.
	/// </summary>
	public void PutItemInHand(DraggableItem item, CharacterHandSurface targetSurface)
	{
		CancelFloatAnim();
		
		// store angle
		float angle = item.transform.eulerAngles.z;
		
		// update parent and z-index
		item.transform.parent = targetSurface.gameObject.transform;
		// Reapplies the world angle saved before reparenting, so the change of parent does not
		// turn the item.
		item.transform.eulerAngles = new Vector3(0, 0, angle);
		
		float offset = item.offsetWhenHeld.x;
		
		if(item.gameObject.GetComponent<StateChange>())
		{
			item.gameObject.GetComponent<StateChange>().showCharacterState();
		}
		
		// check hand to determine sprite position
		if(targetSurface.leftHand)
		{
			// Left-hand items are unflipped; only the right hand can set a negative x scale,
			// through StateChange.flipInRightHand.
			item.transform.localScale = Vector3.one;

			if (item.doNotMirrorRotation) 
			{
				item.RotateToAngle (item.rotationWhenHeld);
			}
			else 
			{
				item.RotateToAngle (360 - item.rotationWhenHeld);
			}

			if (! item.doNotMirrorXOffset) 
			{
				offset *= -1;
			}
		}
		else
		{

			if(item.gameObject.GetComponent<StateChange>() != null && item.gameObject.GetComponent<StateChange>().flipInRightHand)
			{
				item.transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			item.RotateToAngle(item.rotationWhenHeld);
		}
		
		targetSurface.AddToSurface(item, 0);
		
		// store current z-position
		float zPos = item.transform.localPosition.z; // the z position is always sorted by the surface
		
		// calculate new local anim position
		Vector3 tmpTargetPosition = targetSurface.itemPosition;
		// The surface has just set z for sorting; keeping it stops the tween from undoing that
		// order.
		tmpTargetPosition = new Vector3(tmpTargetPosition.x, tmpTargetPosition.y, zPos);
		
		// store target angle
		float targetSurfaceAngle = targetSurface.transform.localEulerAngles.z;
		// reset target angle to handle it not being zero when we want the zero position for the calculations
		targetSurface.gameObject.GetComponent<FollowLimb>().setStartAngleHard();
		
		// calculate real target from hand position
		Vector3 target = targetSurface.transform.TransformPoint(tmpTargetPosition);
		// apply offsetWhenHeld
		target = new Vector3(target.x + offset, target.y + item.offsetWhenHeld.y, target.z);
		// The offset is applied in world units while the hand is at its start angle, then
		// converted back to hand-local space for the tween. The hand's real angle is restored
		// right after.
		tmpTargetPosition = targetSurface.transform.InverseTransformPoint(target);	
		// reset angle
		targetSurface.transform.localEulerAngles = new Vector3(0, 0, targetSurfaceAngle);
		
		targetSurface.WillAddItemAtPosition(item, target);	
		
		// animate and set local target position if the positions aren't the same
		if(tmpTargetPosition != item.transform.localPosition)
		{
			// Reached only if the item is not already in place; an item already there finishes at
			// once. Here, FinishedPutInHandAnimation reports to the hand when the 0.2 s move ends.
			localAnimationTargetPosition = tmpTargetPosition;
			generalMoveSequence = new Sequence(
				new SequenceParms().OnComplete(FinishedPutInHandAnimation, targetSurface, item));
			
			generalMoveSequence.Append(
				HOTween.To(
					item.transform,
					0.2f,
					new TweenParms()
					.Prop("localPosition", tmpTargetPosition)
					.Ease(EaseType.EaseInOutSine)));
			
			generalMoveSequence.Play();
		}
		else
		{
			targetSurface.DidFinishAddingItem(item);
		}
		
		targetSurface.SortItems();
	}
	
	/// <summary>
	/// The hat works out its own local spot on the head; the move has no completion callback.
	/// </summary>
	public void PutHatOnHead(DraggableItem item, CharacterHeadSurface targetSurface)
	{
		CancelFloatAnim();
		
		// update parent and z-index
		item.transform.parent = targetSurface.gameObject.transform;
		targetSurface.AddToSurface(item, 0);
		
		// calculate local anim position
		Vector3 tmpTargetPosition = ((DraggableHat)item).LocalPositionOnHead(targetSurface);
		localAnimationTargetPosition = tmpTargetPosition;
		
		// animateee!
		generalMoveSequence = new Sequence();
		
		generalMoveSequence.Append(
			HOTween.To(
				item.transform, 
				0.2f,
				new TweenParms()
				.Prop("localPosition", tmpTargetPosition)
				.Ease(EaseType.EaseInOutSine)));
		
		generalMoveSequence.Play();
	}
	
	/// <summary>
	/// The target is the lower hat's pivot, raised by half this hat's height, plus
	/// generalOffsetFromCharacter, at the item's world z, converted to local space.
	/// </summary>
	public void PutHatOnAnotherHat(DraggableItem item, HatSurface targetSurface)
	{
		CancelFloatAnim();
		
		// update parent and z-index
		item.transform.parent = targetSurface.gameObject.transform;
		targetSurface.AddToSurface(item, 0);
		
		// calculate local anim position
		float zPos = item.transform.position.z;
		Vector2 offset = ((DraggableHat)item).generalOffsetFromCharacter;
		
		Vector3 target = targetSurface.gameObject.transform.position;
		target = new Vector3(target.x, target.y + item.ItemSize().y * 0.5f, zPos);
		target = new Vector3(target.x + offset.x, target.y + offset.y, zPos);
		target = targetSurface.transform.InverseTransformPoint(target);	
		localAnimationTargetPosition = target;
		
		// moves hat into place
		generalMoveSequence = new Sequence();
		
		generalMoveSequence.Append(
			HOTween.To(
				item.transform,
				0.2f,
				new TweenParms()
				.Prop("localPosition", target)
				.Ease(EaseType.EaseInOutSine)));
		
		generalMoveSequence.Play();
	}
	
	/// <summary>
	/// Bounds are read before reparenting. The item then falls from its current x, with a bounce,
	/// to the stack's top edge plus yOffset and half its height.
	/// </summary>
	public void PutOnStackableSurface(DraggableItem item, StackableSurface targetSurface)
	{
		CancelFloatAnim();
		
		// update parent and z-index
		Bounds originalBounds = item.BoundsOnSurface(targetSurface);
		
		item.transform.parent = targetSurface.gameObject.transform;
		targetSurface.AddToSurface(item, 0);
		
		// calculate target position
		float offset = targetSurface.yOffset;
		float targetPosY = targetSurface.TopEdge() + offset + originalBounds.extents.y;
		
		// fall down, avoid jumping to the correct y position and opens for animations
		RunFallDownAnimation(item, targetPosY, item.transform.position.x, true, targetSurface);
	}

	/// <summary>
	/// Started by name so CancelAnimateDragStart can stop it with StopCoroutine(string), which only
	/// stops coroutines started by name.
	/// </summary>
	public void RunAnimateDragStart(DraggableItem item)
	{
		StartCoroutine("AnimateDragStart", item);
	}
	public void CancelAnimateDragStart()
	{
		StopCoroutine("AnimateDragStart");
		if(animationToPoint != null)
		{
			animationToPoint.Kill();
		}
	}

	/// <summary>
	/// If CancelAnimateDragStart runs within 0.15 s, nothing below happens. Otherwise it stops
	/// floating, plays the pickup sound and scales up; if the item follows an offset, it plays the
	/// tween prepared by SetupAnimationToPoint and marks the item as dragged.
	/// </summary>
	IEnumerator AnimateDragStart(DraggableItem item)
	{
		// wait for a little time
		yield return new WaitForSeconds(0.15f);

		// update sorting layer
		CancelFloatAnim();
		AudioHelper.playEventSound(item.transform, AudioParams.SoundEvents.pickup, item.audioType, false, 0);

		// scale
		ScaleUp(item);

		if(item.shouldAnimateToOffset)
		{
			animationToPoint.Play();
			item.isBeingDragged = true;
		}
	}
	
	/// <summary>
	/// Grows x and y to scaleFactor over 0.15 s, leaving z at 1. Any scale tween is replaced first,
	/// including a pending restore.
	/// </summary>
	public void ScaleUp(DraggableItem item)
	{
		CancelScaleAnim();
		
		scaleSequence = new Sequence();
		
		Vector3 tScale = new Vector3(item.scaleFactor, item.scaleFactor, 1);
		
		scaleSequence.Append(
			HOTween.To(
				item.transform,
				0.15f,
				new TweenParms()
				.Prop("localScale", tScale)
				.Ease(EaseType.EaseInOutSine)));
		
		scaleSequence.Play();
	}
	
	/// <summary>
	/// Returns the scale to 1 while keeping a mirrored item mirrored, with x at -1.
	/// </summary>
	public void RestoreScale(DraggableItem item)
	{
		CancelAnimateDragStart();
		
		// set correct scale depending on if the item is flipped or not
		Vector3 tScale = new Vector3(1, 1, 1);
		if(item.transform.localScale.x < 0)
		{
			tScale = new Vector3(-1, 1, 1);
		}
		
		// kill any restore scale animation already running
		if(restoreScaleAction != null)
		{
			restoreScaleAction.Kill();
		}
		
		// restore directly if the scale up animation has finished or not yet started
		if(scaleSequence != null && (scaleSequence.isComplete || !scaleSequence.hasStarted))
		{
			scaleSequence.Kill();
			restoreScaleAction = HOTween.To(
				item.transform,
				0.15f,
				new TweenParms()
				.Prop("localScale", tScale)
				.Ease(EaseType.EaseInOutSine));
			restoreScaleAction.Play();
		}
		
		else if(scaleSequence == null)
		{
			restoreScaleAction = HOTween.To(
				item.transform,
				0.15f,
				new TweenParms()
				.Prop("localScale", tScale)
				.Ease(EaseType.EaseInOutSine));
			restoreScaleAction.Play();
		}
		// else just queue up the tween
		else
		{
			scaleSequence.Append(
				HOTween.To(
					item.transform,
					0.15f,
					new TweenParms()
					.Prop("localScale", tScale)
					.Ease(EaseType.EaseInOutSine)));
		}
	}
	
	/// <summary>
	/// Prepares a 0.1 s world-position tween to the point and holds it paused until
	/// StartAnimationToPoint or AnimateDragStart plays it.
	/// </summary>
	public void SetupAnimationToPoint(DraggableItem item, Vector3 point)
	{
		animationToPoint = HOTween.To(item.transform, 0.1f, "position", point);
		animationToPoint.Pause();
		
		animateTo = point;
	}
	public void StartAnimationToPoint()
	{
		if(animationToPoint != null)
		{
			animationToPoint.Play();
		}
	}
	public void PauseAnimationToPoint()
	{
		if(animationToPoint != null)
		{
			animationToPoint.Pause();
		}
	}
	public void CancelAnimationToPoint()
	{
		if(animationToPoint != null)
		{
			animationToPoint.Kill();
		}
	}
	public Vector3 WillAnimateTo()
	{
		return animateTo;
	}

	// animations for water items
	public void RunFloatAnimation(DraggableItem item)
	{
		//stop the current float animation if there is one

		CancelFloatAnim();

		// Floating needs a water line object; without one the call only logs, and no loops start.
		if (item.GetWaterLine () == null) 
		{
			Debug.Log ("ERROR! Trying to start float animation on " + item.gameObject.name + " even though it doesn't have a water line");
			return;
		}

		//save the position before floating
		positionBeforeFloating = item.transform.position;

		//up pos down   scale amount and rotation 
		float dt=1f;
		floatSequence=new Sequence();
		waterLineFloatSequence=new Sequence();
		rotationFloatSequence=new Sequence();


		//get the local pos
		Vector3 pos =item.transform.localPosition;
		//scale down force based on size. needed to calculate the water line pos
		float scaleDownForce=0.2f;

		// Bob depth scales with height and is held to 0.1 to 0.25. A 2-tall item gives 0.2 * 2 / 4
		// = 0.1; an 8-tall one gives 0.4, held to 0.25.
		scaleDownForce *= item.ItemSize ().y / 4f;


		scaleDownForce = Mathf.Clamp(scaleDownForce,0.1f,0.25f);

		// The item sinks by the bob depth and returns to its start, 1 s each way; loops = -1
		// repeats this until CancelFloatAnim.
		Vector3 targetPos=new Vector3(pos.x,pos.y-scaleDownForce,pos.z);

		//item up and down
		floatSequence.Append (
			HOTween.To (
				item.transform,
				dt,
				new TweenParms ()
				.Prop ("localPosition", targetPos)		
				.Ease (EaseType.EaseInOutSine)));


		floatSequence.Append (
			HOTween.To (
				item.transform,
				dt,
				new TweenParms ()
				.Prop ("localPosition", pos)		
				.Ease (EaseType.EaseInOutSine)));

		//loop
		floatSequence.loops = -1;
		floatSequence.Play ();

		//water line up and down
		pos=item.GetWaterLine ().transform.localPosition;
		// The water line moves the opposite way by the same amount in its own local space, on the
		// same 2 s cycle.
		targetPos=new Vector3(pos.x,pos.y+scaleDownForce,pos.z); 

		waterLineFloatSequence.Append (
			HOTween.To (
				item.GetWaterLine ().transform,
				dt,
				new TweenParms ()
				.Prop ("localPosition", targetPos)		
				.Ease (EaseType.EaseInOutSine)));


		waterLineFloatSequence.Append (
			HOTween.To (
				item.GetWaterLine ().transform,
				dt,
				new TweenParms ()
				.Prop ("localPosition", pos)		
				.Ease (EaseType.EaseInOutSine)));
		//loop
		waterLineFloatSequence.loops = -1;
		waterLineFloatSequence.Play ();


		//rotation
		item.transform.localEulerAngles = Vector3.zero;
 

		// Rotation is zeroed first, then swayed by relative steps of +2, -4 and +2 degrees over 1,
		// 2 and 1 s. These sum to zero, so each 4 s loop returns upright.
		rotationFloatSequence.Append (
			HOTween.To (
				item.transform,
				dt,
				new TweenParms ()
				.Prop ("localEulerAngles", new Vector3(0,0,2),true)		
				.Ease (EaseType.EaseOutSine)));
		rotationFloatSequence.Append (
			HOTween.To (
				item.transform,
				2*dt,
				new TweenParms ()
				.Prop ("localEulerAngles", new Vector3(0,0,-4),true)		
				.Ease (EaseType.EaseInOutSine)));

		rotationFloatSequence.Append (
			HOTween.To (
				item.transform,
				dt,
				new TweenParms ()
				.Prop ("localEulerAngles", new Vector3(0,0,2),true)		
				.Ease (EaseType.EaseInSine)));

		rotationFloatSequence.loops = -1;
		rotationFloatSequence.Play ();
	}

	/// <summary>
	/// True from RunFloatAnimation until CancelFloatAnim nulls the sequence; a float refused for
	/// lack of a water line leaves it false.
	/// </summary>
	public bool IsRunningFloatAnim()
	{
		return floatSequence != null;
	}

	public Vector3 GetPositionBeforeFloating()
	{
		return positionBeforeFloating;
	}

	/// <summary>
	/// Stays true after a shrink has finished, until CancelScaleAnim runs.
	/// </summary>
	public bool IsAnimatingScaleDown()
	{
		return isScalingDown;
	}
}
