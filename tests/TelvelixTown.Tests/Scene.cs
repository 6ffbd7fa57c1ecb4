using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is one global state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the smallest scene a test needs, holding its objects as the real rooms do,
// and drives it through the engine stand-in: frames, touches and the assets a scene loads.
public static partial class Scene {
	public const int ScreenWidth = 1024;
	public const int ScreenHeight = 768;

	public static string DataPath;

	// A fresh engine with its own save folder.
	public static void Reset() {
		EngineHost.Reset();
		EngineHost.SetScreen(ScreenWidth, ScreenHeight, 132f);
		EngineHost.Seed(1);
		DataPath = Path.Combine(Path.GetTempPath(), "TelvelixTownTests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		EngineHost.SetPersistentDataPath(DataPath);
	}

	// Resets the engine and loads a room: the camera, the managers, the background,
	// "Surfaces" with FloorSurfaceBottom, "Characters" and "LooseItems"; build adds the rest.
	// Runs the frames the room needs to settle (initial sorting after 0.2 s).
	public static void Room(Action build, string level = "Restaurant") {
		Reset();
		EngineHost.RegisterLevel(level, () => BuildRoom(build));
		Application.LoadLevel(level);
		EngineHost.Run(0.5f);
	}

	// What every room holds; build adds the rest before the LightManager.
	public static void BuildRoom(Action build = null) {
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		Camera cam = camera.AddComponent<Camera>();
		cam.orthographicSize = ScreenHeight / 200f;
		camera.AddComponent<DraggableCamera>();

		new GameObject("Room");
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<InputManager>();
		managers.AddComponent<SurfaceManager>();
		managers.AddComponent<AudioManager>();
		managers.AddComponent<TravelObjectsHandler>();
		managers.AddComponent<RecipeBank>();
		managers.AddComponent<StateChangeRecipeBank>();

		GameObject background = new GameObject("Background");
		Sprite(background.transform, "Background", 0f, 0f, 20.48f, ScreenHeight / 100f);

		GameObject surfaces = new GameObject("Surfaces");
		Surface<FloorSurface>("FloorSurfaceBottom", surfaces.transform, 0f, -3.2f, 20f, 1.2f);
		new GameObject("Characters");
		new GameObject("LooseItems");
		if (build != null) build();
		// Last, so that its Start, which tints the room from the lights, runs after theirs, which register them
		new GameObject("LightManager").AddComponent<LightManager>();
	}

	// A child sprite with a blank sprite of that size.
	public static SpriteRenderer Sprite(Transform parent, string name, float x, float y, float width, float height) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = EngineHost.CreateSprite(name, width, height);
		return renderer;
	}

	// A surface with a box collider of that size, its centre at (x, y).
	public static T Surface<T>(string name, Transform parent, float x, float y, float width, float height) where T : Surface {
		GameObject go = new GameObject(name);
		if (parent == null) parent = GameObject.Find("Surfaces").transform;
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go.AddComponent<T>();
	}

	// A draggable item: a sprite of that size, its collider, the item script and its save data.
	public static T Item<T>(string name, float x, float y, float width = 1f, float height = 1f, Transform parent = null) where T : DraggableItem {
		GameObject go = new GameObject(name);
		go.transform.parent = parent != null ? parent : GameObject.Find("LooseItems").transform;
		go.transform.position = new Vector3(x, y, 0f);
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = EngineHost.CreateSprite(name, width, height);
		renderer.sortingLayerName = "Items";
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		T item = go.AddComponent<T>();
		go.AddComponent<DraggableItemData>().uniqueID = name;
		return item;
	}

	public static DraggableItem Item(string name, float x, float y, float width = 1f, float height = 1f, Transform parent = null) {
		return Item<DraggableItem>(name, x, y, width, height, parent);
	}

	public static Vector2 ScreenPoint(Vector3 world) {
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return new Vector2(p.x, p.y);
	}

	// A finger from one world point to another over several frames, then released; then the drop settles.
	public static void Drag(Vector3 from, Vector3 to, int fingerId = 1, float settle = 1.5f) {
		EngineHost.TouchDown(fingerId, ScreenPoint(from));
		EngineHost.Run(0.3f);
		const int steps = 10;
		for (int i = 1; i <= steps; i++) {
			EngineHost.TouchMove(fingerId, ScreenPoint(Vector3.Lerp(from, to, i / (float)steps)));
			EngineHost.Step();
		}
		EngineHost.Run(0.2f);
		EngineHost.TouchUp(fingerId, ScreenPoint(to));
		EngineHost.Run(settle);
	}

	public static void Drag(Component item, float x, float y, float settle = 1.5f) {
		Drag(item.transform.position, new Vector3(x, y, 0f), 1, settle);
	}

	// A finger down and up on the spot within a frame or two.
	public static void Tap(Vector3 at, int fingerId = 1, float settle = 1f) {
		EngineHost.TouchDown(fingerId, ScreenPoint(at));
		EngineHost.Step();
		EngineHost.TouchUp(fingerId, ScreenPoint(at));
		EngineHost.Run(settle);
	}

	public static void Tap(Component target, float settle = 1f) {
		Tap(target.transform.position, 1, settle);
	}

	public static void Wait(float seconds) {
		EngineHost.Run(seconds);
	}

	// Assets a scene loads: a blank sprite served at path, a silent clip under Audio/.
	public static Sprite AddSprite(string path, string name, float width = 1f, float height = 1f) {
		Sprite sprite = EngineHost.CreateSprite(name, width, height);
		EngineHost.AddResource(path, sprite);
		return sprite;
	}

	public static AudioClip AddClip(string name, float length = 1f) {
		AudioClip clip = EngineHost.CreateClip(name, length);
		EngineHost.AddResource("Audio/" + name, clip);
		return clip;
	}
}
