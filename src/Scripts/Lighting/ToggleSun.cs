using UnityEngine;

// Day or night: hasBeenToggled is night. It is flipped by a tap before SunLightSource toggles the light.
public class ToggleSun : AnimatedSprite {

	public override void Start() {
		base.Start();
		GetComponent<Sun>().Setup(hasBeenToggled);
	}

	// While the sky turns, SunLightSource refuses to toggle, and so does this.
	public override void ToggleState() {
		if(GetComponent<Sun>().IsBusyToggling()) {
			return;
		}
		base.ToggleState();
	}
}
