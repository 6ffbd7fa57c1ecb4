using UnityEngine;

// Squash and stretch of a map building on the music's beats; it also shows the building pushed while a finger is on it.
public class Squash : MonoBehaviour {

	public float squashAmount = 0.04f;
	public float bigSquashAmount = 0.08f;
	public float squashTime = 0.25f;
	public float pushedAmount = 0.1f;

	private Vector3 originalScale;
	private bool isSquashing = false;
	private float squashTimer;
	private float currentAmount;
	private bool isPushed = false;
	private bool isStopped = false;

	private void Awake () {
		originalScale = transform.localScale;
	}

	public void DoSquash (bool big) {
		if (isStopped)
			return;
		currentAmount = big ? bigSquashAmount : squashAmount;
		squashTimer = 0f;
		isSquashing = true;
	}

	public void Stop () {
		isStopped = true;
		isSquashing = false;
		isPushed = false;
		transform.localScale = originalScale;
	}

	public void SetPushed (bool pushed) {
		if (isStopped)
			return;
		isPushed = pushed;
	}

	private void Update () {
		if (isStopped)
			return;

		float squash = 0f;
		if (isSquashing) {
			squashTimer += Time.deltaTime;
			if (squashTimer >= squashTime) {
				isSquashing = false;
			}else {
				squash = currentAmount * Mathf.Sin(squashTimer / squashTime * 180f * Mathf.Deg2Rad);
			}
		}
		if (isPushed)
			squash = Mathf.Max(squash, pushedAmount);

		transform.localScale = new Vector3(originalScale.x * (1f + squash), originalScale.y * (1f - squash), originalScale.z);
	}
}
