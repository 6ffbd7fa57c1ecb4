// Stand-in for the cross-promotion home-screen service: one request it received.
using System.Collections.Specialized;

public class HomeScreenServiceRequest {
	public readonly string Path;

	// The decoded query: bundleId, platform, language, screenWidth, screenHeight, screenDPI, installedApps, appStore.
	public readonly NameValueCollection Query;

	public HomeScreenServiceRequest(string path, NameValueCollection query) {
		Path = path;
		Query = query;
	}
}
