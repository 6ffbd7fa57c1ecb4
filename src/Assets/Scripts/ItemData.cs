using UnityEngine;

// A scene object the save data tracks, under a stable id.
public class ItemData : MonoBehaviour {

	public string uniqueID = string.Empty;
	public string texturePath = string.Empty;
	public bool shouldBeSaved;
}
