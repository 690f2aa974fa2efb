using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Social;
using UI;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchievementTests
{
	/// <summary>A fighter of the given parts, as CombatManager places them.</summary>
	static Character Fighter(int id)
	{
		Character fighter = new GameObject("Fighter").AddComponent<Character>();
		fighter.MashDef = new MashedCharacterData { headId = id, chestId = id, rightArmId = id, leftArmId = id, rightLegId = id, leftLegId = id };
		return fighter;
	}

	/// <summary>Starts a fight of hero 1 against the level's enemies, as CombatManager's start does.</summary>
	public static void StartFight(int hero = 1)
	{
		CombatManager combat = Manager<CombatManager>.Instance;
		LevelDefinition level = Manager<LevelManager>.Instance.GetStory(1).levels[0];
		Manager<SpecialEventManager>.Instance.SetCombatSettings(level, LevelManager.Difficulty.Easy);
		combat.playerHero = Fighter(hero);
		combat.enemyHero = Fighter(combat.CombatSettings.EnemySettings[0].EnemyMash.headId);
		combat.mCurrentStoryHeroId = 1;
		combat.playerMashData = combat.playerHero.MashDef;
		Manager<LevelManager>.Instance.story = Manager<LevelManager>.Instance.GetStory(1);
		Manager<LevelManager>.Instance.SetSelectedLevel(level);
		combat.LoadSounds(level.EasyCombatSetting.EnemySettings);
		GameObject hud = new GameObject("CombatHUDScreen");
		hud.SetActive(false);
		combat.CombatHud = hud.AddComponent<CombatHUDScreen>();
		Raise("OnCombatStart");
	}

	/// <summary>Ends the fight as CombatManager.EndFight does, won or lost.</summary>
	public static void EndFight(bool won)
	{
		if (won)
		{
			WinAchievement.hasWin = true;
		}
		Raise(won ? "OnCombatWon" : "OnCombatLost");
		EngineHost.Step(2);
	}

	public static void WinFight(int hero = 1)
	{
		StartFight(hero);
		EndFight(true);
	}

	static void Raise(string name)
	{
		Delegate handler = (Delegate)typeof(CombatManager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		if (handler != null)
		{
			handler.DynamicInvoke();
		}
	}

	static AchievementBase Tracker(string id)
	{
		return SocialManager.Achievements.Single(a => a.Description.id == id);
	}

	static IAchievement Reported(string id)
	{
		IAchievement[] reported = null;
		UnityEngine.Social.LoadAchievements(a => reported = a);
		return reported.SingleOrDefault(a => a.id == id);
	}

	[Fact]
	public void AWonFightCompletesTheWinAchievementAndTheScreenShowsIt()
	{
		GameStart.ToMenu();

		WinFight();

		Assert.Equal(100f, Tracker("first_victory").Progress);
		AchievementSuccessPrompt prompt = GameStart.WaitFor<AchievementSuccessPrompt>(1f);
		EngineHost.Step();
		Assert.Equal("first_victory", prompt.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		Assert.True(Reported("first_victory").completed);
		EngineHost.Advance(4f);
		Assert.Null(UIManager.GetInstance<AchievementSuccessPrompt>());

		UIManager.ShowView<MenuPrompt>(ViewLayers.Prompt);
		GameStart.Tap(GameStart.WaitFor<MenuPrompt>(1f), "achievementsButton");
		AchievementsScreen screen = GameStart.WaitFor<AchievementsScreen>(1f);
		EngineHost.Advance(0.5f);
		Assert.Null(UIManager.GetInstance<MenuPrompt>());
		List<AchievementDisplay> displays = screen.GetComponentsInChildren<AchievementDisplay>().ToList();
		Assert.Equal(SocialManager.Achievements.Count, displays.Count);
		TMPro.TextMeshProUGUI[] first = displays[0].GetComponentsInChildren<TMPro.TextMeshProUGUI>();
		Assert.Equal(new[] { "first_victory", "first_victory_done", "100%" }, first.Select(t => t.text).ToArray());
		Assert.Equal("33%", displays[1].GetComponentsInChildren<TMPro.TextMeshProUGUI>()[2].text);
		Assert.Equal("win_with_hero1", displays[1].GetComponentsInChildren<TMPro.TextMeshProUGUI>()[0].text);
	}

	[Fact]
	public void ProgressSurvivesARestartWithoutAnnouncingAgain()
	{
		string folder = GameStart.ToMenu();
		WinFight();
		EngineHost.Advance(4f);

		GameStart.Boot(folder);
		EngineHost.Advance(1f);

		Assert.Equal(100f, Tracker("first_victory").Progress);
		Assert.Equal(100f / 3, Tracker("win_with_hero1").Progress, 3);
		Assert.Null(Reported("first_victory"));
		Assert.Null(UIManager.GetInstance<AchievementSuccessPrompt>());
	}

	[Fact]
	public void WinsCountOnlyInAnUnbrokenStreakAndWithTheRightHero()
	{
		GameStart.ToMenu();
		WinFight(2);
		StartFight();
		EndFight(false);
		WinFight();
		WinFight();
		Assert.Equal(0f, Tracker("three_in_a_row").Progress);
		Assert.Equal(200f / 3, Tracker("win_with_hero1").Progress, 3);

		WinFight(2);
		Assert.Equal(100f, Tracker("three_in_a_row").Progress);
		Assert.Equal(200f / 3, Tracker("win_with_hero1").Progress, 3);
	}

	[Fact]
	public void DamageAchievementsCountTheDamageOfEachHit()
	{
		GameStart.ToMenu();
		StartFight();
		Character enemy = Manager<CombatManager>.Instance.enemyHero;
		enemy.Hp = 1000;
		enemy.Hp = 800;
		enemy.Hp = 700;
		Assert.Equal(300f / 5000 * 100, Tracker("damage_done").Progress, 3);

		SpecialMoveDamageAchievement.isSpecialDamage = true;
		enemy.Hp = 500;
		Assert.Equal(0f, Tracker("special_damage").Progress);
		SpecialMoveDamageAchievement.isSpecialDamage = true;
		enemy.Hp = 200;
		Assert.Equal(100f, Tracker("special_damage").Progress);
	}

	[Fact]
	public void SpecialMovesCountByTheHeroWhoseSpecialItIs()
	{
		GameStart.ToMenu();
		StartFight();
		CombatHUDScreen hud = Manager<CombatManager>.Instance.CombatHud;
		foreach (int hero in new[] { 2, 1, 1, 3, 2 })
		{
			hud.SetSpecialVisual(hero);
			hud.OnSpecialButtonClicked();
		}

		Assert.Equal(20f, Tracker("hero1_specials").Progress, 3);
		Assert.Equal(60f, Tracker("head_games").Progress);
	}
}
