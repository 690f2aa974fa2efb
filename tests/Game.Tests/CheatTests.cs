/*
 * Checks two debug shortcuts: the a key adds 500 coins in the Mash Lab, and
 * CheatManager.skipAgeGates lets a profile booted on a new folder pass the age gate without an
 * answer.
 */
using UnityEngine;
using UI;
using Xunit;

public class CheatTests
{
	[Fact]
	public void TheAKeyGives500Coins()
	{
		MashLabStart.ToMashLab();
		int coins = Manager<InventoryManager>.Instance.Currency;
		EngineHost.PressKey("a");
		// Two steps after the key press, before the coins are read.
		EngineHost.Step(2);

		Assert.Equal(coins + 500, Manager<InventoryManager>.Instance.Currency);
	}

	[Fact]
	public void WithSkipAgeGatesTheGateSucceedsWithoutAnAnswer()
	{
		GameStart.Boot(GameStart.NewFolder());
		// Set after Boot but before the warning prompt is confirmed, so the age gate that follows
		// is skipped.
		CheatManager.skipAgeGates = true;
		GameStart.Tap(GameStart.WaitFor<InAppWarningPrompt>(10f), "okButton");
		EngineHost.Advance(3f);

		// The player is qualified for ads and the flow goes straight on to the daily reward.
		Assert.True(Preference.ActiveProfile.GetValue<bool>("MOPUB_QUALIFIED"));
		Assert.Null(UIManager.GetInstance<AgeGatePrompt>());
		Assert.NotNull(GameStart.WaitFor<DailyRewardPrompt>(3f));
	}
}
