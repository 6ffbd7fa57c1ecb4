using UnityEngine;

public class Utilities : MonoBehaviour {
	static Utilities instance;
	public static Utilities Instance {
		get {
			if(!instance) {
				instance = FindObjectOfType<Utilities>();
			}
			if(!instance) {
				GameObject go = new GameObject("Utilities");
				instance = go.AddComponent<Utilities>();
			}
			return instance;
		}
	}

	void Awake() {
		if(!instance) {
			instance = this;
		}
	}

	public SidewalkSurface GetSidewalkSurface() {
		GameObject sidewalkSurface = GameObject.Find("SidewalkSurface");
		if(sidewalkSurface == null) {
			return null;
		}
		return sidewalkSurface.GetComponent<SidewalkSurface>();
	}

	public void AddedToSidewalk(DraggableItem item) {
		TravelObjectsHandler.Instance.OnAddedToSidewalk(item);
	}

	public void RemovedFromSidewalk(DraggableItem item) {
		TravelObjectsHandler.Instance.OnRemovedFromSidewalk(item);
	}

	// True while the sidewalk strip reaches into the main camera's view.
	public bool SidewalkIsVisible() {
		SidewalkSurface sidewalk = GetSidewalkSurface();
		if(sidewalk == null) {
			return false;
		}
		float cameraY = Camera.main.transform.position.y;
		float halfHeight = Camera.main.orthographicSize;
		return sidewalk.TopEdge() > cameraY - halfHeight && sidewalk.BottomEdge() < cameraY + halfHeight;
	}

	// The lower an item's bottom, the higher its order, so that items in front are drawn on top.
	// 100 steps per world unit around Screen.height*10, kept between 2 (above floors and shelves)
	// and Screen.height*20, the order of a dragged item.
	public int LayerOrderForPosition(Vector3 pos) {
		float order = Screen.height * 10f - pos.y * 100f;
		return (int)Mathf.Clamp(order, 2f, Screen.height * 20f - 2f);
	}

	// The texture set for the screen: "sd" below 700 pixels of height, "hd" below 1400, else "iPadhd".
	public string TextureSuffix() {
		if(Screen.height < 700) {
			return "sd";
		}
		if(Screen.height < 1400) {
			return "hd";
		}
		return "iPadhd";
	}

	public string SetDefaultSuffixInPath(string path) {
		return path.Replace("SUFFIX", TextureSuffix());
	}

	// Devices that get the "sd" textures are the low-end ones: they skip ripples and floating.
	public bool IsLowEndDevice() {
		return TextureSuffix() == "sd";
	}

	public GameObject CreateGameObjectWithSprite(string atlasPath, string spriteName) {
		GameObject go = new GameObject(spriteName);
		SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
		spriteRenderer.sortingLayerName = "Items";

		SpriteTextureLoader loader = go.AddComponent<SpriteTextureLoader>();
		loader.spriteRenderer = spriteRenderer;
		loader.spritePath = atlasPath;
		loader.spriteName = spriteName;
		loader.LoadSprite();
		return go;
	}

	public GameObject LoadAndAddPrefabToScene(Vector3 position, string prefabPath, string spritePath, string spriteName) {
		GameObject go = (GameObject)Instantiate(Resources.Load(prefabPath));
		go.name = go.name.Replace("(Clone)", string.Empty);
		go.transform.position = position;

		SpriteTextureLoader loader = go.GetComponent<SpriteTextureLoader>();
		if(loader == null) {
			loader = go.AddComponent<SpriteTextureLoader>();
		}
		loader.spriteRenderer = go.GetComponent<SpriteRenderer>();
		loader.spritePath = spritePath;
		loader.spriteName = spriteName;
		loader.LoadSprite();

		TravelObjectsHandler.Instance.HandleObjectSceneAddition(go.GetComponent<DraggableItem>(), prefabPath);
		return go;
	}
}
