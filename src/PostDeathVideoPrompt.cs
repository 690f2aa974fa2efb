/*
 * Offers a rewarded video so the player can continue after death. Start logs the offer. WatchVideo
 * logs an acceptance and then either fakes a successful reward when the cheat flag is set, or
 * subscribes WatchedVideo to the ad manager's reward event and calls ShowFailure. Declining tells
 * the combat manager false and closes every prompt of this type. WatchedVideo unsubscribes, and on
 * success it force-closes the prompt and tells the combat manager true; it re-caches ads in either
 * case.
 */
using UnityEngine;

public class PostDeathVideoPrompt : UI.View
{

	#region MonoBehaviour

	void Start()
	{
        Manager<ELVOFENAnalyticsManager>.Instance.LogAdActionEvent(MoPubHelper.GetAdvertisingId(),
			                                                      "rewarded_video",
			                                                      "continue_life_video_offer",
			                                                       float.NaN,
			                                                      "offer_extended",
			                                                      string.Empty,
			                                                      string.Empty,
			                                                      string.Empty,
			                                                      string.Empty);
	}
	
	void OnDestroy()
	{
    }

	#endregion

    public void WatchVideo(bool answer)
    {
		if (answer)
		{
            Manager<ELVOFENAnalyticsManager>.Instance.LogAdActionEvent(MoPubHelper.GetAdvertisingId(),
				                                                      "rewarded_video",
				                                                      "continue_life_video_offer",
				                                                       float.NaN,
				                                                      "offer_accepted",
				                                                      string.Empty,
				                                                      string.Empty,
				                                                      string.Empty,
				                                                      string.Empty);
			if (CheatManager.skipMoPubAds)
			{
                // The cheat path calls WatchedVideo directly with success true and amount 0, so it
                // shares the close-and-continue path.
                WatchedVideo(string.Empty, true, string.Empty, 0);
			}
			else
			{
	            MoPubAdManager.rewardedVideoAdRewardEvent += WatchedVideo;        
	            Manager<MoPubAdManager>.Instance.ShowFailure();
			}
		}
		else
		{
			Manager<CombatManager>.Instance.OnPostDeathVideoPrompt(false);
			UI.UIManager.CloseAllViewOfType<PostDeathVideoPrompt>();
		}
    }

    void WatchedVideo(string adUnitId, bool success, string rewardCurrencyType, int amount)
    {
        // Unsubscribed before anything else, so each subscription handles a single reward event.
        MoPubAdManager.rewardedVideoAdRewardEvent -= WatchedVideo;
        
		if (success)
		{
			// The view is force-closed before the combat manager is told to continue.
			UI.UIManager.ForceClose(this);
        	Manager<CombatManager>.Instance.OnPostDeathVideoPrompt(true);
		}
		else
		{
			Debug.LogError("WatchedVideo() didn't end successfully");
		}

        // Re-cache the ad
        Manager<MoPubAdManager>.Instance.CacheAds(false);
    }
}
