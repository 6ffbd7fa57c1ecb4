using UnityEngine;
using System.Collections;

// Fades the screen to black, then loads a level. Leaving a room saves it first.
public class SceneSwitch : MonoBehaviour {

	private static SceneSwitch instance;

	public static SceneSwitch Instance {
		get {
			return instance;
		}
	}

	public Texture2D fadeTexture;
	public float fadeTime = 0.5f;
	public int guiDepth = -100;

	private float alpha = 0f;

	public bool Fading { get; private set; }

	private void Awake () {
		instance = this;
	}

	// Fades out, lets TravelObjectsHandler save the room and loads levelName; flag is not used.
	public void StartFadeOutCustom (string levelName, bool flag) {
		if (Fading)
			return;
		Fading = true;
		StartCoroutine(FadeOutAndLoad(levelName));
	}

	private IEnumerator FadeOutAndLoad (string levelName) {
		float timer = 0f;
		while (timer < fadeTime) {
			yield return null;
			timer += Time.deltaTime;
			alpha = Mathf.Clamp01(timer / fadeTime);
		}
		alpha = 1f;

		if (TravelObjectsHandler.Instance != null)
			TravelObjectsHandler.Instance.OnLeaveScene();

		if (levelName == "Map" && Application.loadedLevelName != "Map")
			Map.willZoomOut = true;

		Application.LoadLevel(levelName);
	}

	private void OnGUI () {
		if (!Fading || fadeTexture == null)
			return;
		Color previousColor = GUI.color;
		GUI.depth = guiDepth;
		GUI.color = new Color(0f, 0f, 0f, alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
		GUI.color = previousColor;
	}
}
