using UnityEngine;
using System.Collections;

// The sun or the moon in the sky: a gentle rocking while it is up.
public class CelestialBody : MonoBehaviour {

	public float rockAngle = 5f;
	public float rockTime = 4f;	// seconds for one full rock

	private float startAngle;
	private float animationTime = 0f;

	private void Awake () {
		startAngle = transform.localEulerAngles.z;
	}

	public void InitAnimation () {
		StopCoroutine("Animate");
		StartCoroutine("Animate");
	}

	public void PauseAnimation () {
		StopCoroutine("Animate");
	}

	private IEnumerator Animate () {
		while (true) {
			animationTime += Time.deltaTime;
			float angle = startAngle + rockAngle * Mathf.Sin(animationTime / rockTime * 360f * Mathf.Deg2Rad);
			transform.localEulerAngles = new Vector3(0, 0, angle);
			yield return null;
		}
	}
}
