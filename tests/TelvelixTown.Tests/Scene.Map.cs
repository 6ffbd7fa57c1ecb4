using UnityEngine;

// The levels around the rooms: the map, the start screen and the intro.
public static partial class Scene {
	// A camera as the map and the title use it, looking at (0, y).
	static Camera LevelCamera(float y) {
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, y, -10f);
		Camera cam = camera.AddComponent<Camera>();
		cam.orthographicSize = ScreenHeight / 200f;
		new GameObject("Room");
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<InputManager>();
		managers.AddComponent<AudioManager>();
		return cam;
	}

	// A tappable sprite with its collider, drawn above the background.
	static T Button<T>(string name, float x, float y) where T : Component {
		SpriteRenderer sprite = Sprite(null, name, x, y, 1.2f, 1.2f);
		sprite.sortingOrder = 10;
		sprite.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
		return sprite.gameObject.AddComponent<T>();
	}

	// The map, as a new launch of the game finds it: the camera with its ShakyCamera, the music, a location
	// button with its Squash and door for each room, the reset button, SceneSwitch, and the TravelObjectsHandler.
	public static void MapLevel() {
		Map.willZoomOut = false;
		AddClip("mapSelectLocation");
		EngineHost.RegisterLevel("Map", () => {
			ShakyCamera shaky = LevelCamera(0f).gameObject.AddComponent<ShakyCamera>();
			new GameObject("Travel").AddComponent<TravelObjectsHandler>();
			new GameObject("SceneSwitch").AddComponent<SceneSwitch>();
			AudioSource music = new GameObject("MapMusic").AddComponent<AudioSource>();
			music.clip = EngineHost.CreateClip("musicMap", 60f);
			music.loop = true;
			Map map = new GameObject("Map").AddComponent<Map>();
			map.fadingMusic = music.gameObject.AddComponent<FadingMusic>();
			map.shakyCam = shaky;
			map.policeSiren = new GameObject("PoliceSiren").AddComponent<AnimatedSprite>();
			map.resturantLamps = new GameObject("RestaurantLamps").AddComponent<AnimatedSprite>();
			map.guiButtons = new AnimatedButton[] { Button<ResetButton>("ResetButton", 4f, 3f) };
			float x = -3f;
			foreach (string room in new[] { "Restaurant", "Park" }) {
				MapLocationButton location = Button<MapLocationButton>(room, x, 0f);
				location.levelToLoad = room;
				location.squash = location.gameObject.AddComponent<Squash>();
				location.door = Sprite(location.transform, room + "_Door", 0f, -0.3f, 0.4f, 0.6f).gameObject.AddComponent<AnimatedSprite>();
				x += 4f;
			}
		});
	}

	// The start screen: the parade of characters (their feet on the shadows' line) and the play button.
	public static void StartScreen(int characters) {
		EngineHost.CreatePrefab("Prefabs/Other/CharacterShadow", go => go.AddComponent<SpriteRenderer>());
		EngineHost.RegisterLevel("StartScreen", () => {
			LevelCamera(-3f);
			new GameObject("Shadows");
			GameObject parade = new GameObject("Characters");
			parade.transform.position = new Vector3(0f, -5.95f, 0f);
			for (int i = 0; i < characters; i++) Character("Walker" + i, 0f, -5.95f, parade.transform);
			parade.AddComponent<StartScreenCharacters>();
			Button<PlayGame>("PlayButton", 0f, -1f);
		});
	}

	// The intro: a white screen while the movie plays.
	public static void Intro() {
		EngineHost.RegisterLevel("Intro", () => {
			LevelCamera(0f);
			new GameObject("Intro").AddComponent<Intro>().white = EngineHost.CreateTexture("white", 4, 4);
		});
	}
}
