using UnityEngine;

// The toilet's lid: a tap opens or closes it. Its look is the BaseToggleSprite on the same object
// (hasBeenToggled is open), which is also what the save keeps.
public class TappableToiletLid : TappableItem {
	public bool isOpen = false;

	public override void Start() {
		base.Start();
		BaseToggleSprite toggleSprite = GetComponent<BaseToggleSprite>();
		if(toggleSprite != null) {
			isOpen = toggleSprite.hasBeenToggled;
		}
	}

	public override void Tap(Vector2 position, Vector2 startPosition, int fingerId) {
		BaseToggleSprite toggleSprite = GetComponent<BaseToggleSprite>();
		if(toggleSprite != null) {
			toggleSprite.ToggleState();
			isOpen = toggleSprite.hasBeenToggled;
		} else {
			isOpen = !isOpen;
		}
		AudioHelper.playEventSound(transform, AudioParams.SoundEvents.tap);
	}
}
