using UnityEngine;

/// <summary>
/// Script that rotates the panel relative the parent rotation
/// </summary>
public class RelativeRotation : MonoBehaviour {
	public Transform relativeTransform;
	public float zRotationOffset;
	public float zRotationFactor = -1;

	/// <summary>
	/// z = relative z × factor + offset. With the default -1, a parent at 30° gives -30° + offset.
	/// </summary>
	void Update () {
		Vector3 relativeTransformRotation = relativeTransform.transform.localEulerAngles;
		transform.localEulerAngles = new Vector3(
			this.transform.localEulerAngles.x, 
			this.transform.localEulerAngles.y, 
			(relativeTransformRotation.z * zRotationFactor) + zRotationOffset);
	}
}
