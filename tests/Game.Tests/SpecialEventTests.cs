using System.Collections.Generic;
using UI;
using UnityEngine;
using Xunit;

public class SpecialEventTests
{
	/// <summary>A new game with that remote configuration, through the first-run prompts.</summary>
	static void ToMenu(bool halloween, string holiday = null)
	{
		Dictionary<string, string> config = new Dictionary<string, string>(GameStart.NoTutorials);
		if (halloween)
		{
			config["halloween"] = "[on]";
			// One event at a time: both would place their villains in the same cleared level.
			config["holiday"] = "[off]";
		}
		if (holiday != null)
		{
			config["holiday"] = holiday;
		}
		GameStart.Boot(GameStart.NewFolder(), config);
		GameStart.Tap(GameStart.WaitFor<InAppWarningPrompt>(10f), "okButton");
		AgeGatePrompt gate = GameStart.WaitFor<AgeGatePrompt>(3f);
		gate.GetComponentInChildren<UInputField>().text = "1990";
		gate.Submit();
		EngineHost.Advance(3f);
	}

	static int PowerItems()
	{
		return Manager<InventoryManager>.Instance.GetItemAmount(SubItemType.Power1);
	}

	/// <summary>Runs until the result screen that follows the fight has shown its rewards.</summary>
	static void ShowResultScreen()
	{
		GameStart.WaitFor<ResultScreen>(3f);
		EngineHost.Advance(0.5f);
	}

	[Fact]
	public void AnEventSwitchedOnAddsItsStoryAndRewardsItsVillainOnTheResultScreen()
	{
		ToMenu(true);
		SpecialEventManager events = Manager<SpecialEventManager>.Instance;
		Halloween halloween = (Halloween)events.GetSpecialEvent<Halloween>();
		Assert.Equal("on", Preference.ActiveProfile.GetValue<string>("Halloween_status"));
		Assert.Same(halloween, events.ActiveEvent);
		Assert.True(events.IsEventStoryActive(5));
		Assert.True(Manager<MashLabManager>.Instance.music.loop);
		int items = PowerItems();

		AchievementTests.Fight(true);
		Assert.True(halloween.IsMissionCompleted(0));
		Assert.Equal(items, PowerItems());

		ShowResultScreen();
		Assert.Equal(items + 3, PowerItems());
	}

	[Fact]
	public void AnEventSwitchedOffChangesNothing()
	{
		ToMenu(false);
		SpecialEventManager events = Manager<SpecialEventManager>.Instance;
		Assert.Equal("off", events.GetSpecialEvent<Halloween>().eventStatus);
		Assert.False(events.IsEventStoryActive(5));
		int items = PowerItems();

		AchievementTests.Fight(true);
		ShowResultScreen();
		Assert.Equal(items, PowerItems());
	}

	/// <summary>Plays story 1's level of that index to a win, as the level screen starts it, without brawls or enemy specials.</summary>
	static void WinLevel(int index)
	{
		CombatManager combat = CombatTests.LoadFight(1, 0f, index);
		CombatTests.Play(() => !combat.isInCombat, true, true);
		ShowResultScreen();
	}

	/// <summary>
	/// The second mission counts the event's own villain, whom only the fight it places in a
	/// cleared level holds: an ordinary win leaves it open, the placed fight completes it.
	/// </summary>
	[Fact]
	public void TheEventStoryUnlocksWhenThePlacedEventFightIsWon()
	{
		ToMenu(true);
		SpecialEventManager events = Manager<SpecialEventManager>.Instance;
		SpecialEvent halloween = events.GetSpecialEvent<Halloween>();
		HeroStory story = Manager<LevelManager>.Instance.GetStory(5);

		AchievementTests.Fight(true);
		ShowResultScreen();
		Assert.True(halloween.IsMissionCompleted(0));
		WinLevel(1);
		Assert.False(halloween.IsMissionCompleted(1));
		Assert.False(story.IsUnlocked());
		Assert.True(events.DoesLevelContainEvent(1, 0));

		// The placed fight plays a copy of the level's settings, their tuning kept.
		Manager<LevelManager>.Instance.GetStory(1).levels[0].GetEasySetting().ThorHammerSpeedMultiplier = 1.5f;
		WinLevel(0);
		Assert.Equal(1.5f, Manager<CombatManager>.Instance.CombatSettings.ThorHammerSpeedMultiplier);
		Assert.True(halloween.IsMissionCompleted(1));
		Assert.True(story.IsUnlocked());
		Assert.Equal(1, story.GetTotalMedalCount());
	}

	/// <summary>
	/// A won fight with more of the villain than a mission still needs completes it: two thugs for
	/// the first mission's one, then two of the event's villain in the placed fight for the second's.
	/// </summary>
	[Fact]
	public void AFightWithMoreOfTheVillainThanNeededCompletesTheMission()
	{
		ToMenu(true);
		SpecialEventManager events = Manager<SpecialEventManager>.Instance;
		SpecialEvent halloween = events.GetSpecialEvent<Halloween>();
		List<EnemySetting> placed = ((DefeatVilainsInOldLevels)halloween.GetMission(1).GetStep(0)).easyCombatSettings[0].EnemySettings;
		placed.Add(placed[0]);

		WinLevel(1);
		Assert.True(halloween.IsMissionCompleted(0));
		Assert.True(events.DoesLevelContainEvent(1, 1));
		WinLevel(1);
		Assert.True(halloween.IsMissionCompleted(1));
		Assert.False(events.DoesStoryContainEvent(1));
	}

	/// <summary>
	/// With no status the holiday event is on, its story listed and locked until its second
	/// mission, its first mission won in a fight; once it is done, its after-event steps keep the
	/// story listed and unlock it for good.
	/// </summary>
	[Fact]
	public void TheHolidayEventIsOnWithoutAStatusAndOnceDoneUnlocksItsStory()
	{
		ToMenu(false);
		Assert.Equal("on", Manager<SpecialEventManager>.Instance.GetSpecialEvent<Holiday>().eventStatus);
		Assert.True(Manager<SpecialEventManager>.Instance.IsEventStoryActive(6));
		Assert.False(Manager<LevelManager>.Instance.GetStory(6).IsUnlocked());
		// The Mash Lab shows the icon of the event that is on.
		UIManager.ShowView<MashLabScreen>(ViewLayers.Main);
		Transform lab = GameStart.WaitFor<MashLabScreen>(2f).transform;
		Assert.True(lab.Find("ContainerLeft/HolidayIcon").gameObject.activeSelf);
		Assert.False(lab.Find("ContainerLeft/HalloweenIcon").gameObject.activeSelf);
		AchievementTests.Fight(true);
		Assert.True(Manager<SpecialEventManager>.Instance.GetSpecialEvent<Holiday>().IsMissionCompleted(0));

		ToMenu(false, "[done]");
		Assert.True(Manager<SpecialEventManager>.Instance.IsEventStoryActive(6));
		Assert.True(Manager<LevelManager>.Instance.GetStory(6).IsUnlocked());
	}
}
