using UnityEngine;

// Loops a day and a night ambience; the sun crossfades between them.
public class AmbienceDayAndNight : MonoBehaviour {

	public string dayClipName;
	public string nightClipName;
	public float volume = 1f;

	private AudioParams dayAmbience;
	private AudioParams nightAmbience;

	private void Start () {
		// a loaded save may start the scene at night
		ToggleSun toggleSun = FindObjectOfType<ToggleSun>();
		bool isNight = toggleSun != null && toggleSun.hasBeenToggled;

		dayAmbience = AudioParams.Create(dayClipName, null, isNight ? 0f : volume, true);
		nightAmbience = AudioParams.Create(nightClipName, null, isNight ? volume : 0f, true);
		AudioManager.Play(dayAmbience);
		AudioManager.Play(nightAmbience);
	}

	public void CrossFade (bool toNight, float duration) {
		AudioManager.FadeClipToVolume(dayAmbience, toNight ? 0f : volume, duration);
		AudioManager.FadeClipToVolume(nightAmbience, toNight ? volume : 0f, duration);
	}
}
