using UnityEngine;

// The TV's on/off switch: hasBeenToggled is on.
public class ToggleTV : AnimatedSprite {

	public override void Start() {
		base.Start();
		if(hasBeenToggled) {
			GetComponent<TVSurface>().updateTV(true);
		}
	}

	public override void ToggleState() {
		base.ToggleState();
		GetComponent<TVSurface>().updateTV(hasBeenToggled);
	}
}
