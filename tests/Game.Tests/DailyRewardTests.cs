/*
 * Drives the daily reward prompt end to end. Each test starts a game at the menu, waits for the
 * prompt and picks a cover through Pick, then checks coins, item counts, saved preferences or
 * which prompt the next boot shows. Cover chooses a coin or item cover by whether the slot behind
 * it holds an item. Pick returns only once the ReturnTomorrowPrompt is up, so later assertions see
 * the reward already granted. Restarts reuse the folder ToMenu returned, so the saved profile
 * carries over between boots.
 */
using System;
using System.Linq;
using UnityEngine;
using UI;
using Xunit;

public class DailyRewardTests
{
	static DailyRewardRewardSlot Cover(DailyRewardPrompt prompt, bool item)
	{
		// Find returns the first cover whose slot matches, or null when none does; the tests pass
		// false for a coin cover and true for the item cover.
		return prompt.covers.Find(c => c.associatedSlot.HasItem == item);
	}

	static void Pick(DailyRewardPrompt prompt, DailyRewardRewardSlot cover)
	{
		GameStart.Tap(prompt, cover.name);
		// The follow-up prompt appearing marks the pick as taken; the short advance lets its
		// layouts settle before callers read them.
		GameStart.WaitFor<ReturnTomorrowPrompt>(5f);
		EngineHost.Advance(0.2f);
	}

	[Fact]
	public void ACoinCoverGivesItsCoinsOnceADay()
	{
		string folder = GameStart.ToMenu();
		DailyRewardPrompt prompt = GameStart.WaitFor<DailyRewardPrompt>(3f);
		DailyRewardRewardSlot cover = Cover(prompt, false);
		int coins = Manager<InventoryManager>.Instance.Currency;
		Pick(prompt, cover);
		Assert.Equal(coins + cover.associatedSlot.amount, Manager<InventoryManager>.Instance.Currency);

		GameStart.Tap(UIManager.GetInstance<ReturnTomorrowPrompt>(), "BTNContinue");
		MashLabStart.WaitForLab();
		EngineHost.Advance(1f);

		GameStart.Boot(folder);
		MashLabStart.WaitForLab();
		Assert.Null(UIManager.GetInstance<DailyRewardPrompt>());

		// Backdating the saved key by a day and saving it before the boot makes the next start
		// treat today's reward as unclaimed.
		Preference.ActiveProfile.SetValue("DAILY_REWARD_KEY", DateTime.Now.AddDays(-1));
		Preference.Save();
		GameStart.Boot(folder);
		Assert.NotNull(GameStart.WaitFor<DailyRewardPrompt>(10f));
	}

	[Fact]
	public void QuittingBeforeContinueStillTakesTodaysReward()
	{
		string folder = GameStart.ToMenu();
		DailyRewardPrompt prompt = GameStart.WaitFor<DailyRewardPrompt>(3f);
		Pick(prompt, Cover(prompt, false));
		// There is no Continue tap here, yet the next boot still shows no prompt, so the claim is
		// recorded at the pick itself.
		EngineHost.Advance(1f);

		GameStart.Boot(folder);
		MashLabStart.WaitForLab();
		Assert.Null(UIManager.GetInstance<DailyRewardPrompt>());
	}

	[Fact]
	public void TheItemCoverGivesOneOfItsProduct()
	{
		GameStart.ToMenu();
		DailyRewardPrompt prompt = GameStart.WaitFor<DailyRewardPrompt>(3f);
		// Sums the owned amount of every possible reward type, so the check holds whichever
		// product the item cover drew.
		Func<int> items = () => prompt.possibleRewards.ConvertAll(p => Manager<InventoryManager>.Instance.GetItemAmount(p.itemType)).Sum();
		int before = items();
		int coins = Manager<InventoryManager>.Instance.Currency;
		Pick(prompt, Cover(prompt, true));

		Assert.Equal(before + 1, items());
		Assert.Equal(coins, Manager<InventoryManager>.Instance.Currency);
	}

	[Fact]
	public void TheDoubleRewardVideoIsOfferedOnlyWhenAnAdIsReady()
	{
		GameStart.ToMenu();
		DailyRewardPrompt prompt = GameStart.WaitFor<DailyRewardPrompt>(3f);
		Pick(prompt, Cover(prompt, false));
		ReturnTomorrowPrompt reward = UIManager.GetInstance<ReturnTomorrowPrompt>();
		Assert.False(reward.watchVideoLayout.activeSelf);
		Assert.True(reward.withoutVideoLayout.activeSelf);

		GameStart.ToMenu();
		// The ad is ready only from this call on, which switches the reward prompt from the plain
		// layout to the watch-video layout.
		MoPub.Fill();
		prompt = GameStart.WaitFor<DailyRewardPrompt>(3f);
		Pick(prompt, Cover(prompt, false));
		reward = UIManager.GetInstance<ReturnTomorrowPrompt>();
		Assert.True(reward.watchVideoLayout.activeSelf);
		GameStart.Tap(reward, "BTNWatch");

		Assert.NotNull(GameStart.WaitFor<DailyRewardPrompt>(3f));
		// Watching brings the daily prompt back and stores the double-reward key in the profile.
		Assert.True(Preference.ActiveProfile.HasKey("DAILY_DOUBLE_REWARD_KEY"));
	}
}
