using UnityEngine;

// The kitchen: food, pans, drinks and the ice-cream parlour, with the prefabs, sprites and clips they load,
// and a finger that carries an item to a point.
public static partial class Scene {
	const string FoodAtlas = "Graphics/Restaurant/Items_SUFFIX/Items_1";
	public const string FoodAtlasHd = "Graphics/Restaurant/Items_hd/Items_1";

	// An edible item; its name is the recipe key, its id name@x.
	public static T Food<T>(string name, float x, float y, float width = 0.8f, float height = 0.4f, Transform parent = null) where T : DraggableItem {
		T food = Loaded(Item<T>(name, x, y, width, height, parent), width, height);
		food.isEdible = true;
		food.GetComponent<DraggableItemData>().uniqueID = name + "@" + x;
		return food;
	}

	public static DraggableItem Food(string name, float x, float y, float width = 0.8f, float height = 0.4f, Transform parent = null) {
		return Food<DraggableItem>(name, x, y, width, height, parent);
	}

	// As a room's items are: the sprite from the restaurant atlas through a SpriteTextureLoader, save data of this room.
	public static T Loaded<T>(T item, float width, float height) where T : DraggableItem {
		item.GetComponent<SpriteRenderer>().sprite = AddSprite(FoodAtlasHd, item.name, width, height);
		SpriteTextureLoader loader = item.gameObject.AddComponent<SpriteTextureLoader>();
		loader.spritePath = FoodAtlas;
		loader.spriteName = item.name;
		DraggableItemData data = item.GetComponent<DraggableItemData>();
		data.originalScene = Application.loadedLevelName;
		data.texturePath = "Graphics/Restaurant/Items_SUFFIX/";
		return item;
	}

	// A pan or a board: a draggable container; a pan fries what is put in it.
	public static ContainerSurface Pan(string name, float x, float y, bool fries) {
		DraggableContainer pan = Loaded(Item<DraggableContainer>(name, x, y, 1.4f, 0.3f), 1.4f, 0.3f);
		ContainerSurface surface = fries ? pan.gameObject.AddComponent<FryingContainerSurface>() : pan.gameObject.AddComponent<ContainerSurface>();
		surface.canCookFood = fries;
		return surface;
	}

	// The fried sprites, the prefab and sprite of a recipe's result, the transform particles and the sounds.
	public static void Kitchen(params string[] results) {
		foreach (string fried in new string[] { "ChickenFried", "SteakFried", "FishFried" }) AddSprite("Graphics/Restaurant/Items_hd/" + fried, fried, 0.8f, 0.3f);
		AddSprite("Graphics/Store/Items_hd/EggFried", "EggFried", 0.8f, 0.2f);
		foreach (string result in results) {
			string[] nameAndAtlas = result.Split('@');
			EngineHost.CreatePrefab("Prefabs/Food/" + nameAndAtlas[0], go => {
				go.AddComponent<SpriteRenderer>().sortingLayerName = "Items";
				go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.4f);
				go.AddComponent<DraggableItem>().isEdible = true;
			});
			AddSprite("Graphics/Food/Items_hd/" + nameAndAtlas[1], nameAndAtlas[0], 1f, 0.4f);
		}
		foreach (string effect in new string[] { "FoodTransformParticles", "LiquidParticles", "LakeSplashParticles" }) {
			EngineHost.CreatePrefab("Prefabs/Effects/" + effect, go => go.AddComponent<ParticleSystem>());
		}
		foreach (string clip in new string[] { "makeFood", "puff", "CharacterDrink", "pourDrink", "coffeeMaker" }) AddClip(clip, 10f);
	}

	// A cup, a jug or a can: a draggable item with its DrinkContainerSurface and its "<Name>_Liquid" sprite.
	public static T Drink<T>(string name, float x, float y, int servings, bool refillable) where T : DrinkContainerSurface {
		DraggableItem item = Loaded(Item(name, x, y, 0.4f, 0.5f), 0.4f, 0.5f);
		AddSprite(FoodAtlasHd, name + "_Liquid", 0.4f, 0.5f);
		T drink = item.gameObject.AddComponent<T>();
		drink.numberOfDrinkServings = servings;
		drink.isRefillable = refillable;
		drink.liquidColor = Color.red;
		return drink;
	}

	// The name of the sprite the item shows.
	public static string Shows(Component item) {
		Sprite sprite = item.GetComponent<SpriteRenderer>().sprite;
		return sprite != null ? sprite.name : null;
	}

	// The item of that name in the scene (a recipe's result), or null.
	public static DraggableItem Made(string name) {
		return System.Array.Find(Object.FindObjectsOfType<DraggableItem>(), i => i.name == name);
	}

	// The clips playing on the sources under an emitter.
	public static string[] SoundsOn(Component emitter) {
		return System.Array.ConvertAll(System.Array.FindAll(emitter.GetComponentsInChildren<AudioSource>(), a => a.isPlaying), a => a.clip.name);
	}

	// A finger picks the item up (at its position + grab) and moves a little: the item snaps to dragOffset above
	// the finger and rides there.
	static Vector3 carryLift, carryFinger;
	public static void PickUp(DraggableItem item, Vector3 grab = default(Vector3)) {
		Vector3 from = item.transform.position + grab;
		EngineHost.TouchDown(1, ScreenPoint(from));
		EngineHost.Run(0.3f);
		carryFinger = from + new Vector3(0.1f, 0f, 0f);
		EngineHost.TouchMove(1, ScreenPoint(carryFinger));
		EngineHost.Step();
		carryLift = item.transform.position - carryFinger;
	}

	// The finger moves in ten frames so that the item's centre ends at target; the finger stays down.
	public static void MoveTo(Vector3 target) {
		Vector3 from = carryFinger;
		carryFinger = target - carryLift;
		for (int i = 1; i <= 10; i++) {
			EngineHost.TouchMove(1, ScreenPoint(Vector3.Lerp(from, carryFinger, i / 10f)));
			EngineHost.Step();
		}
	}

	public static void LetGo(float settle = 1.5f) {
		EngineHost.TouchUp(1, ScreenPoint(carryFinger));
		EngineHost.Run(settle);
	}

	// Picks the item up and lets go of it with its centre over target.
	public static void Carry(DraggableItem item, Vector3 target, float settle = 1.5f, Vector3 grab = default(Vector3)) {
		PickUp(item, grab);
		MoveTo(target);
		LetGo(settle);
	}
}
