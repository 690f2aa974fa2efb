using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's ads through the MoPub SDK: a rewarded video after a failed fight, one for a second
/// daily reward, and an interstitial after a fight. Ads are only shown to players who passed the
/// age gate (profile MOPUB_QUALIFIED) and never when CheatManager.skipMoPubAds is set.
/// </summary>
public class MoPubAdManager : Manager<MoPubAdManager>
{
	/// <summary>
	/// Raised when a rewarded video ends: ad unit, whether it was watched to the reward, reward
	/// currency and amount.
	/// </summary>
	public static event Action<string, bool, string, int> rewardedVideoAdRewardEvent;

	public static event Action<string> interstitialDismissEvent;

	[SerializeField]
	private string failureVideoAdUnitId;

	[SerializeField]
	private string dailyRewardVideoAdUnitId;

	[SerializeField]
	private string postgameAdUnitId;

	private bool moPubEnabled;
	private List<string> loadedInterstitials = new List<string>();

	public bool MoPubEnabled
	{
		get { return moPubEnabled; }
	}

	void OnEnable()
	{
		MoPubManager.onRewardedVideoReceivedRewardEvent += OnRewardReceived;
		MoPubManager.onRewardedVideoFailedToPlayEvent += OnRewardedVideoFailed;
		MoPubManager.onInterstitialLoadedEvent += OnInterstitialLoaded;
		MoPubManager.onInterstitialFailedEvent += OnInterstitialDismissed;
		MoPubManager.onInterstitialDismissedEvent += OnInterstitialDismissed;
	}

	void OnDisable()
	{
		MoPubManager.onRewardedVideoReceivedRewardEvent -= OnRewardReceived;
		MoPubManager.onRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailed;
		MoPubManager.onInterstitialLoadedEvent -= OnInterstitialLoaded;
		MoPubManager.onInterstitialFailedEvent -= OnInterstitialDismissed;
		MoPubManager.onInterstitialDismissedEvent -= OnInterstitialDismissed;
	}

	/// <summary>
	/// Turns ads on for a player who passed the age gate, and asks for them.
	/// </summary>
	public void ToggleMoPubAds(bool qualified)
	{
		moPubEnabled = qualified;
		if (moPubEnabled)
		{
			CacheAds(true);
		}
	}

	/// <summary>
	/// Requests the ads not loaded yet, or every ad when forceReload.
	/// </summary>
	public void CacheAds(bool forceReload)
	{
		if (!moPubEnabled)
		{
			return;
		}

		foreach (string adUnitId in new string[] { failureVideoAdUnitId, dailyRewardVideoAdUnitId })
		{
			if (forceReload || !MoPub.hasRewardedVideo(adUnitId))
			{
				MoPub.requestRewardedVideo(adUnitId);
			}
		}

		if (forceReload || !loadedInterstitials.Contains(postgameAdUnitId))
		{
			MoPub.requestInterstitialAd(postgameAdUnitId);
		}
	}

	public bool IsFailureVideoReady()
	{
		return IsReady(MoPub.hasRewardedVideo(failureVideoAdUnitId));
	}

	public bool IsDailyRewardVideoReady()
	{
		return IsReady(MoPub.hasRewardedVideo(dailyRewardVideoAdUnitId));
	}

	public bool IsPostGameAdReady()
	{
		return IsReady(loadedInterstitials.Contains(postgameAdUnitId));
	}

	public void ShowFailure()
	{
		ShowRewardedVideo(failureVideoAdUnitId);
	}

	public void ShowDailyReward()
	{
		ShowRewardedVideo(dailyRewardVideoAdUnitId);
	}

	public void ShowPostgame()
	{
		if (CanShowAds())
		{
			MoPub.showInterstitialAd(postgameAdUnitId);
		}
		else
		{
			OnInterstitialDismissed(postgameAdUnitId);
		}
	}

	/// <summary>
	/// With the cheat on, callers skip the ad itself and take its outcome at once.
	/// </summary>
	private bool IsReady(bool loaded)
	{
		return moPubEnabled && (loaded || CheatManager.skipMoPubAds);
	}

	private bool CanShowAds()
	{
		return moPubEnabled && !CheatManager.skipMoPubAds && Preference.ActiveProfile.HasKey(ReferenceManager.MOPUB_QUALIFIED_KEY) && Preference.ActiveProfile.GetValue<bool>(ReferenceManager.MOPUB_QUALIFIED_KEY);
	}

	private void ShowRewardedVideo(string adUnitId)
	{
		if (CanShowAds())
		{
			MoPub.showRewardedVideo(adUnitId);
		}
		else
		{
			OnRewardedVideoFailed(adUnitId, "Ads are off for this player");
		}
	}

	private void OnRewardReceived(string adUnitId, string currencyType, float amount)
	{
		if (rewardedVideoAdRewardEvent != null)
		{
			rewardedVideoAdRewardEvent(adUnitId, true, currencyType, (int)amount);
		}
	}

	private void OnRewardedVideoFailed(string adUnitId, string error)
	{
		if (rewardedVideoAdRewardEvent != null)
		{
			rewardedVideoAdRewardEvent(adUnitId, false, string.Empty, 0);
		}
	}

	private void OnInterstitialLoaded(string adUnitId)
	{
		if (!loadedInterstitials.Contains(adUnitId))
		{
			loadedInterstitials.Add(adUnitId);
		}
	}

	private void OnInterstitialDismissed(string adUnitId)
	{
		loadedInterstitials.Remove(adUnitId);
		if (interstitialDismissEvent != null)
		{
			interstitialDismissEvent(adUnitId);
		}
	}
}
