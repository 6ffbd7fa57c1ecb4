// Stand-in for the cross-promotion home-screen service: what it serves, set by the example and the tests.
public class HomeScreenServiceSettings {
	// The GUITexture's position (viewport units) and its pixel inset.
	public float OriginX = 0f;
	public float OriginY = 0f;
	public float TextureX = 10f;
	public float TextureY = 10f;

	// The size of the served PNG, also sent as textureWidth and textureHeight.
	public int ImageWidth = 64;
	public int ImageHeight = 64;

	// "fadeIn", "slideUp", or anything else for none.
	public string AnimationType = "fadeIn";
	public bool ShowParentalLock = true;
	public string TargetURL = "https://store.example/apps/telvelix-town-2";
	public string TargetName = "Telvelix Town 2";

	// "external" opens with Application.OpenURL, "inApp" with AndroidBrowser.
	public string BrowserType = "external";

	// Serve a configuration that is not valid JSON.
	public bool MalformedJson = false;

	// The fields left out of the configuration (the button then takes its defaults).
	public string[] Omitted = new string[0];
}
