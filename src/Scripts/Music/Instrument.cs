using UnityEngine;

// An item that plays a tune when tapped: its AudioParams for the tap event, played by DraggableItem.PlayTapSound.
public class Instrument : MonoBehaviour {

	public void stopSound () {
		AudioHelper.stopEventSound(transform, AudioParams.SoundEvents.tap);
	}
}
