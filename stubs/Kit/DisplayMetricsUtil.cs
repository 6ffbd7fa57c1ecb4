// Stand-in for DisplayMetricsUtil (the maker's kit): the screen's Android density bucket, from Screen.dpi.
using UnityEngine;

public static class DisplayMetricsUtil {
	// Low to high density.
	public enum ResolutionType {
		ldpi,
		mdpi,
		hdpi,
		xhdpi
	}

	public static ResolutionType GetResolutionType() {
		float dpi = Screen.dpi;
		if (dpi <= 120f) {
			return ResolutionType.ldpi;
		}
		if (dpi <= 160f) {
			return ResolutionType.mdpi;
		}
		if (dpi <= 240f) {
			return ResolutionType.hdpi;
		}
		return ResolutionType.xhdpi;
	}
}
