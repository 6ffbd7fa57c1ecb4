using UnityEngine;

/// <summary>
/// Rotates a limb around PivotTransform. It turns toward TargetItem when one is set; otherwise it
/// swings like a pendulum from its parent's movement and eases back to startAngle.
/// </summary>
public class FollowLimb : MonoBehaviour {
	public Transform PivotTransform;
	public float ReturnToStartRotationWeight = 1f;
	public float MaxCWAngleDeviation = 180f;
	public float MaxACWAngleDeviation = 180f;
	private GameObject targetItem;
	private Transform limbTransform;

	Vector3 pivotOffset = Vector3.zero;
	private Transform previousCharacterParent;
	private Transform previousParent;
	private Vector3 previousParentPosition = Vector3.zero;
	public float startAngle;
	private float targetAngle;
	private float lerpSpeed = 7.0f;
	private float minAngle;
	private float maxAngle;
	private float previousRotation;
	private float currentRotation;
	private bool frozen;

	public bool isOnStartMenu = false;

	public GameObject TargetItem { 
		get {return targetItem;} 
		set {targetItem = value;}
	} 

	void Awake () {
		Vector3 pivotPosition = PivotTransform.position;
		// The pivot is flattened onto the limb's depth so pivotOffset only holds the in-plane
		// offset.
		pivotPosition.z = transform.position.z;
		PivotTransform.position = pivotPosition;
		pivotOffset = PivotTransform.position - transform.position;
		startAngle = transform.localRotation.eulerAngles.z;
		targetAngle = startAngle;
		if(transform.parent) {
			previousParentPosition = transform.parent.localPosition;
			previousCharacterParent = transform.parent.parent;
		}
		
		//Set min & max rotation deviation
		minAngle = startAngle - MaxACWAngleDeviation;
		// The clamp compares raw degrees without wrapping. With the 180 defaults, the allowed
		// range is startAngle-180 to startAngle+180.
		maxAngle = startAngle + MaxCWAngleDeviation;
		
		limbTransform = transform;
	}
	
	void Start () {
		currentRotation = transform.localEulerAngles.z;
		previousRotation = currentRotation;
	}

	void Update () {
		if(limbTransform.parent == null || limbTransform.parent.parent == null) { return; }

		if(previousCharacterParent != limbTransform.parent.parent) {
			// this character was picked up or placed into a sitting position
			previousCharacterParent = limbTransform.parent.parent;
			previousParentPosition = limbTransform.parent.localPosition;
		}
		
		// see if the limb is similar to a pendulum, swinging when the character moves, or is its parent rotating
		Vector3 parentPositionOffset = limbTransform.parent.localPosition - previousParentPosition;
		// Depth changes are ignored so they never produce a swing.
		parentPositionOffset.z = 0;

		
		if(targetItem != null) {
			// look at that item
			Vector3 pivotPosition = PivotTransform.position;
			Vector3 itemOffset = pivotPosition - targetItem.transform.position; 
			targetAngle = Vector3.Angle(Vector3.up, itemOffset);
			// Vector3.Angle is unsigned (0..180), so the side of the item sets the sign.
			if(itemOffset.x > 0) {
				targetAngle = -targetAngle;
			}
			
			// The limb only turns halfway from rest toward the item.
			targetAngle = Mathf.LerpAngle(startAngle,targetAngle,0.5f);
		} else if (!frozen) {
			if(isOnStartMenu){
				// On the start menu, vertical motion is amplified, horizontal motion is ignored,
				// and a new random speed is picked every frame.
				parentPositionOffset.y *= Random.Range(3.0f, 6.0f);
				parentPositionOffset.x = 0;
				lerpSpeed = Random.Range(2.5f, 4.0f);
			}
	
			// calculate a rotation based on the parent's movement
			if(parentPositionOffset.magnitude > 0) {
				targetAngle = Vector3.Angle(Vector3.up, parentPositionOffset);
				if(parentPositionOffset.x > 0) {
					targetAngle = -targetAngle;
				}	
			}
			
			// The parent's movement distance is divided by the weight to give the lerp factor.
			// Example: offset 0.2 with weight 1 swings 20% of the way; weight 2 gives 10%.
			float returnToStartRotationWeight = ReturnToStartRotationWeight==0 ? Mathf.Infinity : 1/ReturnToStartRotationWeight;
			if (startAngle-targetAngle>0.1f || startAngle-targetAngle<-0.1f){
				targetAngle = Mathf.LerpAngle(startAngle, targetAngle,  parentPositionOffset.magnitude * returnToStartRotationWeight);
			}else{
				targetAngle = startAngle;
			}
		}
		
		if(!frozen) {
			// ensure that targetAngle is within min & max deviation
			if(targetAngle < minAngle) {
				targetAngle = minAngle;
			} else if(targetAngle > maxAngle) {
				targetAngle = maxAngle;
			}
		}
		
		// rotate the character
		if (currentRotation-targetAngle>0.1f || currentRotation-targetAngle<-0.1f){
			float newCurrentRotation = Mathf.LerpAngle(currentRotation, targetAngle, Time.deltaTime * lerpSpeed);
			currentRotation = newCurrentRotation;
			limbTransform.localEulerAngles = new Vector3(0,0,newCurrentRotation);
		}
		
		// Rotating about the transform's own origin would move the pivot. Shifting the limb by the
		// rotated pivotOffset keeps the pivot in place.
		if(currentRotation!=previousRotation) {

			// get the rotation diff
			// Since we assume rotation happens in the sprite plane, only compare the z axis
			Quaternion rotationOffset = Quaternion.identity;
			rotationOffset.eulerAngles = new Vector3(0, 0, limbTransform.rotation.eulerAngles.z - startAngle);
			
			// get the depth to avoid squishing the character
			float originalDepth = limbTransform.position.z;
			
			// move the limb to properly align the pivot on its original position
			Vector3 newPosition = PivotTransform.position - rotationOffset * pivotOffset;
			newPosition.z = originalDepth;
			if(limbTransform.position.x != newPosition.x || limbTransform.position.y != newPosition.y) {
				limbTransform.position = newPosition;
			}
		}

		// store previous values in case something moves the arm beyond the frame,
		// this at least prevents snapping
		previousCharacterParent = limbTransform.parent.parent;
		previousParentPosition = limbTransform.parent.localPosition;
		previousRotation = currentRotation;


        // While still turning, the angle is re-read from the transform, which reports it in
        // 0..360.
        if (Mathf.Abs(currentRotation - targetAngle)>=0.1f) {
			currentRotation = transform.localEulerAngles.z;
		}
	}
	
	// ***************** PUBLIC *****************
	public void setStartAngleHard() {
		targetAngle = startAngle;
		
		// rotate the character
		transform.localRotation = Quaternion.Euler(new Vector3(0,0,startAngle));
	}

	public void FreezeAtOriginalRotation() {
		// Frozen limbs ignore target items, parent motion and the clamp, but still turn toward
		// targetAngle.
		frozen = true;
		targetAngle = startAngle;
	}

	public void FreezeAtAngle(float angle) {
		frozen = true;
		targetAngle = angle;
	}

	public void UnFreeze() {
		frozen = false;
	}
}
