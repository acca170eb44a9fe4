// Stand-in for the ad service's banner handler (not a rebuild): it only records and prints.
using UnityEngine;

public static class GoogleAdsHandler {
	public static bool BannerShown { get; private set; }

	public static void ShowBanner() { BannerShown = true; Debug.Log("Ad banner shown"); }

	public static void HideBanner() { BannerShown = false; Debug.Log("Ad banner hidden"); }
}
