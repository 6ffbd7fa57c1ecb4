// Stand-in for UnityEngine (Unity 4): the host's side of the engine (for tests and the example, never for game code).
using System;

namespace UnityEngine {

	public static class EngineHost {
		public static float FrameTime = 1f / 30f;

		// Raised once a frame right after the Update calls.
		internal static event Action FrameUpdate {
			add { EngineState.FrameUpdate += value; }
			remove { EngineState.FrameUpdate -= value; }
		}

		// Ends everything: scene, assets, levels, prefs, input; time back to 0.
		public static void Reset() {
			EngineState.Reset();
		}

		public static void SetScreen(int width, int height, float dpi) {
			Screen.s_Width = width;
			Screen.s_Height = height;
			Screen.s_Dpi = dpi;
		}

		public static void SetPersistentDataPath(string dir) {
			Application.s_PersistentDataPath = dir;
		}

		public static void Seed(int seed) {
			Random.seed = seed;
		}

		// Application.internetReachability; reachable over the local network after a reset.
		public static void SetInternetReachability(NetworkReachability reachability) {
			Application.s_InternetReachability = reachability;
		}

		// What the device was asked since the last reset, oldest first: the URLs given to Application.OpenURL,
		// and the Java methods called through AndroidJavaObject as "class.method".
		public static string[] OpenedURLs { get { return Application.openedURLs.ToArray(); } }
		public static string[] JavaCalls { get { return AndroidJavaObject.calls.ToArray(); } }

		// The assets given to Resources.UnloadAsset since the last reset, oldest first.
		public static Object[] UnloadedAssets { get { return Resources.unloaded.ToArray(); } }

		// What the last frame's OnGUI calls drew.
		public static GUIDrawing[] GUIDrawn { get { return GUI.drawn.ToArray(); } }

		// A blank sprite, size in world units (100 pixels per unit), pivot at its centre.
		public static Sprite CreateSprite(string name, float width, float height) {
			Texture2D texture = CreateTexture(name, Mathf.RoundToInt(width * 100f), Mathf.RoundToInt(height * 100f));
			return new Sprite(name, texture, new Vector2(width, height));
		}

		// A silent clip.
		public static AudioClip CreateClip(string name, float length) {
			return new AudioClip(name, length, 44100);
		}

		public static TextAsset CreateTextAsset(string name, string text) {
			TextAsset asset = new TextAsset(text);
			asset.name = name;
			return asset;
		}

		public static Texture2D CreateTexture(string name, int width, int height) {
			Texture2D texture = new Texture2D(width, height);
			texture.name = name;
			return texture;
		}

		// Served by Resources.Load(path); several assets may share a path.
		public static void AddResource(string path, Object asset) {
			Resources.Add(path, asset);
		}

		// Builds an asset template registered at path: its objects are never awake and never found.
		public static GameObject CreatePrefab(string path, Action<GameObject> build) {
			int slash = path.LastIndexOf('/');
			EngineState.templateDepth++;
			GameObject root;
			try {
				root = new GameObject(slash >= 0 ? path.Substring(slash + 1) : path);
				if (build != null) build(root);
			} finally {
				EngineState.templateDepth--;
			}
			Resources.Add(path, root);
			return root;
		}

		// Application.LoadLevel(name) ends the scene's objects and calls build.
		public static void RegisterLevel(string name, Action build) {
			EngineState.RegisterLevel(name, build);
		}

		public static void LoadScene(string name, Action build) {
			RegisterLevel(name, build);
			Application.LoadLevel(name);
		}

		public static void Step() {
			EngineState.Step();
		}

		// Frames until that much engine time has passed.
		public static void Run(float seconds) {
			double end = EngineState.time + seconds;
			while (EngineState.time < end - 1E-6) EngineState.Step();
		}

		public static void Quit() {
			EngineState.Quit();
		}

		public static void TouchDown(int fingerId, Vector2 screenPos) { Input.QueueTouch(Input.HostEvent.Down, fingerId, screenPos); }
		public static void TouchMove(int fingerId, Vector2 screenPos) { Input.QueueTouch(Input.HostEvent.Move, fingerId, screenPos); }
		public static void TouchUp(int fingerId, Vector2 screenPos) { Input.QueueTouch(Input.HostEvent.Up, fingerId, screenPos); }
		public static void TouchCancel(int fingerId) { Input.QueueTouch(Input.HostEvent.Cancel, fingerId, Vector2.zero); }

		public static void MouseDown(Vector2 screenPos) { Input.QueueMouse(Input.HostEvent.Down, screenPos); }
		public static void MouseUp(Vector2 screenPos) { Input.QueueMouse(Input.HostEvent.Up, screenPos); }
	}

	// One GUI.DrawTexture call: where (GUI pixels, origin at the top left), what, and with GUI.color and GUI.depth.
	public struct GUIDrawing {
		public readonly Rect position;
		public readonly Texture image;
		public readonly Color color;
		public readonly int depth;

		internal GUIDrawing(Rect position, Texture image, Color color, int depth) {
			this.position = position;
			this.image = image;
			this.color = color;
			this.depth = depth;
		}
	}
}
