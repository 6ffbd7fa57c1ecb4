using UnityEngine;

// A sprite with two states. hasBeenToggled is the toggled state (on, open); a state set before Start is shown at Start.
public abstract class BaseToggleSprite : MonoBehaviour {
	public bool hasBeenToggled = false;

	public virtual void Start() {
		ShowState();
	}

	public virtual void ToggleState() {
		hasBeenToggled = !hasBeenToggled;
		ShowState();
	}

	// Shows the current state.
	protected abstract void ShowState();
}
