using System.Linq;
using UnityEngine;
using Xunit;

public class KitTests {
	const string Prompt = "com.unity3d.player.UnityPlayer.currentActivity.showPrompt";

	// Show() loads, places and fades in the button (impression); a click behind the lock asks for the prompt; Hide() fades out.
	[Fact]
	public void HomeScreenButtonFadesInAndAClickAsksForTheParentalLock() {
		using (HomeScreenService service = Scene.Service(s => { s.OriginX = 0.8f; s.OriginY = 0.1f; })) {
			Scene.HomeScreen(service);
			TBHomeScreenButton.Show();
			Scene.Wait(0.1f);
			GUITexture button = Scene.HomeButton();
			Assert.Equal(new[] { "/v2/button", "/v2/button/image.png" }, service.Requests.Select(r => r.Path));
			Assert.Equal(new Vector3(0.8f, 0.1f, 0f), button.transform.position);
			Assert.Equal(new Rect(10f, 10f, 64f, 64f), button.pixelInset);
			Assert.True(button.enabled);
			Scene.Wait(0.5f);
			Assert.InRange(button.color.a, 0.45f, 0.65f);
			Scene.Wait(0.6f);
			Assert.InRange(button.color.a, 0.95f, 1f);
			var impression = Scene.Tracked("Storefront - Impression").Single();
			Assert.Equal("Telvelix Town 2", impression["name"]);
			Assert.Equal("fadeIn", impression["animation"]);
			Assert.Equal("0.1", impression["Android Kit Version"]);

			Scene.Click(button);
			Assert.Equal("Telvelix Town 2", Scene.Tracked("X-Promo - Clicks Home Screen Icon").Single()["name"]);
			Assert.Equal(Prompt, EngineHost.JavaCalls.Last());
			Assert.Empty(EngineHost.OpenedURLs);
			Assert.Empty(AndroidBrowser.OpenedURLs);

			TBHomeScreenButton.Hide();
			Scene.Wait(0.5f);
			Assert.InRange(button.color.a, 0.35f, 0.55f);
			Scene.Wait(0.6f);
			Assert.False(button.enabled);
		}
	}

	// Without the lock a click opens the target in the configured browser; the setting turned off slides it down.
	[Theory]
	[InlineData("external")]
	[InlineData("inApp")]
	public void HomeScreenButtonSlidesUpAndAClickOpensTheTarget(string browser) {
		using (HomeScreenService service = Scene.Service(s => { s.AnimationType = "slideUp"; s.ShowParentalLock = false; s.BrowserType = browser; })) {
			Scene.HomeScreen(service);
			TBHomeScreenButton.Show();
			Scene.Wait(0.1f);
			GUITexture button = Scene.HomeButton();
			Assert.True(button.enabled);
			Assert.InRange(button.pixelInset.y, -64f, -10f);
			Scene.Wait(0.6f);
			Assert.Equal(10f, button.pixelInset.y, 0);

			Scene.Click(button);
			string[] opened = browser == "external" ? EngineHost.OpenedURLs : AndroidBrowser.OpenedURLs.ToArray();
			Assert.Equal(new[] { service.Settings.TargetURL }, opened);
			Assert.DoesNotContain(Prompt, EngineHost.JavaCalls);

			PlayerPrefs.SetInt("cross_promotion_enabled", 0);
			Scene.Wait(0.5f);
			Assert.False(button.enabled);
			Assert.Equal(-64f, button.pixelInset.y, 0);
		}
	}

	// A configuration that is not JSON builds no button.
	[Fact]
	public void MalformedConfigurationBuildsNoButton() {
		using (HomeScreenService service = Scene.Service(s => s.MalformedJson = true)) {
			Scene.HomeScreen(service);
			TBHomeScreenButton.Show();
			Scene.Wait(0.5f);
			Assert.Equal(new[] { "/v2/button" }, service.Requests.Select(r => r.Path));
			Assert.Null(Scene.HomeButton());
			Assert.Empty(Scene.Tracked("Storefront - Impression"));
		}
	}

	// A malformed reply is not kept: the next scene asks again and shows the real button.
	[Fact]
	public void AfterAMalformedReplyTheNextSceneAsksAgain() {
		using (HomeScreenService service = Scene.Service(s => s.MalformedJson = true)) {
			Scene.HomeScreen(service);
			TBHomeScreenButton.Show();
			Scene.Wait(0.2f);
			service.Settings.MalformedJson = false;
			EngineHost.LoadScene("Map", () => new GameObject("HomeScreenButton").AddComponent<TBHomeScreenButton>().HomeScreenButtonServiceBaseURL = service.BaseURL);
			Scene.Wait(0.2f);
			Assert.Equal(new[] { "/v2/button", "/v2/button", "/v2/button/image.png" }, service.Requests.Select(r => r.Path));
			Assert.Equal(new Rect(10f, 10f, 64f, 64f), Scene.HomeButton().pixelInset);
			Assert.Equal(64, Scene.HomeButton().texture.width);
		}
	}

	// SetButtonVisibility: shown when network, setting and Show() allow; hidden when any goes; shown again without reloading.
	[Fact]
	public void ButtonShowsOnlyWithNetworkSettingAndShow() {
		using (HomeScreenService service = Scene.Service(s => s.AnimationType = "none")) {
			Scene.HomeScreen(service);
			EngineHost.SetInternetReachability(NetworkReachability.NotReachable);
			TBHomeScreenButton.Show();
			Scene.Wait(0.2f);
			Assert.Empty(service.Requests);

			EngineHost.SetInternetReachability(NetworkReachability.ReachableViaCarrierDataNetwork);
			Scene.Wait(0.2f);
			GUITexture button = Scene.HomeButton();
			Assert.True(button.enabled);
			EngineHost.SetInternetReachability(NetworkReachability.NotReachable);
			Scene.Wait(0.1f);
			Assert.False(button.enabled);
			EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
			Scene.Wait(0.1f);
			Assert.True(button.enabled);

			PlayerPrefs.SetInt("cross_promotion_enabled", 0);
			Scene.Wait(0.1f);
			Assert.False(button.enabled);
			PlayerPrefs.SetInt("cross_promotion_enabled", 1);
			Scene.Wait(0.1f);
			Assert.True(button.enabled);

			TBHomeScreenButton.Hide();
			Scene.Wait(0.1f);
			Assert.False(button.enabled);
			Assert.Equal(2, service.Requests.Length);
			Assert.Equal(3, Scene.Tracked("Storefront - Impression").Length);
		}
	}

	// The request's fields (bundle id from the data path); missing fields default to 0, null and the parental lock on.
	[Fact]
	public void RequestNamesAppAndScreenAndMissingFieldsTakeDefaults() {
		string[] omitted = { "originX", "originY", "textureX", "textureY", "targetName", "showParentalLock" };
		using (HomeScreenService service = Scene.Service(s => { s.AnimationType = "none"; s.ShowParentalLock = false; s.Omitted = omitted; })) {
			Scene.HomeScreen(service);
			EngineHost.SetPersistentDataPath(System.IO.Path.Combine(Scene.DataPath, "com.draletra.telvelixtown", "files"));
			TBHomeScreenButton.Show();
			Scene.Wait(0.1f);
			var query = service.Requests[0].Query;
			Assert.Equal(new[] { "com.draletra.telvelixtown", "", "English", "1024", "768", "132", "", "" },
				new[] { "bundleId", "platform", "language", "screenWidth", "screenHeight", "screenDPI", "installedApps", "appStore" }.Select(k => query[k]));

			GUITexture button = Scene.HomeButton();
			Assert.Equal(Vector3.zero, button.transform.position);
			Assert.Equal(new Rect(0f, 0f, 64f, 64f), button.pixelInset);
			Assert.Null(Scene.Tracked("Storefront - Impression").Single()["name"]);
			Scene.Click(button);
			Assert.Equal(Prompt, EngineHost.JavaCalls.Last());
			Assert.Empty(EngineHost.OpenedURLs);
		}
	}

	// The press hooks are for subclasses; this one counts them.
	class CountingButton : TelvelixButton {
		public int downs, ups, presses;
		public override void OnButtonDown() { downs++; }
		public override void OnButtonUp() { ups++; }
		public override void OnButtonPress() { presses++; }
	}

	// The density's texture at the anchor, fading; pressed by a finger, released by one sliding off; deaf behind the lock or faded out.
	[Theory]
	[InlineData(132f, 100, 1f)]
	[InlineData(200f, 150, 1.5f)]
	[InlineData(320f, 200, 2f)]
	public void TelvelixButtonIsDrawnForTheDensityFadesAndIsPressedByAFinger(float dpi, int width, float scale) {
		Scene.Reset();
		EngineHost.SetScreen(Scene.ScreenWidth, Scene.ScreenHeight, dpi);
		ParentalLock.visible = false;
		CountingButton button = null;
		EngineHost.LoadScene("StartScreen", () => {
			button = new GameObject("TelvelixButton").AddComponent<CountingButton>();
			button.platform = Application.platform;
			button.mdpi = EngineHost.CreateTexture("mdpi", 100, 50);
			button.hdpi = EngineHost.CreateTexture("hdpi", 150, 75);
			button.xhdpi = EngineHost.CreateTexture("xhdpi", 200, 100);
			button.normalizedAnchor = new Vector2(0.9f, 0.1f);
			button.inset = new Vector2(-10f, 5f);
		});
		button.FadeIn(1f);
		Scene.Wait(0.5f);
		GUIDrawing drawn = EngineHost.GUIDrawn.Single();
		Assert.Equal(width, drawn.image.width);
		Assert.Equal(new Rect(921.6f - width / 2f - 10f * scale, 76.8f - width / 4f + 5f * scale, width, width / 2f), drawn.position);
		Assert.InRange(drawn.color.a, 0.45f, 0.55f);

		// the button's middle in screen pixels: a finger that slides off, then a press
		Vector2 on = new Vector2(drawn.position.x + width / 2f, Scene.ScreenHeight - drawn.position.y - width / 4f);
		Finger(on, on + new Vector2(0f, width));
		Finger(on, on);
		Assert.Equal(new[] { 2, 2, 1 }, new[] { button.downs, button.ups, button.presses });
		ParentalLock.visible = true;
		Finger(on, on);
		ParentalLock.visible = false;
		button.FadeOut(0.5f);
		Scene.Wait(0.6f);
		Assert.Equal(0f, EngineHost.GUIDrawn.Single().color.a);
		Finger(on, on);
		Assert.Equal(new[] { 2, 2, 1 }, new[] { button.downs, button.ups, button.presses });
	}

	static void Finger(Vector2 down, Vector2 up) {
		EngineHost.TouchDown(1, down);
		EngineHost.Step();
		if (up != down) {
			EngineHost.TouchMove(1, up);
			EngineHost.Step();
		}
		EngineHost.TouchUp(1, up);
		EngineHost.Step();
	}

	// The intro, drawn white, starts the analytics with no token or app name (the Android part compiles out).
	[Fact]
	public void IntroStartsTheAnalyticsWithoutTheAndroidSettings() {
		Scene.Reset();
		TBGrowTool.InitArguments = null;
		Texture2D white = EngineHost.CreateTexture("white", 4, 4);
		EngineHost.RegisterLevel("StartScreen", null);
		EngineHost.LoadScene("Intro", () => new GameObject("Intro").AddComponent<Intro>().white = white);
		EngineHost.Step();
		Assert.Equal(new Rect(0f, 0f, Scene.ScreenWidth, Scene.ScreenHeight), EngineHost.GUIDrawn.Single().position);
		Assert.Same(white, EngineHost.GUIDrawn.Single().image);
		Scene.Wait(0.7f);
		Assert.Equal(new[] { "", "", "" }, TBGrowTool.InitArguments);
		Assert.Empty(EngineHost.JavaCalls);
		Assert.Equal("StartScreen", Application.loadedLevelName);
	}
}
