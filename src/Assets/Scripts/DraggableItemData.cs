using UnityEngine;
using System.Collections.Generic;

// Save data of a draggable item: where it comes from and what it was combined from.
public class DraggableItemData : ItemData {

	public string prefabPath = string.Empty;
	public string originalScene = string.Empty;

	// [uniqueID, sceneName] of each original ingredient
	public List<List<string>> combinedFrom = new List<List<string>>();
}
