using UnityEngine;

/// <summary>
/// This script handles state changes for items
/// Initially implimented for fridge to allow change between open and closed door sprites.
/// </summary>
public class StateChange : MonoBehaviour
{
	public string draggedStateSpriteName;
	public string characterStateSpriteName;
	public bool flipInRightHand = true; //whether or not to flip the spite if in the right hand. Initial usecase is the water bowl item. Flippin in right hand looks wrong.

	private string originalStateSpriteName;
	private string path;
	private bool hasOriginalState = true;

	void Awake() {
		// The initial sprite name, used to restore the rested look. A sprite must be assigned
		// before Awake.
		originalStateSpriteName = transform.GetComponent<SpriteRenderer>().sprite.name;
	}
	
	private string GetPath() {
		string oldPath = gameObject.GetComponent<SpriteTextureLoader>().spritePath;

		// Falls back to "iPadhd" when the path has neither "_sd" nor "_hd"; "_sd" is checked
		// first.
		string suffix = "iPadhd";
		if(oldPath.Contains("_sd")) {
			suffix = "sd";
		}
		else if(oldPath.Contains("_hd")) {
			suffix = "hd";	
		}
		oldPath = oldPath.Replace("SUFFIX", suffix);
		// Keeps only the second and third segments, so the path needs at least three. "a/b/c/d"
		// gives "Graphics/b/c/".
		string[] split = oldPath.Split('/');
		return "Graphics/" + split[1] + "/" + split[2] + "/";
	}
				
	public void showDraggedState() {
	    Sprite sprite = SpriteTextureLoader.GetSprite(GetPath(), draggedStateSpriteName);
		if (sprite) {
			transform.GetComponent<SpriteRenderer>().sprite = sprite;
			hasOriginalState = false;
		}
		else {
			// A missing dragged sprite falls back to the rested look.
			showRestedState();
		}
	}
		
	public void showRestedState() {

		// Skips the lookup when the sprite was never swapped.
		if(hasOriginalState) return;

	    Sprite sprite = SpriteTextureLoader.GetSprite(GetPath(), originalStateSpriteName);
		if (sprite) {
			transform.GetComponent<SpriteRenderer>().sprite = sprite;
		}
	}
	
	public void showCharacterState() {

	    Sprite sprite = SpriteTextureLoader.GetSprite(GetPath(), characterStateSpriteName);

		if(sprite){
			transform.GetComponent<SpriteRenderer>().sprite = sprite;
			hasOriginalState = false;
		} else {
			//Do not show any state if this happens, it is only cosmetic.
		}
	}
}
