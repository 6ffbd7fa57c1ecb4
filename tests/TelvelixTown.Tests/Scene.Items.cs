using UnityEngine;

// Scenes for the items-on-surfaces tests.
public static partial class Scene {
	// A surface of the room that is drawn by its own sprite, at that sorting order.
	public static T DrawnSurface<T>(string name, float x, float y, float width, float height, int order) where T : Surface {
		T surface = Surface<T>(name, null, x, y, width, height);
		SpriteRenderer renderer = surface.gameObject.AddComponent<SpriteRenderer>();
		renderer.sprite = EngineHost.CreateSprite(name, width, height);
		renderer.sortingOrder = order;
		return surface;
	}

	// A draggable container with its back side ("<name>_Back", taller by rim) drawn behind what is inside.
	public static DraggableContainer Container(string name, float x, float y, float width, float height, float rim = 0.4f) {
		DraggableContainer container = Item<DraggableContainer>(name, x, y, width, height);
		container.gameObject.AddComponent<ContainerSurface>();
		SpriteRenderer back = Sprite(container.transform, name + "_Back", 0f, rim * 0.5f, width, height + rim);
		back.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height + rim);
		back.gameObject.AddComponent<ContainerBackSide>();
		return container;
	}

	// Silent clips of 2 s.
	public static void ItemClips(params string[] names) {
		foreach (string name in names) AddClip(name, 2f);
	}

	// Whether an AudioManager source is playing the clip.
	public static bool Sounding(string clip) {
		return System.Array.Exists(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == clip && s.isPlaying);
	}

	// The sidewalk strip below the room, out of view: the SidewalkSurface a gift asks for.
	public static void SidewalkBelow() {
		string folder = "Graphics/Backgrounds/CharacterPicker_Backgrounds/" + Application.loadedLevelName + "/hd/";
		for (int i = 1; i <= 3; i++) AddSprite(folder + "Sidewalk_" + i, "Sidewalk_" + i, 4f, 1.4f);
		Sidewalk sidewalk = new GameObject("Sidewalk").AddComponent<Sidewalk>();
		GameObject surface = new GameObject("SidewalkSurface");
		surface.transform.parent = sidewalk.transform;
		surface.AddComponent<SidewalkSurface>().Sidewalk = sidewalk;
		sidewalk.transform.position = new Vector3(0f, -6f, 0f);
	}

	// A present prefab as the gift table loads it, and its closed and open sprites.
	public static void PresentPrefab(string name) {
		AddSprite("Graphics/Store/Items_hd/Items_4", name, 0.8f, 0.8f);
		AddSprite("Graphics/Store/Items_hd/Items_4", name + "_Open", 0.8f, 0.5f);
		EngineHost.CreatePrefab("Prefabs/Store/Items/" + name, root => {
			root.AddComponent<SpriteRenderer>().sprite = EngineHost.CreateSprite(name, 0.8f, 0.8f);
			root.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
			root.AddComponent<DraggableGift>();
		});
	}

	public static void ItemEffect(string name) {
		EngineHost.CreatePrefab("Prefabs/Effects/" + name, root => root.AddComponent<ParticleSystem>());
	}

	// A finger that moves from one world point to another over several frames and stays down; returns its screen position.
	public static Vector2 Hold(Vector3 from, Vector3 to, int fingerId = 1) {
		EngineHost.TouchDown(fingerId, ScreenPoint(from));
		EngineHost.Run(0.3f);
		Vector2 at = ScreenPoint(from);
		for (int i = 1; i <= 10; i++) {
			at = ScreenPoint(Vector3.Lerp(from, to, i / 10f));
			EngineHost.TouchMove(fingerId, at);
			EngineHost.Step();
		}
		return at;
	}

	// An AnimatedSprite with three frames <name>_00.._02, the first one shown.
	public static AnimatedSprite Animated(Component on, bool loop = false) {
		string atlas = "Graphics/Animations/" + on.name;
		SpriteRenderer renderer = on.GetComponent<SpriteRenderer>();
		Vector3 size = renderer.sprite.bounds.size;
		for (int i = 2; i >= 0; i--) renderer.sprite = AddSprite(atlas, on.name + "_0" + i, size.x, size.y);
		AnimatedSprite animated = on.gameObject.AddComponent<AnimatedSprite>();
		animated.animAtlasPath = atlas;
		animated.loop = loop;
		return animated;
	}
}
