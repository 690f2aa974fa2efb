/*
 * Shows the daily reward prompt and grants the reward as soon as it starts. SetScreenValues fills
 * static fields before the view opens: id -1 means a coin reward of the given quantity, any other
 * id a store product. Start also decides whether to offer a rewarded video for a second reward,
 * allowed once per day through DAILY_DOUBLE_REWARD_KEY. Accepting closes this prompt and, once the
 * video reward event arrives, stamps the day and opens DailyRewardPrompt.
 */
using Localization;
using System;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class ReturnTomorrowPrompt : View
{
	/// <summary>
	/// Static and written only for coin rewards, so an item reward keeps the previous amount.
	/// </summary>
	private static int amount;

	public TextureReference coinImage;

	public TextID coinsText;

	public TextID titleText;

	public TextID titleReturnText;

	public RawImage prizeImage;

	public TextMeshProUGUI TitleTextfield;

	public TextMeshProUGUI prizeName;

	public TextMeshProUGUI prizeDesc;

	public GameObject withoutVideoLayout;

	public GameObject watchVideoLayout;

	/// <summary>
	/// Static product id, or -1 for coins; it is 0 until SetScreenValues changes it.
	/// </summary>
	private static int itemId = 0;

	private void Start()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "daily_reward";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		// The zone preloaded here is shown by GoToMashLab.
		Manager<FuseManager>.Instance.PreloadZone(FuseManager.Zone.PostDailyReward);
		bool toggle = false;
		// The video is offered only when MoPub is enabled, no second reward was taken today and
		// the video is ready; the trigger is logged before the readiness check.
		if (Manager<MoPubAdManager>.Instance.MoPubEnabled && ShouldOfferASecondReward())
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogAdActionEvent(MoPubHelper.GetAdvertisingId(), "rewarded_video", "daily_reward_video_offer", float.NaN, "trigger_achieved", string.Empty, string.Empty, string.Empty, string.Empty);
			toggle = Manager<MoPubAdManager>.Instance.IsDailyRewardVideoReady();
		}
		ToggleMoPubOffer(toggle);
		ShowItemDescription();
		// The reward is granted on open, whether or not the video offer is taken later.
		GiveReward();
	}

	private void ShowItemDescription()
	{
		if (itemId != -1)
		{
			StoreProduct productByUniqueID = Manager<StoreManager>.Instance.GetProductByUniqueID(itemId);
			prizeName.text = productByUniqueID.title;
			prizeDesc.text = productByUniqueID.description;
			prizeImage.texture = productByUniqueID.icon512;
		}
		else
		{
			prizeName.text = string.Empty;
			prizeDesc.text = amount + " " + coinsText;
			prizeImage.texture = coinImage;
		}
	}

	public void GiveReward()
	{
		// Recording the claim time with the reward marks today's daily reward as taken.
		Preference.ActiveProfile.SetValue(ReferenceManager.DAILY_REWARD_KEY, DateTime.Now);
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "REWARD", "mix_lab");
		if (itemId == -1)
		{
			Manager<InventoryManager>.Instance.addCurrency(amount);
			Manager<ELVOFENAnalyticsManager>.Instance.LogInAppAction("coins", amount.ToString(), string.Empty, "coins", amount.ToString(), "coins", "consumable", Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, Manager<InventoryManager>.Instance.Currency.ToString(), string.Empty);
		}
		else
		{
			StoreProduct productByUniqueID = Manager<StoreManager>.Instance.GetProductByUniqueID(itemId);
			Manager<InventoryManager>.Instance.AddItemAmount(productByUniqueID.itemType, false);
			// An item reward is logged with quantity 1 and a zero coin cost.
			Manager<ELVOFENAnalyticsManager>.Instance.LogInAppAction(productByUniqueID.AnalyticsTag, "1", string.Empty, "coins", "-0", "item", "consumable", Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, Manager<InventoryManager>.Instance.Currency.ToString(), string.Empty);
		}
	}

	public void GoToMashLab()
	{
		Manager<LevelManager>.Instance.LoadMenu(typeof(MashLabScreen));
		Manager<FuseManager>.Instance.ShowZone();
	}

	private bool ShouldOfferASecondReward()
	{
		bool result = false;
		if (Preference.ActiveProfile.HasKey(ReferenceManager.DAILY_DOUBLE_REWARD_KEY))
		{
			DateTime value = (DateTime)Preference.ActiveProfile.GetValue(ReferenceManager.DAILY_DOUBLE_REWARD_KEY);
			// A stamp from an earlier day is deleted so the offer returns: a video watched
			// yesterday gives true, one watched today gives false.
			if (GameManager.HasDayChanged(value))
			{
				Preference.ActiveProfile.DeleteKey(ReferenceManager.DAILY_DOUBLE_REWARD_KEY);
			}
		}
		if (!Preference.ActiveProfile.HasKey(ReferenceManager.DAILY_DOUBLE_REWARD_KEY))
		{
			result = true;
		}
		return result;
	}

	private void ToggleMoPubOffer(bool toggle)
	{
		if (toggle)
		{
			TitleTextfield.text = titleText;
		}
		else
		{
			TitleTextfield.text = titleReturnText;
		}
		watchVideoLayout.SetActive(toggle);
		withoutVideoLayout.SetActive(!toggle);
		if (toggle)
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogAdActionEvent(MoPubHelper.GetAdvertisingId(), "rewarded_video", "daily_reward_video_offer", float.NaN, "offer_extended", string.Empty, string.Empty, string.Empty, string.Empty);
		}
	}

	public void WatchVideo()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogAdActionEvent(MoPubHelper.GetAdvertisingId(), "rewarded_video", "daily_reward_video_offer", float.NaN, "offer_accepted", string.Empty, string.Empty, string.Empty, string.Empty);
		UIManager.CloseAllViewOfType<ReturnTomorrowPrompt>();
		// The cheat path calls WatchedVideo directly as a successful view with empty values.
		if (CheatManager.skipMoPubAds)
		{
			WatchedVideo(string.Empty, true, string.Empty, 0);
		}
		else
		{
			MoPubAdManager.rewardedVideoAdRewardEvent += WatchedVideo;
			Manager<MoPubAdManager>.Instance.ShowDailyReward();
		}
	}

	private void WatchedVideo(string adUnitId, bool success, string rewardCurrencyType, int amount)
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogAdActionEvent(MoPubHelper.GetAdvertisingId(), "rewarded_video", "daily_reward_video_offer", float.NaN, "reward_received", string.Empty, string.Empty, string.Empty, string.Empty);
		// Stamping the time ends today's offer in ShouldOfferASecondReward; the handler then
		// removes itself so later rewarded videos do not trigger it.
		Preference.ActiveProfile.SetValue(ReferenceManager.DAILY_DOUBLE_REWARD_KEY, DateTime.Now);
		MoPubAdManager.rewardedVideoAdRewardEvent -= WatchedVideo;
		UIManager.ShowView<DailyRewardPrompt>(ViewLayers.Prompt);
		Manager<MoPubAdManager>.Instance.CacheAds(false);
	}

	public static void SetScreenValues(int id, int quantity)
	{
		if (id == -1)
		{
			// Only coin rewards update amount, while the id is always stored.
			amount = quantity;
		}
		itemId = id;
	}

	private void OnDestroy()
	{
	}
}
