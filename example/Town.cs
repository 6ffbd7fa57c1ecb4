using System.Collections.Generic;
using UnityEngine;

// The host's part of the game: the assets the scripts load (blank sprites, silent clips, prefab templates)
// and the scenes "Intro", "StartScreen", "Map" and "Restaurant", built as the real scenes hold their objects.
public static class Town {
	public const int ScreenWidth = 1024;
	public const int ScreenHeight = 768;
	public const float Dpi = 132f;

	// The texture set Utilities picks for a screen 768 pixels high
	private const string Suffix = "hd";

	// TravelObjectsHandler's first run puts these characters and hats on the sidewalk
	private static readonly string[] SidewalkCharacters = {
		"Anton", "Baby", "Bebis", "Beric", "Bo", "Dohanna", "Fanna", "Gomez", "Havanna", "Kalinka", "Kenta", "LilRiff",
		"Maki", "Mick", "MrWiz", "Nebula", "Nova", "StikkFigga", "Toppy", "Vera", "WoaMiao", "Pablo", "Mia", "Hisa"
	};
	// A few of them parade on the start screen
	private static readonly string[] Parade = { "Anton", "Bo", "Fanna", "Gomez", "Maki", "Vera" };
	// The robots wear their hats on the body
	private static readonly string[] Headless = { "MrWiz", "StikkFigga", "WoaMiao" };
	private static readonly string[][] HatAtlases = {
		new string[] { "Hats_1", "Chef_Hat", "Cylinder_Hat", "Fanna_Hat", "Gomez_Hat", "Kenta_Hat", "MrWiz_Hat", "StikkFigga_Hat", "Store_Hat" },
		new string[] { "Hats_2", "Havanna_Hat", "LilRiff_Hat" },
		new string[] { "Hats_3", "Beric_Hat", "IceCream_Hat", "Maki_Hat", "Police_Hat" }
	};

	private static readonly string[] Clips = {
		"pickUpHardObject", "pickUpLightObject", "pickUpSoftObject", "pickUpWetObject",
		"putDownHardObject", "putDownLightObject", "putDownSoftObject", "putDownWetObject",
		"pickUpCharacter", "putDownCharacter", "characterWalkFast", "characterWalkSlow",
		"characterChew", "characterChewCrispy", "characterChewSloppy", "lampButton", "puff", "makeFood", "putInTrash",
		"fart1", "fart2", "fart3", "fart4", "fart5", "fart6", "mapSelectLocation"
	};

	// The restaurant's loose items travel as these prefabs
	private const string ItemPrefabs = "Prefabs/Restaurant/Items/";

	private static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	public static void Register() {
		RegisterAssets();
		EngineHost.RegisterLevel("Intro", BuildIntro);
		EngineHost.RegisterLevel("StartScreen", BuildStartScreen);
		EngineHost.RegisterLevel("Restaurant", BuildRestaurant);
		EngineHost.RegisterLevel("Map", BuildMap);
	}

	// ***************** ASSETS *****************

	private static void RegisterAssets() {
		string background = "Graphics/Backgrounds/Restaurant_" + Suffix + "/";
		Art(background, "Restaurant_Background_1", 10.24f, 7.68f);
		Art(background, "Restaurant_Background_2", 10.24f, 7.68f);
		Art(background, "Table", 5.2f, 1.1f);
		Art(background, "Shelf", 2.6f, 0.25f);
		Art(background, "TrashCan", 0.8f, 1.2f);
		Art(background, "CeilingLamp", 0.9f, 0.7f);

		string items = "Graphics/Restaurant/Items_" + Suffix + "/";
		Art(items, "Chicken", 0.8f, 0.5f);
		Art(items, "ChickenFried", 0.8f, 0.45f);
		Art(items, "Bun", 0.7f, 0.4f);
		Art(items, "Cup", 0.4f, 0.45f);
		Art(items, "Lamp", 0.5f, 1f);
		Art(items, "FryingPan", 1f, 0.3f);
		Art("Graphics/Food/Items_" + Suffix + "/Food_1", "ChickenBurger", 0.8f, 0.6f);

		string startScreen = "Graphics/StartScreen/" + Suffix + "/StartScreen";
		Art(startScreen, "CharacterShadow", 1f, 0.3f);
		Art(startScreen, "PlayButton", 1.6f, 1.6f);
		Art(startScreen, "Logo", 6f, 2f);

		foreach (string[] atlas in HatAtlases) {
			for (int i = 1; i < atlas.Length; i++) {
				Art("Graphics/Accessories/Hats_" + Suffix + "/" + atlas[0], atlas[i], 0.8f, 0.5f);
			}
		}

		string picker = "Graphics/Backgrounds/CharacterPicker_Backgrounds/Restaurant/" + Suffix + "/";
		Art(picker, "Sidewalk_1", 3.4f, 1.3f);
		Art(picker, "Sidewalk_2", 3.4f, 1.3f);
		Art(picker, "Sidewalk_3", 3.4f, 1.3f);
		Art(picker, "Wall", 10.24f, 2.6f);
		Art(picker, "SidewalkButton", 0.9f, 0.9f);

		string map = "Graphics/Map/Map_" + Suffix + "/";
		Art(map, "Map_Background", 12f, 9f);
		Art(map, "Map_Restaurant", 2.4f, 2f);
		Art(map, "Map_ResetButton", 0.8f, 0.8f);
		for (int i = 0; i < 4; i++) {
			Art(map, "Map_Restaurant_Door_0" + i, 0.6f, 0.8f);
			Art(map, "Map_Restaurant_Lamps_0" + i, 2f, 0.4f);
			Art(map, "Map_PoliceStation_Siren_0" + i, 0.5f, 0.3f);
		}

		foreach (string clip in Clips) {
			EngineHost.AddResource("Audio/" + clip, EngineHost.CreateClip(clip, 0.8f));
		}
		EngineHost.AddResource("Audio/mapMusic", EngineHost.CreateClip("mapMusic", 16f));

		List<string> characters = new List<string>(SidewalkCharacters);
		characters.Add("Waiter");
		foreach (string name in characters) {
			string atlas = "Graphics/Characters/" + name + "_" + Suffix + "/Character_" + name;
			Art(atlas, "Character_" + name + "_Body", 0.7f, 0.6f);
			Art(atlas, "Character_" + name + "_Head", 0.8f, 0.7f);
			Art(atlas, "Character_" + name + "_Face_Default", 0.55f, 0.4f);
			Art(atlas, "Character_" + name + "_Face_Blink", 0.55f, 0.4f);
			Art(atlas, "Character_" + name + "_ArmLeft", 0.18f, 0.55f);
			Art(atlas, "Character_" + name + "_ArmRight", 0.18f, 0.55f);
			Art(atlas, "Character_" + name + "_LegLeft", 0.2f, 0.5f);
			Art(atlas, "Character_" + name + "_LegRight", 0.2f, 0.5f);

			string characterName = name;
			EngineHost.CreatePrefab("Prefabs/Characters/" + name, root => Character(root, characterName));
		}

		foreach (string[] atlas in HatAtlases) {
			for (int i = 1; i < atlas.Length; i++) {
				EngineHost.CreatePrefab("Prefabs/Accessories/" + atlas[i], Hat);
			}
		}

		ItemPrefab<DraggableItem>("Chicken", chicken => {
			chicken.isEdible = true;
			chicken.audioType = GeneralItem.AudioType.wet;
		});
		ItemPrefab<DraggableItem>("Bun", bun => bun.isEdible = true);
		ItemPrefab<DraggableItem>("Cup", cup => cup.audioType = GeneralItem.AudioType.light);
		ItemPrefab<DraggableItem>("Lamp", lamp => lamp.gameObject.AddComponent<LightSource>().currentBrightness = 0f);
		ItemPrefab<DraggableContainer>("FryingPan", pan => pan.gameObject.AddComponent<FryingContainerSurface>().canCookFood = true);

		EngineHost.CreatePrefab("Prefabs/Food/ChickenBurger", root => {
			root.AddComponent<SpriteRenderer>().sprite = sprites["ChickenBurger"];
			root.GetComponent<SpriteRenderer>().sortingLayerName = "Items";
			root.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.6f);
			root.AddComponent<DraggableItem>().isEdible = true;
		});

		// What eating, cooking and combining load: particle systems that count their particles
		EngineHost.CreatePrefab("Prefabs/Effects/EatParticles", root => {
			Particles(root);
			GameObject crumbs = new GameObject("EatParticles_Crumbs");
			crumbs.transform.parent = root.transform;
			Particles(crumbs);
		});
		EngineHost.CreatePrefab("Prefabs/Effects/FoodTransformParticles", root => Particles(root));

		EngineHost.CreatePrefab("Prefabs/Other/CharacterShadow", root => root.AddComponent<SpriteRenderer>().sortingLayerName = "Items");
	}

	// A blank sprite served from a folder (path ends in "/") or as one of an atlas's sprites
	private static void Art(string path, string name, float width, float height) {
		Sprite sprite = EngineHost.CreateSprite(name, width, height);
		EngineHost.AddResource(path.EndsWith("/") ? path + name : path, sprite);
		sprites[name] = sprite;
	}

	// A loose item of the restaurant as the prefab it travels as; its sprite is loaded where it arrives
	private static void ItemPrefab<T>(string name, System.Action<T> setup) where T : DraggableItem {
		EngineHost.CreatePrefab(ItemPrefabs + name, root => {
			root.AddComponent<SpriteRenderer>().sortingLayerName = "Items";
			root.AddComponent<BoxCollider2D>().size = sprites[name].bounds.size;
			setup(root.AddComponent<T>());
		});
	}

	private static void Particles(GameObject go) {
		ParticleSystem particles = go.AddComponent<ParticleSystem>();
		particles.loop = false;
		particles.playOnAwake = false;
	}

	// ***************** THE INTRO AND THE START SCREEN *****************

	// The first scene: a white screen while the intro movie plays
	private static void BuildIntro() {
		MainCamera();
		new GameObject("Intro").AddComponent<Intro>().white = EngineHost.CreateTexture("White", 4, 4);
	}

	// The title: some of the town's characters walk along their shadows' line below the logo and the play button
	private static void BuildStartScreen() {
		MainCamera().transform.position = new Vector3(0f, -3f, -10f);
		new GameObject("Room");
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<InputManager>();
		managers.AddComponent<AudioManager>();

		new GameObject("Shadows");
		GameObject parade = new GameObject("Characters");
		parade.transform.position = new Vector3(0f, -5.95f, 0f);
		foreach (string name in Parade) {
			GameObject character = new GameObject(name);
			character.transform.parent = parade.transform;
			Character(character, name);
		}
		parade.AddComponent<StartScreenCharacters>();

		SpriteRenderer logo = Sprite("Logo", null, 0f, -0.6f, "Items", 20);
		SpriteRenderer play = Sprite("PlayButton", null, 0f, -2.8f, "Items", 20);
		play.gameObject.AddComponent<BoxCollider2D>().size = play.sprite.bounds.size;

		GameObject music = new GameObject("TitleMusic");
		AudioSource source = music.AddComponent<AudioSource>();
		source.clip = EngineHost.CreateClip("titleMusic", 16f);
		source.loop = true;
		source.playOnAwake = false;
		TitleMusic title = music.AddComponent<TitleMusic>();
		title.playGameButton = play.gameObject.AddComponent<PlayGame>();
		title.logo = logo.gameObject.AddComponent<BeatSway>();
	}

	// ***************** THE RESTAURANT *****************

	private static void BuildRestaurant() {
		GameObject camera = MainCamera();
		camera.AddComponent<DraggableCamera>();

		new GameObject("Room");
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<InputManager>();
		managers.AddComponent<SurfaceManager>();
		managers.AddComponent<AudioManager>();
		managers.AddComponent<TravelObjectsHandler>();
		managers.AddComponent<Utilities>();
		managers.AddComponent<RecipeBank>();
		managers.AddComponent<StateChangeRecipeBank>();
		managers.AddComponent<SceneSwitch>().fadeTexture = EngineHost.CreateTexture("Fade", 4, 4);

		Transform background = new GameObject("Background").transform;
		Sprite("Restaurant_Background_1", background, -5.12f, 0f, "Background", 0);
		Sprite("Restaurant_Background_2", background, 5.12f, 0f, "Background", 0);

		// The ceiling lamp lights the room
		SpriteRenderer ceilingLamp = Sprite("CeilingLamp", null, 0f, 3.3f, "Background", 1);
		ceilingLamp.gameObject.AddComponent<LightSource>().range = 12f;

		// Surfaces: the floor, a table, a shelf on the wall and the trash, whose opening is above the floor
		Transform surfaces = new GameObject("Surfaces").transform;
		Surface<FloorSurface>("FloorSurfaceBottom", surfaces, 0f, -2f, 20.48f, 1.4f);
		TabletopSurface table = Surface<TabletopSurface>("Table", surfaces, 0.5f, -1.4f, 5f, 0.3f);
		table.tabletopSprite = Sprite("Table_Sprite", table.transform, 0f, -0.4f, "Items", OrderForBottom(-2.35f), "Table");
		ShelfSurface shelf = Surface<ShelfSurface>("Shelf", surfaces, -3.4f, 0.9f, 2.6f, 0.2f);
		Sprite("Shelf_Sprite", shelf.transform, 0f, -0.05f, "Items", 1, "Shelf");
		TrashCanSurface trash = Surface<TrashCanSurface>("TrashCan", surfaces, -3.7f, -1.8f, 0.7f, 1.1f);
		SpriteRenderer trashSprite = trash.gameObject.AddComponent<SpriteRenderer>();
		trashSprite.sprite = sprites["TrashCan"];
		trashSprite.sortingLayerName = "Items";
		trashSprite.sortingOrder = OrderForBottom(-2.4f);

		GameObject waiter = new GameObject("Waiter");
		Character(waiter, "Waiter");
		waiter.transform.parent = new GameObject("Characters").transform;
		waiter.transform.position = new Vector3(3.6f, -2.1f, 0f);
		SaveData(waiter, "Character_Waiter", "Graphics/Characters/Waiter_SUFFIX/Character_Waiter", "Prefabs/Characters/Waiter");
		// what the character holds and wears is saved under its parts' ids, as TravelObjectsHandler names a spawned character's
		foreach (Transform part in waiter.transform) {
			if (part.name != "PivotTransforms") {
				part.gameObject.AddComponent<ItemData>().uniqueID = part.name;
			}
		}

		// Loose items fall to the surface below them when the room starts
		Transform looseItems = new GameObject("LooseItems").transform;
		Item("Chicken", looseItems, -2.8f, -2f);
		Item("Bun", looseItems, -2.8f, 1.4f);
		Item("Cup", looseItems, -3.9f, 1.4f);
		Item("Lamp", looseItems, 2.6f, -0.6f);
		Item("FryingPan", looseItems, -1.3f, -0.9f);
		Item("Cylinder_Hat", looseItems, 1.8f, -0.9f, "Prefabs/Accessories/", "Graphics/Accessories/Hats_SUFFIX/Hats_1");

		// Below the room: the sidewalk that carries the characters between the rooms
		CharacterPickerArea picker = new GameObject("CharacterPickerArea").AddComponent<CharacterPickerArea>();
		picker.Wall = new GameObject("Wall").AddComponent<Wall>();
		picker.Wall.transform.parent = picker.transform;
		picker.Sidewalk = new GameObject("Sidewalk").AddComponent<Sidewalk>();
		picker.Sidewalk.transform.parent = picker.transform;
		picker.Sidewalk.gameObject.AddComponent<DraggableSidewalk>();
		picker.SidewalkSurface = new GameObject("SidewalkSurface").AddComponent<SidewalkSurface>();
		picker.SidewalkSurface.Sidewalk = picker.Sidewalk;
		picker.SidewalkSurface.transform.parent = picker.Sidewalk.transform;
		picker.SidewalkSurface.gameObject.AddComponent<ItemData>().uniqueID = "SidewalkSurface";

		// Last, so that its Start, which tints the room from the lights, runs after theirs, which register them
		new GameObject("LightManager").AddComponent<LightManager>();
	}

	// The order Utilities.LayerOrderForPosition gives a thing standing at that y
	private static int OrderForBottom(float y) {
		return (int)(ScreenHeight * 10f - y * 100f);
	}

	private static GameObject MainCamera() {
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>().orthographicSize = ScreenHeight / 200f;
		return camera;
	}

	private static SpriteRenderer Sprite(string name, Transform parent, float x, float y, string layer, int order, string spriteName = null) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = sprites[spriteName != null ? spriteName : name];
		renderer.sortingLayerName = layer;
		renderer.sortingOrder = order;
		return renderer;
	}

	// A surface with a box collider of that size, its centre at (x, y), and the id the save gives the items on it
	private static T Surface<T>(string name, Transform parent, float x, float y, float width, float height) where T : Surface {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		go.AddComponent<ItemData>().uniqueID = "Restaurant_" + name;
		return go.AddComponent<T>();
	}

	// An item placed from the prefab it travels as, its sprite loaded from its folder or atlas, with its save data
	private static void Item(string name, Transform parent, float x, float y, string prefabs = ItemPrefabs, string texturePath = "Graphics/Restaurant/Items_SUFFIX/") {
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefabs + name));
		go.name = name;
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, 0f);
		SpriteTextureLoader loader = go.AddComponent<SpriteTextureLoader>();
		loader.spritePath = texturePath;
		loader.spriteName = name;
		SaveData(go, "Restaurant_" + name, texturePath, prefabs + name);
	}

	private static void SaveData(GameObject go, string uniqueID, string texturePath, string prefabPath) {
		DraggableItemData data = go.AddComponent<DraggableItemData>();
		data.uniqueID = uniqueID;
		data.texturePath = texturePath;
		data.prefabPath = prefabPath;
		data.originalScene = "Restaurant";
	}

	// A character from its body parts, standing with its feet at the root. The parts are named as the
	// character's sprites, which is what the scripts look for (ArmLeft, Head, Face_Default...) and what a
	// hat's saved parent ("Character_Beric_Head") refers to.
	private static void Character(GameObject root, string name) {
		bool headless = System.Array.IndexOf(Headless, name) >= 0;
		string prefix = "Character_" + name + "_";

		BoxCollider2D box = root.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.8f, 1.8f);
		box.center = new Vector2(0f, 0.9f);

		Part(root.transform, prefix + "LegLeft", -0.14f, 0.25f);
		Part(root.transform, prefix + "LegRight", 0.14f, 0.25f);
		SpriteRenderer body = Part(root.transform, prefix + "Body", 0f, 0.8f);
		SpriteRenderer armLeft = Part(root.transform, prefix + "ArmLeft", -0.44f, 0.85f);
		SpriteRenderer armRight = Part(root.transform, prefix + "ArmRight", 0.44f, 0.85f);
		SpriteRenderer head = headless ? body : Part(root.transform, prefix + "Head", 0f, 1.45f);

		BoxCollider2D headBox = head.gameObject.AddComponent<BoxCollider2D>();
		headBox.size = head.sprite.bounds.size;
		CharacterHeadSurface headSurface = head.gameObject.AddComponent<CharacterHeadSurface>();
		headSurface.hatPositionBottomEdge = new Vector3(0f, head.sprite.bounds.extents.y, 0f);
		headSurface.mouthPosition = new Vector3(0f, -0.2f, 0f);
		SpriteRenderer face = Part(head.transform, prefix + "Face_Default", 0f, -0.05f);

		Transform pivots = new GameObject("PivotTransforms").transform;
		pivots.parent = root.transform;
		pivots.localPosition = Vector3.zero;
		Arm(armLeft, pivots, "Pivot_Left");
		Arm(armRight, pivots, "Pivot_Right");

		if (name == "Baby") {
			root.AddComponent<DraggableBaby>();
		} else {
			root.AddComponent<DraggableCharacter>();
		}
		root.AddComponent<Character>();
		root.AddComponent<EyeBlink>().OpenEyesSpriteRenderer = face;
	}

	private static SpriteRenderer Part(Transform parent, string name, float x, float y) {
		return Sprite(name, parent, x, y, "Items", 0);
	}

	// An arm swings from its shoulder and holds things in its hand
	private static void Arm(SpriteRenderer arm, Transform pivots, string pivotName) {
		Transform shoulder = new GameObject(pivotName).transform;
		shoulder.parent = pivots;
		shoulder.position = arm.transform.position + new Vector3(0f, 0.25f, 0f);

		BoxCollider2D hand = arm.gameObject.AddComponent<BoxCollider2D>();
		hand.size = new Vector2(0.3f, 0.3f);
		hand.center = new Vector2(0f, -0.25f);
		arm.gameObject.AddComponent<CharacterHandSurface>();
		arm.gameObject.AddComponent<FollowLimb>().PivotTransform = shoulder;
	}

	private static void Hat(GameObject root) {
		SpriteRenderer renderer = root.AddComponent<SpriteRenderer>();
		renderer.sprite = sprites[root.name];
		renderer.sortingLayerName = "Items";
		root.AddComponent<BoxCollider2D>().size = renderer.sprite.bounds.size;
		root.AddComponent<DraggableHat>();
		root.AddComponent<HatSurface>();
	}

	// ***************** THE MAP *****************

	private static void BuildMap() {
		GameObject camera = MainCamera();
		ShakyCamera shakyCam = camera.AddComponent<ShakyCamera>();

		GameObject managers = new GameObject("Managers");
		managers.AddComponent<InputManager>();
		managers.AddComponent<AudioManager>();
		managers.AddComponent<TravelObjectsHandler>();
		managers.AddComponent<SceneSwitch>().fadeTexture = EngineHost.CreateTexture("Fade", 4, 4);

		Sprite("Background", null, 0f, 0f, "Background", 0, "Map_Background");

		// The restaurant's building: a tap zooms into it and loads the room
		SpriteRenderer building = Sprite("Restaurant", null, -2f, -0.5f, "Items", 10, "Map_Restaurant");
		building.gameObject.AddComponent<BoxCollider2D>().size = building.sprite.bounds.size;
		MapLocationButton restaurant = building.gameObject.AddComponent<MapLocationButton>();
		restaurant.levelToLoad = "Restaurant";
		restaurant.squash = building.gameObject.AddComponent<Squash>();
		restaurant.door = MapAnimation("Restaurant_Door", "Map_Restaurant_Door_00", building.transform, 0f, -0.6f, false);

		Map map = new GameObject("Map").AddComponent<Map>();
		map.resturantLamps = MapAnimation("Restaurant_Lamps", "Map_Restaurant_Lamps_00", building.transform, 0f, 0.9f, true);
		map.policeSiren = MapAnimation("PoliceStation_Siren", "Map_PoliceStation_Siren_00", null, 3f, 1.2f, true);
		map.animations = new AnimatedSprite[] { restaurant.door };
		map.shakyCam = shakyCam;

		SpriteRenderer reset = Sprite("ResetButton", null, 4.4f, 3.1f, "Items", 20, "Map_ResetButton");
		reset.gameObject.AddComponent<BoxCollider2D>().size = reset.sprite.bounds.size;
		map.guiButtons = new AnimatedButton[] { reset.gameObject.AddComponent<ResetButton>() };

		GameObject music = new GameObject("MapMusic");
		AudioSource source = music.AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>("Audio/mapMusic");
		source.loop = true;
		source.playOnAwake = false;
		music.AddComponent<MapMusic>().squashes = new Squash[] { restaurant.squash };
		map.fadingMusic = music.AddComponent<FadingMusic>();
	}

	private static AnimatedSprite MapAnimation(string name, string firstFrame, Transform parent, float x, float y, bool loop) {
		SpriteRenderer renderer = Sprite(name, parent, x, y, "Items", 11, firstFrame);
		AnimatedSprite animation = renderer.gameObject.AddComponent<AnimatedSprite>();
		animation.hdAnimAtlasPath = "Graphics/Map/Map_" + Suffix + "/";
		animation.loop = loop;
		animation.fps = 10f;
		return animation;
	}
}
