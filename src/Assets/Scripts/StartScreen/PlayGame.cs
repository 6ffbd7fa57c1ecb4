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
		return Pulse(bounceScale, bounceTime);
	}

	protected override void OnTapped () {
		Application.LoadLevel(levelToLoad);
	}
}
