using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

// Starts the game on the engine stand-in: loads the first scene, the intro, which goes on to the start screen,
// then plays the commands read from standard input
// with a finger on the screen and engine frames. The game's log goes to standard error.
public static class Program {
	private const string Usage = "commands: drag NAME X Y, tap NAME, wait SECONDS, show, quit";
	// Engine time after loading and after a drag or a tap
	private const float SettleTime = 1f;
	// A dragging finger moves at most this many pixels a frame
	private const float FingerSpeed = 10f;
	private const int FingerId = 1;

	public static int Main(string[] args) {
		string dataPath = Path.Combine(Path.GetTempPath(), "TelvelixTown");
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data" && i + 1 < args.Length) {
				dataPath = args[++i];
			} else {
				Console.Error.WriteLine("usage: dotnet run --project example [-- --data DIR]");
				return 2;
			}
		}
		Directory.CreateDirectory(dataPath);

		EngineHost.Reset();
		EngineHost.SetScreen(Town.ScreenWidth, Town.ScreenHeight, Town.Dpi);
		EngineHost.SetPersistentDataPath(dataPath);
		Town.Register();
		Application.LoadLevel("Intro");
		EngineHost.Run(SettleTime);

		string level = Application.loadedLevelName;
		Console.WriteLine("Telvelix Town, " + level + " (saved in " + dataPath + ")");
		Console.WriteLine(Usage);
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			if (Console.IsInputRedirected) {
				Console.WriteLine("> " + string.Join(" ", words));
			}
			if (words[0] == "quit") {
				break;
			}
			Command(words);
			if (Application.loadedLevelName != level) {
				level = Application.loadedLevelName;
				Console.WriteLine("Telvelix Town, " + level);
			}
		}

		EngineHost.Quit();
		return 0;
	}

	private static void Command(string[] words) {
		float x, y, seconds;
		switch (words[0]) {
		case "drag":
			if (words.Length < 4 || !Number(words[words.Length - 2], out x) || !Number(words[words.Length - 1], out y)) {
				Console.WriteLine("error: drag NAME X Y");
				return;
			}
			Act(string.Join(" ", words, 1, words.Length - 3), new Vector3(x, y, 0f));
			break;
		case "tap":
			if (words.Length < 2) {
				Console.WriteLine("error: tap NAME");
				return;
			}
			Act(string.Join(" ", words, 1, words.Length - 1), null);
			break;
		case "wait":
			if (words.Length != 2 || !Number(words[1], out seconds) || seconds < 0f) {
				Console.WriteLine("error: wait SECONDS");
				return;
			}
			EngineHost.Run(seconds);
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("error: unknown command " + words[0] + "; " + Usage);
			break;
		}
	}

	private static bool Number(string text, out float value) {
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	// A finger on the object: dragged to the world point, or a tap when there is none; then the object's state,
	// unless it took the player to another level
	private static void Act(string name, Vector3? to) {
		string level = Application.loadedLevelName;
		GameObject go = GameObject.Find(name);
		if (go == null) {
			Console.WriteLine("error: no object named " + name);
			return;
		}

		// the finger moves on the screen: if the room scrolls meanwhile, it stays where it is on the glass
		Vector2 start = ScreenPoint(TouchPoint(go));
		Vector2 end = to.HasValue ? ScreenPoint(to.Value) : start;
		EngineHost.TouchDown(FingerId, start);
		if (to.HasValue) {
			// the item lifts, then the finger moves at most FingerSpeed pixels a frame and rests before letting go
			EngineHost.Run(0.3f);
			int steps = Mathf.Max(1, Mathf.CeilToInt((end - start).magnitude / FingerSpeed));
			for (int i = 1; i <= steps; i++) {
				EngineHost.TouchMove(FingerId, Vector3.Lerp(start, end, i / (float)steps));
				EngineHost.Step();
			}
			EngineHost.Run(0.2f);
		} else {
			EngineHost.Step();
		}
		EngineHost.TouchUp(FingerId, end);
		EngineHost.Run(SettleTime);

		if (Application.loadedLevelName == level) {
			Console.WriteLine(go != null && go.activeInHierarchy ? Describe(go) : name + " is gone");
		}
	}

	// The middle of what the player sees of it: an item's visual centre, else its collider's
	private static Vector3 TouchPoint(GameObject go) {
		GeneralItem item = go.GetComponent<GeneralItem>();
		if (item != null) {
			Vector2 center = item.Center();
			return go.transform.position + new Vector3(center.x, center.y, 0f);
		}
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		if (box != null) {
			return go.transform.TransformPoint(new Vector3(box.center.x, box.center.y, 0f));
		}
		return go.transform.position;
	}

	private static Vector2 ScreenPoint(Vector3 world) {
		Vector3 point = Camera.main.WorldToScreenPoint(world);
		return new Vector2(point.x, point.y);
	}

	// ***************** SHOW *****************

	private static void Show() {
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}, {1:0.0} s", Application.loadedLevelName, Time.time));
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
			if (go.transform.parent == null) {
				Show(go.transform, 1);
			}
		}
	}

	private static void Show(Transform transform, int depth) {
		if (!transform.gameObject.activeInHierarchy) {
			return;
		}
		Console.WriteLine(new string(' ', depth * 2) + Describe(transform.gameObject));
		foreach (Transform child in transform) {
			Show(child, depth + 1);
		}
	}

	// Name, parent, world position, sorting order, sprite and what a player would see of its state
	private static string Describe(GameObject go) {
		Transform parent = go.transform.parent;
		Vector3 position = go.transform.position;
		string line = string.Format(CultureInfo.InvariantCulture, "{0}  parent={1}  at ({2:0.00}, {3:0.00})",
			go.name, parent != null ? parent.name : "-", position.x, position.y);

		GeneralItem item = go.GetComponent<GeneralItem>();
		Renderer renderer = go.GetComponent<Renderer>();
		if (item != null) {
			line += "  order=" + item.GetSortingOrder();
		} else if (renderer != null) {
			line += "  order=" + renderer.sortingOrder;
		}
		SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			line += "  sprite=" + (spriteRenderer.sprite != null ? spriteRenderer.sprite.name : "none");
		}

		List<string> flags = new List<string>();
		if (renderer != null && !renderer.enabled) {
			flags.Add("hidden");
		}
		if (item is DraggableItem && ((DraggableItem)item).IsBeingDragged) {
			flags.Add("dragged");
		}
		if (item != null && item.isCooked) {
			flags.Add("cooked");
		}
		BaseCharacter character = go.GetComponent<BaseCharacter>();
		if (character != null && character.isSleeping) {
			flags.Add("sleeping");
		}
		if (character is Character && ((Character)character).isSittingDown) {
			flags.Add("sitting");
		}
		if (character is Character && ((Character)character).IsOnSidewalk) {
			flags.Add("on sidewalk");
		}
		DraggableGift gift = go.GetComponent<DraggableGift>();
		if (gift != null) {
			flags.Add(gift.hasBeenUnwrapped ? "unwrapped" : "wrapped");
		}
		LightSource light = go.GetComponent<LightSource>();
		if (light != null) {
			flags.Add(light.isLit() ? "lit" : "off");
		}
		BaseToggleSprite toggle = go.GetComponent<BaseToggleSprite>();
		if (toggle != null && toggle.hasBeenToggled) {
			flags.Add("toggled");
		}
		TappableDoorItem door = go.GetComponent<TappableDoorItem>();
		if (door != null && door.isOpen) {
			flags.Add("open");
		}
		foreach (AudioSource source in go.GetComponents<AudioSource>()) {
			if (source.isPlaying && source.clip != null) {
				flags.Add("playing " + source.clip.name);
			}
		}

		return flags.Count > 0 ? line + "  [" + string.Join(", ", flags) + "]" : line;
	}
}
