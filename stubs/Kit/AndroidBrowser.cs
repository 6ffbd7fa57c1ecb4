// Stand-in for AndroidBrowser (the maker's kit: an in-app browser on Android): logs the URL it was asked to open.
using System.Collections.Generic;
using UnityEngine;

public static class AndroidBrowser {
	// The URLs it was asked to open, oldest first, for the host to read.
	public static readonly List<string> OpenedURLs = new List<string>();

	public static void OpenStorefrontURL(string url) {
		Debug.Log("AndroidBrowser: open storefront URL " + url);
		OpenedURLs.Add(url);
	}
}
