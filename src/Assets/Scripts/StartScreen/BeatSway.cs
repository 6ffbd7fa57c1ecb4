using UnityEngine;
using System.Collections;

// The title logo: tilts to one side and back on each sway, to the right on the first beat of a bar and to the left on the third.
public class BeatSway : MonoBehaviour {

	public float swayAngle = 3f;
	public float swayTime = 0.4f;

	private float startAngle;
	private float direction = 1f;

	private void Awake () {
		startAngle = transform.localEulerAngles.z;
	}

	public void Sway (bool isBeatOne) {
		direction = isBeatOne ? -1f : 1f;
		StopCoroutine("DoSway");
		StartCoroutine("DoSway");
	}

	private IEnumerator DoSway () {
		float timer = 0f;
		while (timer < swayTime) {
			yield return null;
			timer += Time.deltaTime;
			float sway = Mathf.Sin(Mathf.Clamp01(timer / swayTime) * 180f * Mathf.Deg2Rad);
			transform.localEulerAngles = new Vector3(0, 0, startAngle + direction * swayAngle * sway);
		}
		transform.localEulerAngles = new Vector3(0, 0, startAngle);
	}
}
