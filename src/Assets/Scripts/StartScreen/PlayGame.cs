using UnityEngine;
using System.Collections;

// The title screen's play button: it bounces on the title music's beats, and a tap loads the map.
public class PlayGame : AnimatedButton {

	public string levelToLoad = "Map";
	public float bounceScale = 1.1f;
	public float bounceTime = 0.25f;

	public void Bounce () {
		if (hasBeenTapped)
			return;
		StopCoroutine("DoBounce");
		StartCoroutine("DoBounce");
	}

	private IEnumerator DoBounce () {
		float timer = 0f;
		while (timer < bounceTime) {
			yield return null;
			timer += Time.deltaTime;
			float bounce = Mathf.Sin(Mathf.Clamp01(timer / bounceTime) * 180f * Mathf.Deg2Rad);
			transform.localScale = originalScale * Mathf.Lerp(1f, bounceScale, bounce);
		}
		transform.localScale = originalScale;
	}

	protected override void OnTapped () {
		Application.LoadLevel(levelToLoad);
	}
}
