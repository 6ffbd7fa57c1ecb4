// Stand-in for AndroidBrowser (the maker's kit: an in-app browser on Android): logs the URL it was asked to open.
using UnityEngine;

public static class AndroidBrowser {
	public static void OpenStorefrontURL(string url) {
		Debug.Log("AndroidBrowser: open storefront URL " + url);
	}
}
