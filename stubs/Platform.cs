// Stand-in for the ad platform: there are no ads behind it. Video ads can be shown, one is ready
// until it is asked for, and asking tells the listener; no ad is watched, so nothing is awarded.
using System;

public static class Platform {
	public enum AwardType { Adrenaline }

	public static int awardAdrenalineNum;
	public static bool videoAdsReady = true;
	static Action videoStateListener;

	public static bool CanShowVideoAds() { return true; }
	public static bool IsVideoAdsReady() { return videoAdsReady; }

	public static void DisplayVideoAds(AwardType type) {
		videoAdsReady = false;
		if (videoStateListener != null) videoStateListener();
	}

	public static void SetVideoStateListener(Action listener) { videoStateListener += listener; }
	public static void RemoveVideoStateListener(Action listener) { videoStateListener -= listener; }
	public static void HideFeatureView() { }
}
