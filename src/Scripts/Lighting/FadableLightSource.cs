using UnityEngine;
using System.Collections;

// A light that fades between its min and max brightness instead of switching at once.
public class FadableLightSource : LightSource {

	public float fadeTime = 2f;

	private bool isFading = false;
	private float fadeFromBrightness;
	private float targetBrightness;

	protected override void turnOn () {
		// toggled again while still fading up: fade back down instead
		if (isFading && targetBrightness == maxBrightness) {
			turnOff();
			return;
		}
		float from = currentBrightness;
		base.turnOn();
		StartFade(from, maxBrightness);
	}

	protected override void turnOff () {
		// toggled again while still fading down: fade back up instead
		if (isFading && targetBrightness == minBrightness) {
			turnOn();
			return;
		}
		StartFade(currentBrightness, minBrightness);
	}

	public float GetTargetBrightness () {
		if (isFading)
			return targetBrightness;
		return currentBrightness;
	}

	private void StartFade (float from, float to) {
		StopCoroutine("Fade");
		fadeFromBrightness = from;
		targetBrightness = to;
		currentBrightness = from;
		isFading = true;
		StartCoroutine("Fade");
	}

	private IEnumerator Fade () {
		float timer = 0f;
		while (timer < fadeTime) {
			yield return null;
			timer += Time.deltaTime;
			currentBrightness = Mathf.Lerp(fadeFromBrightness, targetBrightness, timer / fadeTime);
			UpdateLighting();
		}
		currentBrightness = targetBrightness;
		isFading = false;
		UpdateLighting();
	}

	private void UpdateLighting () {
		if (LightManager.Instance == null)
			return;
		if (lightBackground) {
			LightManager.Instance.UpdateBackgroundAndLighting();
		}else {
			LightManager.Instance.lightsUpdated = true;
		}
	}
}
