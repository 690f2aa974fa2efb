/*
 * Runs the post-combat result screen. Start sets the static instance, takes win or loss from
 * CombatManager.PlayerKO, fills the upsell panel on a loss, sets up buttons and header and logs a
 * page view. Rewards arrive as a chain of animation callbacks: OnIntroShown gives a medal on a win
 * or coins on a loss, a shown medal leads to coins, and shown coins trigger the sub content. Each
 * navigation button queues its launch action on the static OnInterstitialDismissed and then calls
 * ShowInterstitialAd, which either waits for an ad's dismiss event or runs the queue at once.
 */
using Audio;
using Localization;
using System;
using System.Collections.Generic;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class ResultScreen : View
{
	/// <summary>
	/// Saved in the profile under DAILY_INTERSTITIAL_KEY: the day being counted, whether that day's
	/// ad roll has succeeded, and how many wins were rolled for.
	/// </summary>
	[Serializable]
	private struct DailyInterstitial
	{
		public DateTime date;

		public bool shown;

		public int victories;

		public DailyInterstitial(DateTime date, bool shown, int victories)
		{
			this.date = date;
			this.shown = shown;
			this.victories = victories;
		}
	}

	/// <summary>
	/// A hero id and a body part name, used together to fetch an upsell image.
	/// </summary>
	private class UpsellPart
	{
		public int heroId;

		public string partName = string.Empty;
	}

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so Instance is null before the screen starts and
	/// after it is destroyed.
	/// </summary>
	private static ResultScreen instance;

	private List<UpsellPart> upsellPartList = new List<UpsellPart>();

	/// <summary>
	/// Hero chosen by SetUpsellPanelBuffer for the mash lab preview after a loss; it stays -1 when
	/// nothing was suggested or the player won.
	/// </summary>
	private int upsellHeroId = -1;

	[SerializeField]
	private GameObject coinRewardPrefab;

	[SerializeField]
	private GameObject medalRewardPrefab;

	[SerializeField]
	private GameObject upsellPartPanelWrapper;

	[SerializeField]
	private RawImage upsellPartImage;

	[SerializeField]
	private RectTransform rewardContainer;

	[SerializeField]
	private TextID loseTextID;

	[SerializeField]
	private TextMeshProUGUI header;

	[SerializeField]
	private TextMeshProUGUI upsellPartText;

	[SerializeField]
	private UButton mashLabButton;

	[SerializeField]
	private UButton nextLevelButton;

	[SerializeField]
	private UButton retryButton;

	[SerializeField]
	private List<TextID> headerTextIDs;

	[SerializeField]
	private List<TextID> upsellPartTextIDs;

	private string characterStory;

	private string characterHead;

	private string levelTag;

	private string outcomeTag;

	/// <summary>
	/// Static and shared: launch actions added here wait until OnInterstitialCheck invokes and then
	/// clears them.
	/// </summary>
	public static UEventHandler OnInterstitialDismissed = new UEventHandler();

	public static ResultScreen Instance
	{
		get
		{
			return instance;
		}
	}

	private void Start()
	{
		instance = this;
		// Only while the end-game key is absent is showEndGame recomputed from whether every level
		// is complete.
		if (!Preference.ActiveProfile.HasKey(ReferenceManager.END_GAME_SHOWN_KEY))
		{
			Manager<LevelManager>.Instance.showEndGame = Manager<LevelManager>.Instance.HasCompletedEveryLevel();
		}
		if (!Manager<CombatManager>.Instance.PlayerKO)
		{
			upsellPartPanelWrapper.SetActive(false);
			outcomeTag = "win";
		}
		else
		{
			SetUpsellPanelBuffer();
			upsellPartPanelWrapper.SetActive(upsellPartList.Count > 0);
			outcomeTag = "loss";
		}
		InitializeButtons();
		InitializeHeader();
		characterStory = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId).AnalyticsTag;
		characterHead = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		levelTag = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		// The page name joins the tags, so story "a", head "b", level "3" and a win give
		// "a_b_level_3_win"; OnNext logs from this value.
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = characterStory + "_" + characterHead + "_level_" + levelTag + "_" + outcomeTag;
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		Manager<SpecialEventManager>.Instance.AwardResultScreenRewards();
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void AddUpsellPart(int heroId, AbstractPart.BodyPartsType bodyPartsType)
	{
		UpsellPart upsellPart = new UpsellPart();
		upsellPart.heroId = heroId;
		upsellPart.partName = Enum.GetName(typeof(AbstractPart.BodyPartsType), bodyPartsType);
		upsellPartList.Add(upsellPart);
	}

	private void BuildUpsellPartList()
	{
		upsellPartList = new List<UpsellPart>();
		MashedCharacterData playerMashData = Manager<CombatManager>.Instance.playerMashData;
		List<MashedCharacterData> playableHeroIds = Manager<CharacterManager>.Instance.GetPlayableHeroIds();
		// On an 80% roll, and only when the story has a head bonus and the player does not already
		// wear the story hero's head, the single suggestion is that hero's head; otherwise other
		// heroes' parts are listed.
		if (!Manager<LevelManager>.Instance.story.HasHeadBonus || Manager<LevelManager>.Instance.story.id == playerMashData.headId || !(UnityEngine.Random.value < 0.8f))
		{
			// Hero ids here run from 1 to the playable count, so index maps to id index + 1;
			// parts the player already wears are skipped.
			for (int index = playableHeroIds.Count - 1; index >= 0; index--)
			{
				int heroId = index + 1;
				// Example: three playable heroes and a player built wholly from hero 2 give four
				// parts each for ids 3 and 1, eight entries in all.
				if (playerMashData.chestId != heroId)
				{
					AddUpsellPart(heroId, AbstractPart.BodyPartsType.Chest);
				}
				if (playerMashData.headId != heroId)
				{
					AddUpsellPart(heroId, AbstractPart.BodyPartsType.Head);
				}
				if (playerMashData.leftArmId != heroId)
				{
					AddUpsellPart(heroId, AbstractPart.BodyPartsType.LeftArm);
				}
				if (playerMashData.rightArmId != heroId)
				{
					AddUpsellPart(heroId, AbstractPart.BodyPartsType.RightArm);
				}
			}
		}
		else
		{
			AddUpsellPart(Manager<LevelManager>.Instance.story.id, AbstractPart.BodyPartsType.Head);
		}
	}

	public bool HasInterstitialAd()
	{
		// A loss never shows the ad and leaves the daily record untouched.
		if (Manager<CombatManager>.Instance.PlayerKO)
		{
			return false;
		}
		bool result = false;
		DailyInterstitial value = new DailyInterstitial(DateTime.Now, false, 0);
		if (Preference.ActiveProfile.HasKey(ReferenceManager.DAILY_INTERSTITIAL_KEY))
		{
			value = (DailyInterstitial)Preference.ActiveProfile.GetValue(ReferenceManager.DAILY_INTERSTITIAL_KEY);
			// A new day resets the record, so both the win count and the shown flag are per day.
			if (GameManager.HasDayChanged(value.date))
			{
				value.date = DateTime.Now;
				value.shown = false;
				value.victories = 0;
			}
		}
		if (!value.shown)
		{
			value.victories++;
			// Random.Range with ints excludes the maximum: the first win rolls 1 or 2, a 50%
			// chance, and the second rolls from [2, 3) and always hits, so the ad comes on the
			// first or second checked win and not again that day.
			result = (UnityEngine.Random.Range(value.victories, 3) == 2);
		}
		if (result)
		{
			value.shown = true;
		}
		// The record is saved on every call that gets past the loss check, hit or miss.
		Preference.ActiveProfile.SetValue(ReferenceManager.DAILY_INTERSTITIAL_KEY, value);
		return result;
	}

	private int GetCurrencyAmount()
	{
		// A loss pays moneyGameLost, an override comes next, and only then the random range; each
		// is scaled by CoinMultiplier and truncated, so 135 at 1.5 gives 202.
		if (Manager<CombatManager>.Instance.PlayerKO)
		{
			return (int)(Manager<CombatManager>.Instance.CombatSettings.moneyGameLost * Manager<GameManager>.Instance.CoinMultiplier);
		}
		if (Manager<CombatManager>.Instance.OverrideCashReward)
		{
			return (int)(Manager<CombatManager>.Instance.OverridedCashReward * Manager<GameManager>.Instance.CoinMultiplier);
		}
		int moneyMin = Manager<CombatManager>.Instance.CombatSettings.moneyMin;
		int moneyMax = Manager<CombatManager>.Instance.CombatSettings.moneyMax;
		int steps = moneyMax - moneyMin;
		// Example: min 100, max 200 gives 20 steps, so amount is 100 plus a multiple of 5 below 200;
		// moneyMax itself is never reached.
		steps /= 5;
		int amount = moneyMin + (int)(steps * UnityEngine.Random.value) * 5;
		return (int)(amount * Manager<GameManager>.Instance.CoinMultiplier);
	}

	private void InitializeButtons()
	{
		// Skipped during the main tutorial, which leaves the buttons as they are; otherwise next
		// is off after a loss, and retry and mash lab are off while a cinematic is queued.
		if (!Manager<TutorialManager>.Instance.IsInMainTutorial())
		{
			bool cinematicQueued = LevelManager.CinematicToPlay != null;
			nextLevelButton.Interactable = !Manager<CombatManager>.Instance.PlayerKO;
			retryButton.Interactable = !cinematicQueued;
			mashLabButton.Interactable = !cinematicQueued;
		}
	}

	private void InitializeHeader()
	{
		if (Manager<CombatManager>.Instance.PlayerKO)
		{
			header.text = loseTextID;
		}
		else
		{
			// Int Random.Range excludes the count, so any header index can be picked.
			header.text = headerTextIDs[UnityEngine.Random.Range(0, headerTextIDs.Count)];
		}
	}

	public void LaunchMashLab()
	{
		if (Manager<CombatManager>.Instance.PlayerKO)
		{
			// After a loss the mash lab opens on the suggested hero and used items are cleared;
			// after a win the reserved item is consumed.
			Manager<MashLabManager>.Instance.overridePreviewHeroID = upsellHeroId;
			Manager<InventoryManager>.Instance.ClearUsedItems();
		}
		else
		{
			Manager<InventoryManager>.Instance.UseReservedItem();
		}
		// A new handler is added on each call; it closes prompt views and starts the lab music
		// once the transition gate closes.
		TransitionModal.onGateClosed += delegate
		{
			UIManager.CloseAllViewOfLayer(ViewLayers.Prompt);
			AudioManager.PlayMusic(Manager<MashLabManager>.Instance.music);
		};
		TransitionModal.TransitionTo(ReferenceManager.MASHLAB_SCENE, typeof(MashLabScreen));
	}

	public void LaunchNext()
	{
		// For the story outro, the outro is flagged as played and saved before the strip is shown,
		// and OnComicStripEnd is hooked so the game then transitions to the story selector.
		if (LevelManager.CinematicToPlay != null && !CheatManager.skipCutscenes)
		{
			if (LevelManager.CinematicToPlay == Manager<LevelManager>.Instance.story.outro)
			{
				ComicStripScreen.OnComicStripEnd += OnComicStripEnd;
				Manager<LevelManager>.Instance.story.outroPlayed = true;
				Manager<LevelManager>.Instance.Save();
			}
			ComicStripScreen.cinematic = LevelManager.CinematicToPlay;
			UIManager.ShowView<ComicStripScreen>(ViewLayers.Prompt);
			Manager<LevelManager>.Instance.ClearCombatScene();
		}
		else
		{
			Manager<LevelManager>.Instance.LoadMenu(typeof(LevelScreen));
		}
		// The reserved item is consumed on both paths.
		Manager<InventoryManager>.Instance.UseReservedItem();
	}

	private void OnComicStripEnd()
	{
		UIManager.CloseAllViewOfLayer(ViewLayers.Prompt);
		TransitionModal.TransitionTo(ReferenceManager.MASHLAB_SCENE, typeof(StorySelectorScreen));
		// Unhooks itself so the transition runs once per outro.
		ComicStripScreen.OnComicStripEnd -= OnComicStripEnd;
	}

	public void LaunchRestart()
	{
		UIManager.CloseAllViewOfLayer(ViewLayers.Prompt);
		Manager<InventoryManager>.Instance.ClearUsedItems();
		// The level is reloaded only after the transition view is shown, so the load happens
		// behind it.
		UIManager.OnShowedView += OnTransitionInDone;
		TransitionModal.ShowTransition();
	}

	private void OnTransitionInDone(IView screen, IViewInfo viewInfo)
	{
		// Other views shown meanwhile are ignored; the handler removes itself on the first
		// TransitionModal.
		if (screen is TransitionModal)
		{
			UIManager.OnShowedView -= OnTransitionInDone;
			Manager<LevelManager>.Instance.LoadSelectedLevel();
		}
	}

	public void OnIntroShown()
	{
		// After a loss coins come straight away; after a win the medal comes first and
		// OnRewardShown adds the coins after it.
		if (Manager<CombatManager>.Instance.PlayerKO)
		{
			RewardCurrency(GetCurrencyAmount());
		}
		else
		{
			RewardMedal(Manager<LevelManager>.Instance.selectedDifficulty);
		}
	}

	public void OnRewardShown(ResultScreenReward.rewardType type)
	{
		switch (type)
		{
		case ResultScreenReward.rewardType.Coins:
			// Coins are always the last reward in the chain, so their display moves the animator
			// on.
			animator.SetTrigger("ShowSubContent");
			break;
		case ResultScreenReward.rewardType.Medal:
			RewardCurrency(GetCurrencyAmount());
			break;
		}
	}

	public void OnMashLabButtonVisible()
	{
		GameAction.DispatchEvent("ResultScreenMashLabButtonVisible");
	}

	public void OnSelectLevelButtonVisible()
	{
		GameAction.DispatchEvent("ResultScreenSelectLevelButtonVisible");
	}

	public void OnMashLab()
	{
		// The action is queued before ShowInterstitialAd because, with no ad, that call runs the
		// queue at once and a later subscription would be missed.
		OnInterstitialDismissed += LaunchMashLab;
		ShowInterstitialAd();
		GameAction.DispatchEvent("ResultScreenMashLabButtonPressed");
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(characterStory + "_" + characterHead + "_level_" + levelTag + "_" + outcomeTag, "mixlab_button", "mix_lab");
	}

	public void OnNext()
	{
		OnInterstitialDismissed += LaunchNext;
		ShowInterstitialAd();
		GameAction.DispatchEvent("ResultScreenNextLevelButtonPressed");
		// While the main tutorial is at step 0 the destination is logged as the mash lab,
		// otherwise as the smash map.
		if (Manager<TutorialManager>.Instance.tutorialEnabled && Manager<TutorialManager>.Instance.GetTutorial(ETutorials.MAIN).GetCurrentStepID() == 0)
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "next_button", "mix_lab");
		}
		else
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "next_button", characterStory + "_" + characterHead + "_smash_map");
		}
	}

	/// <summary>
	/// The retry action is queued on the dismiss event only when an ad may be shown; without one
	/// it runs at once.
	/// </summary>
	public void OnRestart(bool showAd = true)
	{
		if (showAd)
		{
			OnInterstitialDismissed += LaunchRestart;
			ShowInterstitialAd();
		}
		else
		{
			LaunchRestart();
		}
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(characterStory + "_" + characterHead + "_level_" + levelTag + "_" + outcomeTag, "retry_button", characterStory + "_" + characterHead + "_level_" + levelTag + "_combat");
	}

	public void OnInterstitialCheck(string adUnitId)
	{
		// Removing the handler has no effect when it was never added, which is the no-ad path.
		MoPubAdManager.interstitialDismissEvent -= OnInterstitialCheck;
		if (OnInterstitialDismissed != null)
		{
			OnInterstitialDismissed.Invoke();
			// Clearing after the invoke stops queued actions from running again on the next check.
			OnInterstitialDismissed.Clear();
		}
		Manager<MoPubAdManager>.Instance.CacheAds(false);
	}

	private void RewardCurrency(int amount)
	{
		Manager<InventoryManager>.Instance.addCurrency(amount);
		Manager<ELVOFENAnalyticsManager>.Instance.LogInAppAction("coins", amount.ToString(), Manager<CombatManager>.Instance.playerMashData.headId.ToString(), "coins", amount.ToString(), "coins", "consumable", Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, Manager<InventoryManager>.Instance.Currency.ToString(), Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag);
		GameObject rewardObject = UnityEngine.Object.Instantiate(coinRewardPrefab);
		// SetParent with false keeps the prefab's local layout rather than its world position.
		rewardObject.GetComponent<RectTransform>().SetParent(rewardContainer, false);
		ResultScreenReward reward = rewardObject.GetComponent<ResultScreenReward>();
		// Shown as a plus sign and the amount, e.g. "+150".
		reward.label.text = "+" + amount;
	}

	private void RewardMedal(LevelManager.Difficulty difficulty)
	{
		GameObject rewardObject = UnityEngine.Object.Instantiate(medalRewardPrefab);
		rewardObject.GetComponent<RectTransform>().SetParent(rewardContainer, false);
		ResultScreenReward reward = rewardObject.GetComponent<ResultScreenReward>();
		// Easy, Normal and Hard map to bronze, silver and gold; any other value leaves the
		// prefab's own image.
		switch (difficulty)
		{
		case LevelManager.Difficulty.Easy:
			reward.image.texture = Manager<ReferenceManager>.Instance.medalBronze;
			break;
		case LevelManager.Difficulty.Normal:
			reward.image.texture = Manager<ReferenceManager>.Instance.medalSilver;
			break;
		case LevelManager.Difficulty.Hard:
			reward.image.texture = Manager<ReferenceManager>.Instance.medalGold;
			break;
		}
	}

	private void SetUpsellPanelBuffer()
	{
		BuildUpsellPartList();
		// The bonus branch adds one head and otherwise each hero id differs from at least one worn
		// part, unless only one hero is playable: then there is nothing to suggest.
		if (upsellPartList.Count == 0)
		{
			return;
		}
		// A random part is shown with a random text, and its hero is kept for LaunchMashLab.
		UpsellPart upsellPart = upsellPartList[UnityEngine.Random.Range(0, upsellPartList.Count)];
		upsellPartImage.texture = Manager<TextureManager>.Instance.GetUpsellImage(upsellPart.heroId, upsellPart.partName);
		upsellPartText.text = upsellPartTextIDs[UnityEngine.Random.Range(0, upsellPartTextIDs.Count)];
		upsellHeroId = upsellPart.heroId;
	}

	public void ShowInterstitialAd()
	{
		bool adReady = false;
		// The trigger is logged whenever the daily roll hits, even if no ad turns out ready;
		// HasInterstitialAd has already marked the day as shown by then.
		if (Manager<MoPubAdManager>.Instance.MoPubEnabled && HasInterstitialAd())
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogAdActionEvent(MoPubHelper.GetAdvertisingId(), "interstitial_static_ad", "initial_or_second_victory_interstitial", float.NaN, "trigger_achieved", string.Empty, string.Empty, string.Empty, string.Empty);
			if (Manager<MoPubAdManager>.Instance.IsPostGameAdReady())
			{
				adReady = true;
			}
		}
		// Without a shown ad, OnInterstitialCheck is called directly so queued actions still run.
		if (adReady && !CheatManager.skipMoPubAds)
		{
			MoPubAdManager.interstitialDismissEvent += OnInterstitialCheck;
			Manager<MoPubAdManager>.Instance.ShowPostgame();
		}
		else
		{
			OnInterstitialCheck(string.Empty);
		}
	}
}
