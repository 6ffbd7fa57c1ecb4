using UnityEngine;

// A map prop that rocks in time with the map music.
public class Sway : MonoBehaviour {

	// 0..1 once every two beats, set by MapMusic
	public static float globalSwayAlpha;

	public float swayAngle = 2f;

	private Vector3 startAngles;

	private void Awake () {
		startAngles = transform.localEulerAngles;
	}

	private void Update () {
		float angle = swayAngle * Mathf.Sin(globalSwayAlpha * 360f * Mathf.Deg2Rad);
		transform.localEulerAngles = new Vector3(startAngles.x, startAngles.y, startAngles.z + angle);
	}
}
