using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The maker's kit: the home-screen button and its service, and what the kit and the device were asked.
public static partial class Scene {
	// The cross-promotion service stand-in, started, serving what configure sets.
	public static HomeScreenService Service(Action<HomeScreenServiceSettings> configure) {
		HomeScreenService service = new HomeScreenService();
		if (configure != null) configure(service.Settings);
		service.Start();
		return service;
	}

	// A new app session on the title screen, which holds the home-screen button pointed at the service.
	// The button's cached configuration and the kit's records are statics of the session: they start empty.
	public static TBHomeScreenButton HomeScreen(HomeScreenService service) {
		Reset();
		typeof(TBHomeScreenButton).GetField("cachedParams", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		TBHomeScreenButton.Hide();
		TBGrowTool.TrackedEvents.Clear();
		AndroidBrowser.OpenedURLs.Clear();
		ParentalLock.visible = false;
		TBHomeScreenButton button = null;
		EngineHost.LoadScene("StartScreen", () => {
			button = new GameObject("HomeScreenButton").AddComponent<TBHomeScreenButton>();
			button.HomeScreenButtonServiceBaseURL = service.BaseURL;
		});
		return button;
	}

	// The button the configuration built, or null.
	public static GUITexture HomeButton() {
		return UnityEngine.Object.FindObjectOfType<GUITexture>();
	}

	// A mouse click in the middle of a GUITexture: its viewport position plus its pixel inset.
	public static void Click(GUITexture button) {
		Vector3 p = button.transform.position;
		Rect r = button.pixelInset;
		Vector2 at = new Vector2(p.x * ScreenWidth + r.x + r.width / 2f, p.y * ScreenHeight + r.y + r.height / 2f);
		EngineHost.MouseDown(at);
		EngineHost.Step();
		EngineHost.MouseUp(at);
		EngineHost.Step();
	}

	// The properties of each event of that name that TBGrowTool was given.
	public static System.Collections.Generic.Dictionary<string, object>[] Tracked(string eventName) {
		return TBGrowTool.TrackedEvents.Where(e => e.Key == eventName).Select(e => e.Value).ToArray();
	}
}
