using UnityEngine;

// One flavour on the ice-cream surface: once no ice ball of that flavour is left on the surface, its placeholder shows instead.
public class IceCreamController : MonoBehaviour {

	public string itemName;
	public GameObject placeholder;

	private void Start () {
		TestVisibility(itemName);
	}

	public void TestVisibility (string itemName) {
		if (itemName != this.itemName || placeholder == null)
			return;

		bool ballIsLeft = false;
		foreach (Transform child in transform) {
			if (child.name == itemName)
				ballIsLeft = true;
		}
		placeholder.SetActive(!ballIsLeft);
	}
}
