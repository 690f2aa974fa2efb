/*
 * Checks how a remote game configuration pushed through FuseSDK.SetGameConfiguration reorders the
 * store, scales the coin reward and one level's enemy, what a won fight logs to analytics and
 * Fuse, and when MoPub ads play. Configuration builds each pushed configuration on top of
 * GameStart.NoTutorials, and Logged searches the recorded analytics events for a name with one key
 * and value. Ads are made ready with MoPub.Fill before the checks that need one, and the age-gate
 * answer given to GameStart.ToMenu decides whether the player qualifies for ads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UI;
using Xunit;

public class AdsAnalyticsTests
{
	static Dictionary<string, string> Configuration(params string[] keysAndValues)
	{
		// A copy is taken so the shared NoTutorials dictionary stays unchanged; a key given here
		// overwrites the same key from it.
		Dictionary<string, string> configuration = new Dictionary<string, string>(GameStart.NoTutorials);
		// Keys sit at even indices, each value right after; an odd count makes keysAndValues[i +
		// 1] throw IndexOutOfRangeException.
		for (int i = 0; i < keysAndValues.Length; i += 2)
		{
			configuration[keysAndValues[i]] = keysAndValues[i + 1];
		}
		return configuration;
	}

	static bool Logged(string name, string key, string value)
	{
		// ContainsKey comes first, so events that lack the key are skipped instead of throwing
		// KeyNotFoundException.
		return ELVOFEN.Analytics.Events.Any(e => e.Name == name && e.Data.ContainsKey(key) && e.Data[key] == value);
	}

	[Fact]
	public void RemoteConfigurationReordersTheStore()
	{
		GameStart.ToMenu();
		StoreManager store = Manager<StoreManager>.Instance;
		Assert.Equal(StoreProductType.ValuePack, store.DefaultTab);

		// An empty coin multiplier leaves the multiplier as it was.
		FuseSDK.SetGameConfiguration(Configuration("Store_Order", "\"Hero4, Hero2\"", "Store_Default_Tab", "\"Items\"", "Coin_Multiplier", ""));

		// Store_Order's "Hero4, Hero2" puts heroes 4 and 2 first, in that order.
		StoreProduct[] heroes = store.GetFuseOrderedProducts(StoreProductType.Hero);
		Assert.Equal(new[] { 4, 2 }, heroes.Take(2).Select(p => p.heroID));
		// The value "Items" selects StoreProductType.Item as the default tab.
		Assert.Equal(StoreProductType.Item, store.DefaultTab);
		Assert.Equal(1f, Manager<GameManager>.Instance.CoinMultiplier);
	}

	/// <summary>The configuration's decimal is read the same on a French device.</summary>
	[Fact]
	public void WonFightPaysTheRemoteMultiplierIsLoggedAndCounted()
	{
		CombatManager combat = CombatTests.StartFight();
		CombatSettings settings = combat.CombatSettings;
		// With the minimum and maximum equal, the base reward is fixed and the expected coins
		// exact.
		settings.moneyMax = settings.moneyMin;
		CultureInfo culture = CultureInfo.CurrentCulture;
		// In fr-FR the decimal separator is a comma, so a parse that followed the current culture
		// would not read "1.5" as one and a half.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			FuseSDK.SetGameConfiguration(Configuration("Coin_Multiplier", "\"1.5\""));
		}
		finally
		{
			// Restored in finally, right after the push, so only the parsing runs under fr-FR and
			// a throw cannot leave the culture changed.
			CultureInfo.CurrentCulture = culture;
		}
		int coins = Manager<InventoryManager>.Instance.Currency;

		CombatTests.Play(() => UIManager.GetInstance<ResultScreen>() != null, true, true);
		// Five seconds past the result screen before the coins are compared.
		EngineHost.Advance(5f);

		// The cast truncates: a moneyMin of 101 gives 151.5, so 151 coins are expected.
		Assert.Equal((int)(settings.moneyMin * 1.5f), Manager<InventoryManager>.Instance.Currency - coins);
		Assert.True(Logged("page_view", "location", Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage));
		Assert.True(Logged("game_action", "action", "game_start"));
		Assert.True(Logged("game_action", "type", "win"));
		Assert.Contains("RegisterCustomEvent 4 1", FuseSDK.Events);
		// The saved FuseStatsData counts this fight's single win.
		Assert.Equal(1, Preference.ActiveProfile.GetValue<FuseStatsData>("SAVE_FUSE_STATS").wins);

		// A second victory of the day has an interstitial due; with no ad ready it is skipped.
		Type daily = typeof(ResultScreen).GetNestedType("DailyInterstitial", System.Reflection.BindingFlags.NonPublic);
		// DailyInterstitial is a private nested type, so it is built by reflection with today's
		// date, false and 1; a changed constructor makes CreateInstance throw
		// MissingMethodException.
		Preference.ActiveProfile.SetValue("DAILY_INTERSTITIAL_KEY", Activator.CreateInstance(daily, DateTime.Now, false, 1));
		UIManager.GetInstance<ResultScreen>().OnMashLab();
		Assert.True(Logged("ad_action", "ad_action", "trigger_achieved"));
		// The Mash Lab still opens within five seconds although no interstitial was shown.
		Assert.NotNull(GameStart.WaitFor<MashLabScreen>(5f));
	}

	[Fact]
	public void ARemoteDifficultyMultiplierScalesTheEnemyOfTheLevelItNamesOnly()
	{
		// prepare runs before the fight is loaded, so the configuration is already in place when
		// the level's enemy is built.
		CombatManager combat = CombatTests.StartFight(prepare: () => FuseSDK.SetGameConfiguration(Configuration("Story1_Bronze", "[Level0='2']")));
		LevelDefinition other = Manager<LevelManager>.Instance.GetStory(1).levels[2];
		// The expected value comes from levels[2], a level of story 1 that the configuration does
		// not name: twice its first enemy's EnemyHP must match this enemy's MaxHP.
		Assert.Equal(2f * other.GetEasySetting().EnemySettings[0].EnemyHP, combat.enemyHero.MaxHP);
	}

	[Fact]
	public void AdsPlayOnlyWhenReadyAndForAQualifiedPlayer()
	{
		GameStart.ToMenu();
		MoPubAdManager ads = Manager<MoPubAdManager>.Instance;
		List<bool> rewards = new List<bool>();
		// Records only the watched flag of each reward event, in order.
		MoPubAdManager.rewardedVideoAdRewardEvent += (id, watched, currency, amount) => rewards.Add(watched);
		Assert.False(ads.IsFailureVideoReady());

		MoPub.Fill();
		Assert.True(ads.IsFailureVideoReady());
		// With an ad ready, the failure video is shown and rewards a watched view.
		ads.ShowFailure();
		Assert.Equal(new[] { true }, rewards);

		MoPub.Fill();
		CheatManager.skipMoPubAds = true;
		// With skipMoPubAds set, a reward is still raised, but as not watched.
		ads.ShowFailure();
		Assert.Equal(new[] { true, false }, rewards);
	}

	[Fact]
	public void NoAdsForAPlayerWhoFailedTheAgeGate()
	{
		// Last year is given as the age-gate answer, which makes the player about one year old and
		// fails the gate.
		GameStart.ToMenu((DateTime.Now.Year - 1).ToString());
		MoPubAdManager ads = Manager<MoPubAdManager>.Instance;
		Assert.False(Preference.ActiveProfile.GetValue<bool>(ReferenceManager.MOPUB_QUALIFIED_KEY));

		MoPub.Fill();
		// Even with an ad filled, no post-game ad is ready for an unqualified player.
		Assert.False(ads.IsPostGameAdReady());
	}
}
