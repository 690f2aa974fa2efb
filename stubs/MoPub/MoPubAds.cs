// Stands in for the MoPub ads SDK (MoPub and MoPubManager): an ad unit is ready only after it was requested and a
// test's own call to Fill answered that request; showing a ready ad plays it at once.
using System;
using System.Collections.Generic;

public static class MoPub
{
	static readonly List<string> requestedVideos = new List<string>();
	static readonly List<string> requestedInterstitials = new List<string>();
	static readonly List<string> loadedVideos = new List<string>();
	static readonly List<string> loadedInterstitials = new List<string>();

	static void Add(List<string> adUnits, string adUnitId)
	{
		if (!adUnits.Contains(adUnitId)) adUnits.Add(adUnitId);
	}

	public static void requestRewardedVideo(string adUnitId)
	{
		Add(requestedVideos, adUnitId);
	}

	public static bool hasRewardedVideo(string adUnitId)
	{
		return loadedVideos.Contains(adUnitId);
	}

	public static void showRewardedVideo(string adUnitId)
	{
		if (!loadedVideos.Remove(adUnitId))
		{
			MoPubManager.RaiseRewardedVideoFailedToPlay(adUnitId, "No ad loaded");
			return;
		}
		Console.WriteLine("MoPub: rewarded video " + adUnitId + " played");
		// This stub always reports an empty label and amount 0, whereas the MoPub SDK reports the
		// reward set for the ad unit.
		MoPubManager.RaiseRewardedVideoReceivedReward(adUnitId, string.Empty, 0f);
	}

	public static void requestInterstitialAd(string adUnitId)
	{
		Add(requestedInterstitials, adUnitId);
	}

	public static void showInterstitialAd(string adUnitId)
	{
		if (!loadedInterstitials.Remove(adUnitId))
		{
			MoPubManager.RaiseInterstitialFailed(adUnitId);
			return;
		}
		Console.WriteLine("MoPub: interstitial " + adUnitId + " shown");
		MoPubManager.RaiseInterstitialDismissed(adUnitId);
	}

	/// <summary>
	/// Test side: the ad network answers the pending request of adUnitId (every pending request when null).
	/// </summary>
	public static void Fill(string adUnitId = null)
	{
		foreach (string id in new List<string>(requestedVideos))
		{
			if (adUnitId != null && id != adUnitId) continue;
			requestedVideos.Remove(id);
			// This stub raises no rewarded-video loaded event, whereas MoPub raises
			// onRewardedVideoLoadedEvent when a video loads.
			Add(loadedVideos, id);
		}
		foreach (string id in new List<string>(requestedInterstitials))
		{
			if (adUnitId != null && id != adUnitId) continue;
			requestedInterstitials.Remove(id);
			Add(loadedInterstitials, id);
			MoPubManager.RaiseInterstitialLoaded(id);
		}
	}
}

public static class MoPubManager
{
	public static event Action<string, string> onRewardedVideoFailedToPlayEvent;
	public static event Action<string, string, float> onRewardedVideoReceivedRewardEvent;
	public static event Action<string> onInterstitialLoadedEvent;
	public static event Action<string> onInterstitialFailedEvent;
	public static event Action<string> onInterstitialDismissedEvent;

	internal static void RaiseRewardedVideoFailedToPlay(string id, string error) { if (onRewardedVideoFailedToPlayEvent != null) onRewardedVideoFailedToPlayEvent(id, error); }
	internal static void RaiseRewardedVideoReceivedReward(string id, string label, float amount) { if (onRewardedVideoReceivedRewardEvent != null) onRewardedVideoReceivedRewardEvent(id, label, amount); }
	internal static void RaiseInterstitialLoaded(string id) { if (onInterstitialLoadedEvent != null) onInterstitialLoadedEvent(id); }
	internal static void RaiseInterstitialFailed(string id) { if (onInterstitialFailedEvent != null) onInterstitialFailedEvent(id); }
	internal static void RaiseInterstitialDismissed(string id) { if (onInterstitialDismissedEvent != null) onInterstitialDismissedEvent(id); }
}
