using System;
using System.IO;
using UnityEngine;

// The town: rooms with the character picker area at their bottom, the prefabs the sidewalk spawns, and the save file.
public static partial class Scene {
	public static string SaveFile {
		get { return Path.Combine(DataPath, "PersistentData_TelvelixTown.xml"); }
	}

	// A fresh engine with Restaurant and Park registered: each a room, its SceneSwitch, the picker area, then
	// build(level); the surfaces are saved by their names, and the items belong to the room, each with its prefab.
	// The sidewalk's characters are prefabs too: a name, then its hat or null.
	public static void Town(Action<string> build, params string[] travellers) {
		Reset();
		for (int i = 0; i < travellers.Length; i += 2) Traveller(travellers[i], travellers[i + 1]);
		EngineHost.Step();
		foreach (string room in new[] { "Restaurant", "Park" }) {
			string folder = "Graphics/Backgrounds/CharacterPicker_Backgrounds/" + room + "/hd/";
			for (int i = 1; i <= 3; i++) AddSprite(folder + "Sidewalk_" + i, "Sidewalk_" + i, 4f, 1.4f);
			AddSprite(folder + "Wall", "Wall", 6f, 5f);
			string level = room;
			EngineHost.RegisterLevel(level, () => {
				BuildRoom();
				new GameObject("SceneSwitch").AddComponent<SceneSwitch>();
				PickerArea();
				if (build != null) build(level);
				foreach (Surface surface in UnityEngine.Object.FindObjectsOfType<Surface>()) {
					if (surface.GetComponent<ItemData>() == null) surface.gameObject.AddComponent<ItemData>().uniqueID = surface.name;
				}
				foreach (DraggableItemData data in UnityEngine.Object.FindObjectsOfType<DraggableItemData>()) {
					data.originalScene = level;
					data.prefabPath = "Prefabs/Items/" + data.name;
					data.texturePath = "Graphics/Items_SUFFIX/";
					if (Resources.Load(data.prefabPath) == null) ItemPrefab(data.GetComponent<DraggableItem>());
				}
			});
		}
	}

	// The shipped save, served from Resources.
	public static void Original(PersistentData original) {
		string file = Path.Combine(DataPath, "original.xml");
		original.Save(file);
		EngineHost.AddResource("SaveData/PersistentData_TelvelixTown", EngineHost.CreateTextAsset("PersistentData_TelvelixTown", File.ReadAllText(file)));
	}

	// Loads a level as the engine does and lets it settle.
	public static void Visit(string level) {
		Application.LoadLevel(level);
		Wait(0.5f);
	}

	// Leaves the room through SceneSwitch, as the room's way back does.
	public static void Leave(string level) {
		SceneSwitch.Instance.StartFadeOutCustom(level, false);
		Wait(1.2f);
	}

	// The bottom of a room: CharacterPickerArea with the Sidewalk strip (the SidewalkSurface on it) and the Wall.
	// The floor is moved up to leave the sidewalk the bottom of the screen.
	static void PickerArea() {
		GameObject.Find("FloorSurfaceBottom").transform.position = new Vector3(0f, -1.2f, 0f);
		GameObject area = new GameObject("CharacterPickerArea");
		area.transform.position = new Vector3(0f, 0.5f, 0f);
		Sidewalk sidewalk = Child(area.transform, "Sidewalk").AddComponent<Sidewalk>();
		sidewalk.gameObject.AddComponent<DraggableSidewalk>();
		GameObject surface = Child(sidewalk.transform, "SidewalkSurface");
		surface.AddComponent<ItemData>().uniqueID = "SidewalkSurface";
		CharacterPickerArea picker = area.AddComponent<CharacterPickerArea>();
		picker.Sidewalk = sidewalk;
		picker.SidewalkSurface = surface.AddComponent<SidewalkSurface>();
		picker.SidewalkSurface.Sidewalk = sidewalk;
		picker.Wall = Child(area.transform, "Wall").AddComponent<Wall>();
	}

	static GameObject Child(Transform parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	// A character prefab as the sidewalk loads it: its parts named after it, without the scene's save data
	// (loading adds that); and its hat, a DraggableHat with its HatSurface.
	static void Traveller(string name, string hat) {
		GameObject holder = EngineHost.CreatePrefab("Holders/" + name, root => Character(name, 0f, 0f, root.transform));
		Transform character = holder.transform.GetChild(0);
		character.parent = null;
		foreach (Transform part in character) part.name = "Character_" + name + "_" + part.name;
		UnityEngine.Object.Destroy(character.GetComponent<DraggableItemData>());
		EngineHost.AddResource("Prefabs/Characters/" + name, character.gameObject);
		if (hat == null) return;
		EngineHost.CreatePrefab("Prefabs/Accessories/" + hat, go => {
			go.AddComponent<SpriteRenderer>().sprite = EngineHost.CreateSprite(hat, 1f, 0.5f);
			go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.5f);
			go.AddComponent<DraggableHat>();
			go.AddComponent<HatSurface>();
		});
	}

	// The prefab of a room's item, for when it is spawned in another room.
	static void ItemPrefab(DraggableItem item) {
		Vector2 size = item.GetComponent<BoxCollider2D>().size;
		bool edible = item.isEdible;
		EngineHost.CreatePrefab("Prefabs/Items/" + item.name, go => {
			go.AddComponent<SpriteRenderer>().sprite = EngineHost.CreateSprite(go.name, size.x, size.y);
			go.GetComponent<SpriteRenderer>().sortingLayerName = "Items";
			go.AddComponent<BoxCollider2D>().size = size;
			go.AddComponent<DraggableItem>().isEdible = edible;
		});
	}

	// What combining Tortillas and Chicken loads: the ChickenWrap prefab and its sprite.
	public static void ChickenWrap() {
		EngineHost.CreatePrefab("Prefabs/Food/ChickenWrap", go => {
			go.AddComponent<SpriteRenderer>().sortingLayerName = "Items";
			go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.4f);
			go.AddComponent<DraggableItem>().isEdible = true;
		});
		AddSprite("Graphics/Food/Items_hd/Food_1", "ChickenWrap", 1f, 0.4f);
		EngineHost.CreatePrefab("Prefabs/Effects/FoodTransformParticles", go => go.AddComponent<ParticleSystem>());
	}

	public static DraggableItem Edible(string name, float x, float y) {
		DraggableItem food = Item(name, x, y, 0.8f, 0.4f);
		food.isEdible = true;
		return food;
	}

	// A trash can standing on the floor, drawn by its own sprite.
	public static TrashCanSurface Trash(float x) {
		TrashCanSurface trash = Surface<TrashCanSurface>("Trash", null, x, -1.2f, 1f, 1f);
		SpriteRenderer sprite = trash.gameObject.AddComponent<SpriteRenderer>();
		sprite.sprite = EngineHost.CreateSprite("Trash", 1f, 1f);
		sprite.sortingOrder = Utilities.Instance.LayerOrderForPosition(new Vector3(x, -1.7f, 0f));
		return trash;
	}

	// A thing of the room that is saved but not dragged: a tap-only item with its sprite and collider.
	public static T Fixture<T>(string name, float x, float y, float width, float height) where T : TappableItem {
		GameObject go = Sprite(GameObject.Find("Surfaces").transform, name, x, y, width, height).gameObject;
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		ItemData data = go.AddComponent<ItemData>();
		data.uniqueID = name;
		data.shouldBeSaved = true;
		return go.AddComponent<T>();
	}

	// The saved town as the file holds it now.
	public static PersistentData Saved() {
		PersistentData data = new PersistentData();
		data.Load(SaveFile);
		return data;
	}

	public static SceneData SavedRoom(string level) {
		return Saved().SceneDatas.Find(s => s.SceneName == level);
	}
}
