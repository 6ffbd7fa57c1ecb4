/*
 * Builds a horizontally tiled sidewalk from three sprites chosen for the current scene and keeps
 * it covering the camera. Setup spawns enough tiles to span the camera width plus one. After that,
 * UpdateWrapping moves a tile that has left the view to the opposite end. Setup runs lazily from
 * Start or from the first Height read. It also subscribes to lighting events that tint every tile,
 * and that subscription is removed in OnDisable.
 */
using UnityEngine;

// To use:
// 	Assign sprites to Sidewalk component array
// 	Should be able to drop a Sidewalk prefab anywhere

public class Sidewalk : MonoBehaviour {
	private float totalSpritesWidth;
	private float spriteWidth;
	public float HaxxyYOffset = 0.1f;
	/// <summary>
	/// The sprites are assigned to tiles in order, cycling back to the first.
	/// </summary>
	private System.Collections.Generic.List<Sprite> sprites = new System.Collections.Generic.List<Sprite>();
	/// <summary>
	/// Kept ordered left to right. UpdateWrapping relies on index 0 being the leftmost tile and the
	/// last index being the rightmost.
	/// </summary>
	private System.Collections.Generic.List<SpriteRenderer> spriteRenderers = new System.Collections.Generic.List<SpriteRenderer>();
	
	public float Height { 
		get {
			// Reading Height before Start triggers setup here. The count check keeps setup from
			// running a second time.
			if(spriteRenderers.Count == 0) {SetupSpriteRenderers();}
			return spriteRenderers[0].sprite.bounds.size.y;
		}
	}
	
	void Start () {
		if(spriteRenderers.Count == 0) {SetupSpriteRenderers();}
	}
	
	void OnDisable (){
		Events.Instance.RemoveListener<LightingEvent>(OnLightingChanged);
	}
	
	void LoadSprites(){
		// The SUFFIX placeholder is swapped for the texture suffix, giving a folder per scene and
		// suffix that holds Sidewalk_1 to Sidewalk_3.
		string path = "Graphics/Backgrounds/CharacterPicker_Backgrounds/"+Application.loadedLevelName+"/SUFFIX/";
		path = path.Replace("SUFFIX",Utilities.Instance.TextureSuffix());
		for (int i=1; i<=3; i++){
		    Sprite newSprite = SpriteTextureLoader.GetSprite(path,"Sidewalk_"+i);
		    if (newSprite==null){//Failed to load it, load previous version
		        newSprite = Resources.Load<Sprite>(path+"Sidewalk_"+i);
		    }
		    sprites.Add(newSprite);
		}
	}

	public virtual void OnLightingChanged(LightingEvent e) {
		if(LightManager.Instance != null && spriteRenderers.Count > 0) {
			// One tint is sampled at the first tile's position and applied to every tile.
			Color newColor = LightManager.Instance.getTintForSprite(spriteRenderers[0].transform.position,true);
			foreach(SpriteRenderer sr in spriteRenderers) {
				if(sr is SpriteRenderer) {
					sr.color = newColor;
				}
			}
		}
	}
	
	void SetupSpriteRenderers(){
		Events.Instance.AddListener<LightingEvent>(OnLightingChanged);
		LoadSprites();
		spriteWidth = sprites[0].bounds.size.x;
		// Adding one tile beyond the camera width leaves room to wrap. For example, a width of
		// 17.78 with 5-unit sprites gives ceil(3.56)+1 = 5 tiles, 25 units in total.
		int tileCount = Mathf.CeilToInt(RoomDimensions.Instance.CameraWidth/spriteWidth)+1;
		totalSpritesWidth = sprites[0].bounds.size.x*tileCount;
		
		// With those numbers, the first tile's centre is at x - 12.5 + 5 = x - 7.5, and each
		// following tile sits 5 units further right.
		float nextXPos = transform.position.x - (totalSpritesWidth*0.5f)+spriteWidth;
		
		int spriteIndex = 0;
		for(int index = 0; index < tileCount; index++) {
			SpriteRenderer newSpriteRenderer = this.AddChild<SpriteRenderer>();
			newSpriteRenderer.sprite = sprites[spriteIndex];
			
			Vector3 newPosition = transform.position;
			newPosition.x = nextXPos;
			newSpriteRenderer.transform.position = newPosition;
			newSpriteRenderer.name = "SpriteRenderer"+index;
			newSpriteRenderer.sortingLayerName = "Background";
				
			spriteRenderers.Add(newSpriteRenderer);
				
			// increase the x pos by the just placed sprite's width
			nextXPos += spriteWidth;
			spriteIndex++;
			
			if(spriteIndex >= sprites.Count) {spriteIndex = 0;}
		}
		
	}
	
	public void UpdateWrapping() {
		SpriteRenderer leftmostRenderer = GetLeftmostSpriteRenderer();
		SpriteRenderer rightmostRenderer = GetRightmostSpriteRenderer();

		// Tests whether the leftmost tile's right edge has passed the camera's left edge. At most
		// one tile moves per call.
		if(leftmostRenderer.transform.position.x + leftmostRenderer.bounds.size.x*0.5f <  Camera.main.transform.position.x - RoomDimensions.Instance.CameraWidth/2f) {
			Vector3 newPosition = rightmostRenderer.transform.localPosition;
			newPosition.x += spriteWidth;
			leftmostRenderer.transform.localPosition = newPosition;
			
			spriteRenderers.Remove(leftmostRenderer);
			// Moving the renderer to the end of the list keeps the list ordered left to right.
			spriteRenderers.Add(leftmostRenderer);
		} else if(rightmostRenderer.transform.position.x - rightmostRenderer.bounds.size.x*0.5f>Camera.main.transform.position.x + RoomDimensions.Instance.CameraWidth/2f) {
			Vector3 newPosition = leftmostRenderer.transform.localPosition;
			newPosition.x -= spriteWidth;
			rightmostRenderer.transform.localPosition = newPosition;
			
			spriteRenderers.Remove(rightmostRenderer);
			// In the mirrored case, the tile is inserted at index 0 so it becomes the new leftmost
			// tile.
			spriteRenderers.Insert(0, rightmostRenderer);
		}
	}
	
	SpriteRenderer GetRightmostSpriteRenderer() {
		return spriteRenderers[spriteRenderers.Count-1];
	}
	
	SpriteRenderer GetLeftmostSpriteRenderer() {
		return spriteRenderers[0];
	}
}
