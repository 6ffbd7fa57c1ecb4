using UnityEngine;
using System.Collections;

// A broken lamp: its LightSource blinks until a tap fixes it. Once fixed, a tap switches it on and off.
public class BlinkingTappableLamp : TappableItem {
	public bool hasBeenFixed = false;
	public float minBlinkTime = 0.05f;
	public float maxBlinkTime = 0.6f;

	public override void Start() {
		base.Start();
		if(!hasBeenFixed) {
			StartCoroutine(Blink());
		}
	}

	private IEnumerator Blink() {
		while(!hasBeenFixed) {
			yield return new WaitForSeconds(Random.Range(minBlinkTime, maxBlinkTime));
			if(hasBeenFixed || LightManager.Instance == null) {
				continue;
			}
			lightSource.currentBrightness = lightSource.currentBrightness == lightSource.maxBrightness ? lightSource.minBrightness : lightSource.maxBrightness;
			if(lightSource.lightBackground) {
				LightManager.Instance.UpdateBackgroundAndLighting();
			} else {
				LightManager.Instance.lightsUpdated = true;
			}
		}
	}

	public override void Tap(Vector2 position, Vector2 startPosition, int fingerId) {
		AudioHelper.playEventSound(transform, AudioParams.SoundEvents.tap);
		if(!hasBeenFixed) {
			// fixed: the light comes on and stays on
			hasBeenFixed = true;
			lightSource.currentBrightness = lightSource.minBrightness;
		}
		lightSource.toggleLight();
	}
}
