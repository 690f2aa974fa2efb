/*
 * Drives whole games through the result screen: each test reaches a fight, forces a knockout with
 * KO, then checks coins, medals, unlocks and where the result buttons lead. Fight and WaitForFight
 * return the single CombatManager instance, so the handle taken at the first fight still watches
 * every later retry. Some tests boot again from the same save folder to show that the rewards and
 * unlocks are kept across a restart.
 */
using UnityEngine;
using UI;
using Xunit;

/// <summary>
/// The result screen's rewards, level progression and where Next, Retry and Mash Lab go.
/// </summary>
public class ResultTests
{
	/// <summary>Launches the open loadout's fight and runs until it begins.</summary>
	static CombatManager Fight(ItemLoadoutPrompt loadout)
	{
		GameStart.Tap(loadout, "BtnNext");
		return WaitForFight();
	}

	/// <summary>
	/// Waits up to 20 seconds for the fight to begin, then asserts, so a fight that never starts
	/// fails here rather than at some later check.
	/// </summary>
	static CombatManager WaitForFight()
	{
		CombatManager combat = Manager<CombatManager>.Instance;
		CombatTests.Until(() => combat.isInCombat, 20f);
		Assert.True(combat.isInCombat);
		return combat;
	}

	/// <summary>Knocks that fighter out, as a last hit does, and runs until the rewards are shown.</summary>
	static ResultScreen KO(Character fighter)
	{
		Manager<CombatManager>.Instance.OnCharacterKO(fighter);
		ResultScreen result = GameStart.WaitFor<ResultScreen>(5f);
		// The extra three seconds give the screen time to show its rewards, which callers read
		// right after KO returns.
		EngineHost.Advance(3f);
		return result;
	}

	[Fact]
	public void AWinOnNormalPaysCoinsGivesSilverAndUnlocksTheNextLevelForGood()
	{
		string folder = StoryTests.ToMashLab();
		LevelNode[] nodes = StoryTests.ToMap(1);
		LevelManager levels = Manager<LevelManager>.Instance;
		HeroStory story = levels.GetStory(1);
		// Giving the first level a bronze medal up front means the silver asserted after the win
		// was set by the win, not left from the start.
		story.levels[0].CurrentMedal = LevelManager.Medal.Bronze;
		GameStart.Tap(nodes[0], "levelButton");
		ItemLoadoutPrompt loadout = GameStart.WaitFor<ItemLoadoutPrompt>(3f);
		EngineHost.Advance(0.5f);
		Assert.Equal(LevelManager.Difficulty.Normal, levels.selectedDifficulty);
		CombatManager combat = Fight(loadout);
		InventoryManager inventory = Manager<InventoryManager>.Instance;
		int coins = inventory.Currency;

		ResultScreen result = KO(combat.enemyHero);

		int gained = inventory.Currency - coins;
		// A normal win pays between 100 and 145 coins, always in steps of five; a gain of 125
		// passes both checks, while 123 fails the second.
		Assert.InRange(gained, 100, 145);
		Assert.Equal(0, gained % 5);
		Assert.Equal(LevelManager.Medal.Silver, story.levels[0].CurrentMedal);
		Assert.True(story.levels[1].IsUnlocked);
		// Only the level right after the one won is unlocked; the one after that stays shut.
		Assert.False(story.levels[2].IsUnlocked);

		// Next: back to the map, where the spotlight opens the new level.
		GameStart.Tap(result, "BtnNext");
		LevelScreen map = GameStart.WaitFor<LevelScreen>(10f);
		EngineHost.Advance(4f);
		// On the map that Next opens, node 1 is open, and once the map has run the spotlight flag
		// is cleared.
		Assert.True(StoryTests.Open(map.GetComponentsInChildren<LevelNode>()[1]));
		Assert.False(story.spotlightNextNode);

		// Booting again from the same folder shows that the medal, the unlock and the coin total
		// survive a restart.
		GameStart.Boot(folder);
		EngineHost.Advance(2f);
		story = Manager<LevelManager>.Instance.GetStory(1);
		Assert.Equal(LevelManager.Medal.Silver, story.levels[0].CurrentMedal);
		Assert.True(story.levels[1].IsUnlocked);
		Assert.Equal(coins + gained, Manager<InventoryManager>.Instance.Currency);
	}

	[Fact]
	public void ALossPaysTheLossMoneyWithoutMedalThenRetryAndMashLab()
	{
		ItemLoadoutPrompt loadout = LoadoutTests.ToLoadout();
		CombatManager combat = Fight(loadout);
		InventoryManager inventory = Manager<InventoryManager>.Instance;
		int coins = inventory.Currency;
		HeroStory story = Manager<LevelManager>.Instance.GetStory(1);

		ResultScreen result = KO(combat.playerHero);

		// A loss pays a flat 10 coins, gives no medal and leaves Next disabled, so the only ways
		// on are retry or Mash Lab.
		Assert.Equal(coins + 10, inventory.Currency);
		Assert.Equal(LevelManager.Medal.None, story.levels[0].CurrentMedal);
		Assert.False(story.levels[1].IsUnlocked);
		Assert.False(result.transform.Find("PanelRight/BtnNextWrapper/BtnNext").GetComponent<UButton>().Interactable);

		// Retry: the same level's fight again, then again without the ad; then Mash Lab, and no more fight.
		GameStart.Tap(result, "BtnRestart");
		WaitForFight();
		result = KO(combat.playerHero);
		// Each loss pays again: after two losses the player is 20 coins up.
		Assert.Equal(coins + 20, inventory.Currency);
		// Calling OnRestart directly with false, instead of tapping, still restarts the same
		// level's fight.
		result.OnRestart(false);
		WaitForFight();
		result = KO(combat.playerHero);
		GameStart.Tap(result, "BtnMixlab");
		GameStart.WaitFor<MashLabScreen>(10f);
		EngineHost.Advance(5f);
		// Leaving to Mash Lab must end the fight and close the combat HUD.
		Assert.False(combat.isInCombat);
		Assert.Null(UIManager.GetInstance<CombatHUDScreen>());
	}

	[Fact]
	public void TheLastLevelPlaysTheOutroThenTheEndGameShowsOnce()
	{
		StoryTests.ToMashLab();
		LevelManager levels = Manager<LevelManager>.Instance;
		levels.UnlockAllLevels();
		HeroStory story = levels.GetStory(1);
		// The last level's medal is reset to None, so the win below starts from a level that has
		// not been won.
		story.levels[5].CurrentMedal = LevelManager.Medal.None;
		GameStart.Tap(StoryTests.ToMap(1)[5], "levelButton");
		CombatManager combat = Fight(GameStart.WaitFor<ItemLoadoutPrompt>(3f));

		ResultScreen result = KO(combat.enemyHero);

		// The win queues the story's outro as the cinematic to play, and Restart is disabled on
		// this result screen.
		Assert.Same(story.outro, LevelManager.CinematicToPlay);
		Assert.False(result.transform.Find("PanelRight/BtnRestartWrapper/BtnRestart").GetComponent<UButton>().Interactable);
		GameStart.Tap(result, "BtnNext");
		ComicStripScreen comic = GameStart.WaitFor<ComicStripScreen>(3f);
		EngineHost.Advance(0.5f);
		Assert.True(story.outroPlayed);
		// Two taps on the comic's Next page through to its end, which leads to the story selector
		// where the end-game prompt appears.
		GameStart.Tap(comic, "BtnNext");
		GameStart.Tap(comic, "BtnNext");
		GameStart.WaitFor<StorySelectorScreen>(10f);
		GameStart.Tap(GameStart.WaitFor<EndGamePrompt>(3f), "closeButton");
		// Closing the prompt records it in the active profile and clears the manager's flag, so
		// the prompt shows only once.
		Assert.True(Preference.ActiveProfile.GetValue<bool>("END_GAME_SHOWN"));
		Assert.False(levels.showEndGame);
	}
}
