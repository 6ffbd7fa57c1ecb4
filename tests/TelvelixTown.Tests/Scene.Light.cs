using UnityEngine;

// Lamps, the sun and the toggled things of the lighting and toggle tests.
public static partial class Scene {

	// A lamp on the floor: a draggable item with its LightSource, lit or not.
	public static LightSource Lamp(string name, float x, bool lit, float range = 20f, bool lightBackground = true) {
		LightSource light = Item(name, x, -2.5f, 0.6f, 1.2f).gameObject.AddComponent<LightSource>();
		light.range = range;
		light.lightBackground = lightBackground;
		light.currentBrightness = lit ? light.maxBrightness : light.minBrightness;
		return light;
	}

	// The AudioSource playing a clip of that name, or null.
	public static AudioSource PlayingSource(string clipName) {
		foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) {
			if (source.isPlaying && source.clip != null && source.clip.name == clipName) return source;
		}
		return null;
	}

	// The sun in the window: a tappable item with Sun, SunLightSource and ToggleSun, its sky holding the
	// sun and the moon, and the day and night ambience. The room's SceneSwitch saves it on leaving.
	public static Sun SunInWindow(float rotationTime) {
		AddClip("ambienceDay", 5f);
		AddClip("ambienceNight", 5f);
		new GameObject("SceneSwitch").AddComponent<SceneSwitch>();
		TabletopSurface window = Surface<TabletopSurface>("Window", null, 6f, 1f, 3f, 0.2f);
		GameObject go = Item("Sun", 6f, 1.6f, 1f, 1f, window.transform).gameObject;
		Sun sun = go.AddComponent<Sun>();
		sun.rotationTime = rotationTime;
		go.AddComponent<SunLightSource>();
		go.AddComponent<ToggleSun>();
		Transform sky = new GameObject("Sky").transform;
		sky.parent = go.transform;
		sky.localPosition = Vector3.zero;
		Sprite(sky, "Sun", 0f, 1f, 0.8f, 0.8f).gameObject.AddComponent<CelestialBody>();
		Sprite(sky, "Moon", 0f, -1f, 0.8f, 0.8f).gameObject.AddComponent<CelestialBody>();
		AmbienceDayAndNight ambience = new GameObject("Ambience").AddComponent<AmbienceDayAndNight>();
		ambience.dayClipName = "ambienceDay";
		ambience.nightClipName = "ambienceNight";
		return sun;
	}

	// Frames Name_00, Name_01, ... in the atlas Graphics/Animations_hd/Name; returns the first.
	public static Sprite Frames(string name, int count, float width, float height) {
		for (int i = 1; i < count; i++) AddSprite("Graphics/Animations_hd/" + name, name + "_0" + i, width, height);
		return AddSprite("Graphics/Animations_hd/" + name, name + "_00", width, height);
	}

	// An item showing the first of its frames, with an animated sprite of type T over them.
	public static T Animated<T>(string name, float x, float y, float width, float height, int frames) where T : AnimatedSprite {
		DraggableItem item = Item(name, x, y, width, height);
		item.GetComponent<SpriteRenderer>().sprite = Frames(name, frames, width, height);
		T animated = item.gameObject.AddComponent<T>();
		animated.hdAnimAtlasPath = "Graphics/Animations_hd/" + name;
		return animated;
	}

	// The TV on its table, switched off, and the disc stack; the frames and soundtrack of each movie and of "static".
	public static TVSurface TV(float x, params string[] movies) {
		foreach (string movie in movies) AddClip(movie, 4f);
		foreach (string movie in new System.Collections.Generic.List<string>(movies) { "static" }) {
			for (int i = 0; i < 3; i++) EngineHost.AddResource("Tv_Videos/" + movie + "/" + i, EngineHost.CreateTexture(movie + i, 160, 100));
		}
		TabletopSurface table = Surface<TabletopSurface>("TVTable", null, x, -1.2f, 3f, 0.2f);
		GameObject tv = Item("TV", x, -0.4f, 2f, 1.4f, table.transform).gameObject;
		tv.AddComponent<AudioSource>();
		Transform tray = new GameObject("DVDPos").transform;
		tray.parent = tv.transform;
		tray.localPosition = new Vector3(0.6f, -0.5f, 0f);
		SpriteRenderer screen = Sprite(tv.transform, "Screen", 0f, 0.1f, 1.6f, 1f);
		screen.enabled = false;
		screen.gameObject.AddComponent<TvAnimation>();
		TVSurface surface = tv.AddComponent<TVSurface>();
		tv.AddComponent<ToggleTV>();
		LightSource light = tv.AddComponent<LightSource>();
		light.lightBackground = false;
		light.currentBrightness = 0f;
		surface.discStackSurface = Surface<TabletopSurface>("DiscStack", null, -7.2f, -6.2f, 2f, 0.4f);
		return surface;
	}
}
