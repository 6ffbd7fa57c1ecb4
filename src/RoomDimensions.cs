/*
 * Measures the camera view once and exposes the results through a lazily created singleton. It
 * provides the screen size in pixels, the view size in world units, pixels per unit, and the world
 * bounds of all background sprites. All values are filled in Awake.
 */
using UnityEngine;

public class RoomDimensions : MonoBehaviour {
	static RoomDimensions instance;
	public static RoomDimensions Instance {
		get {
			// If no instance exists yet, a new GameObject is created. AddComponent runs Awake
			// immediately, so the measurements are ready when the getter returns.
			if(!instance) {
				GameObject go = new GameObject("RoomDimensions");
				instance = go.AddComponent<RoomDimensions>();
			}
			
			return instance;
		}
	}

	float pixelsPerUnit;
	public float PixelsPerUnit {
		get {return pixelsPerUnit;}
	}
	
	float screenWidthInPixels;
	public float ScreenWidthInPixels {
		get {return screenWidthInPixels;}
	}
	
	float screenHeightInPixels;
	public float ScreenHeightInPixels {
		get {return screenHeightInPixels;}
	}
	float cameraWidth;
	public float CameraWidth {
		get {return cameraWidth;}
	}
	
	float cameraHeight;
	public float CameraHeight {
		get {return cameraHeight;}
	}
	
	Bounds bounds;
	public Bounds Bounds {
		get {return bounds;}
	}
	
	void Awake () {
		GameObject parent = GameObject.Find("Room");
		transform.parent = parent.transform;
		Camera mainCamera = Camera.main;
		// If a GUICamera object with a Camera exists, it is measured instead of the main camera.
		if(GameObject.Find("GUICamera")!=null && GameObject.Find("GUICamera").GetComponent<Camera>()!=null) {
			mainCamera = GameObject.Find("GUICamera").GetComponent<Camera>();
		}

		screenWidthInPixels = mainCamera.pixelWidth;
		screenHeightInPixels = mainCamera.pixelHeight;
		// An orthographic camera shows twice its orthographicSize vertically. For example, 1080
		// pixels high at size 5 gives 108 pixels per unit, so a 1920-pixel width is about 17.78
		// units.
		pixelsPerUnit = mainCamera.pixelHeight / (mainCamera.orthographicSize * 2.0f);
		cameraWidth = screenWidthInPixels/(pixelsPerUnit);
		cameraHeight = screenHeightInPixels/pixelsPerUnit;
		
		GameObject background = GameObject.Find("Background");
		if(background == null) {return;}
		
		// These start values are replaced by any sprite edge that lies within ±1000.
		float minX = 1000;
		float maxX = -1000;
		float minY = 1000;
		float maxY = -1000;

		SpriteRenderer[] bgSpriteRenderers = background.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sr in bgSpriteRenderers) {
			// Each sprite is treated as centred on its transform, using the sprite's unscaled
			// size.
			float currMinX = sr.transform.position.x - sr.sprite.bounds.size.x * 0.5f;
			float currMaxX = sr.transform.position.x + sr.sprite.bounds.size.x * 0.5f;
	
			float currMinY = sr.transform.position.y - sr.sprite.bounds.size.y * 0.5f;
			float currMaxY = sr.transform.position.y + sr.sprite.bounds.size.y * 0.5f;
			
			if(currMinX < minX) {
				minX = currMinX;
			}
			if(currMaxX > maxX) {
				maxX = currMaxX;
			}
			
			if(currMinY < minY) {
				minY = currMinY;
			}
			if(currMaxY > maxY) {
				maxY = currMaxY;
			}
		}
		
		bounds.SetMinMax(new Vector3(minX,minY,0),new Vector3(maxX,maxY));
	}
}
