// The kit's example: the home-screen button against its service stand-in, and a Telvelix button, on the engine stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	// A game's own Telvelix button: it prints its presses
	private class PrintingButton : TelvelixButton {
		public override void OnButtonDown() { Console.WriteLine("Telvelix button: down"); }
		public override void OnButtonUp() { Console.WriteLine("Telvelix button: up"); }
		public override void OnButtonPress() { Console.WriteLine("Telvelix button: pressed"); }
	}

	public static int Main() {
		using (HomeScreenService service = new HomeScreenService()) {
			service.Start();
			EngineHost.Reset();
			EngineHost.SetScreen(1024, 768, 132f);
			EngineHost.LoadScene("StartScreen", () => {
				new GameObject("HomeScreenButton").AddComponent<TBHomeScreenButton>().HomeScreenButtonServiceBaseURL = service.BaseURL;
				PrintingButton telvelix = new GameObject("TelvelixButton").AddComponent<PrintingButton>();
				telvelix.platform = Application.platform;
				telvelix.mdpi = EngineHost.CreateTexture("TelvelixButton", 100, 50);
				telvelix.normalizedAnchor = new Vector2(0.9f, 0.1f);
			});

			// the home-screen button: shown, then drawn once its configuration and image have come
			TBHomeScreenButton.Show();
			GUITexture button = null;
			for (int frame = 0; frame < 300 && (button == null || !button.enabled); frame++) {
				EngineHost.Step();
				button = UnityEngine.Object.FindObjectOfType<GUITexture>();
			}
			if (button == null || !button.enabled) {
				Console.WriteLine("Home-screen button: not drawn (requests: " + service.Requests.Length + ")");
				return 1;
			}
			Vector3 origin = button.transform.position;
			Rect inset = button.pixelInset;
			Rect onScreen = new Rect(origin.x * Screen.width + inset.x, origin.y * Screen.height + inset.y, inset.width, inset.height);
			Console.WriteLine("Home-screen button: drawn at " + Pixels(onScreen) + " from the bottom left, texture "
				+ button.texture.width + "x" + button.texture.height + " from " + service.Requests.Last().Path);
			Console.WriteLine("Home-screen button: " + Event("Storefront - Impression"));

			// it fades in over a second; then a click in its middle
			EngineHost.Run(1f);
			int javaCalls = EngineHost.JavaCalls.Length;
			Vector2 middle = new Vector2(onScreen.x + onScreen.width / 2f, onScreen.y + onScreen.height / 2f);
			EngineHost.MouseDown(middle);
			EngineHost.Step();
			EngineHost.MouseUp(middle);
			EngineHost.Step();
			string[] opened = EngineHost.OpenedURLs.Concat(AndroidBrowser.OpenedURLs).ToArray();
			Console.WriteLine("Home-screen button clicked: " + Event("X-Promo - Clicks Home Screen Icon") + "; " + (opened.Length > 0
				? "opened " + string.Join(", ", opened) : "parental prompt asked: " + string.Join(", ", EngineHost.JavaCalls.Skip(javaCalls))));

			// the Telvelix button: drawn at its anchor, and a finger tap in its middle (screen pixels from the bottom left)
			GUIDrawing drawn = EngineHost.GUIDrawn.Single();
			Rect at = drawn.position;
			Console.WriteLine("Telvelix button: drawn at its anchor (0.9, 0.1), " + Pixels(at) + " from the top left, texture " + drawn.image.name);
			Vector2 tap = new Vector2(at.x + at.width / 2f, Screen.height - at.y - at.height / 2f);
			EngineHost.TouchDown(1, tap);
			EngineHost.Step();
			EngineHost.TouchUp(1, tap);
			EngineHost.Step();
			EngineHost.Quit();
		}
		return 0;
	}

	// Screen pixels: corner and size
	private static string Pixels(Rect r) {
		return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}) {2:0.#}x{3:0.#} pixels", r.x, r.y, r.width, r.height);
	}

	// The last analytics event of that name, with its properties
	private static string Event(string name) {
		Dictionary<string, object> properties = TBGrowTool.TrackedEvents.Last(e => e.Key == name).Value;
		return "event \"" + name + "\" {" + string.Join(", ", properties.Select(p => p.Key + ": " + p.Value)) + "}";
	}
}
