using UnityEngine;

// While enabled, the camera drifts gently around the position it had when it was enabled.
// Map turns it off for its own camera moves; turning it off puts the camera back on that position.
public class ShakyCamera : MonoBehaviour {

	// World units
	public float amplitude = 0.05f;
	// Drift cycles are a few seconds long
	public float speed = 1f;

	private Vector3 restPosition;
	private float startTime;

	void OnEnable() {
		restPosition = transform.position;
		startTime = Time.time;
	}

	void OnDisable() {
		transform.position = restPosition;
	}

	void Update() {
		float t = (Time.time - startTime) * speed;
		Vector3 drift = new Vector3(Mathf.Sin(t * 0.9f), Mathf.Sin(t * 0.6f) * 0.7f, 0f) * amplitude;
		transform.position = restPosition + drift;
	}
}
