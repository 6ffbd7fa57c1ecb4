using UnityEngine;
using System.Collections;

// A candle: while lit, its brightness flickers a little below its max.
public class CandleLightSource : LightSource {

	public float flickerAmount = 0.15f;	// how far below max it dips, as a part of maxBrightness
	public float minFlickerTime = 0.05f;
	public float maxFlickerTime = 0.2f;

	public override void Start () {
		base.Start();
		StartCoroutine(Flicker());
	}

	private IEnumerator Flicker () {
		while (true) {
			yield return new WaitForSeconds(Random.Range(minFlickerTime, maxFlickerTime));
			if (currentBrightness == minBrightness || LightManager.Instance == null)
				continue;
			currentBrightness = Mathf.Max(minBrightness, maxBrightness * (1f - Random.Range(0f, flickerAmount)));
			LightManager.Instance.lightsUpdated = true;
		}
	}
}
