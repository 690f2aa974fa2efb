/*
 * Drives whole fights through the game's own screens and checks SocialManager's achievement
 * trackers, the prompt that announces a completed achievement, the achievements screen, and what
 * reaches UnityEngine.Social. StartFight enters level 1 of story 1, either through the story setup
 * or, when a result screen is open, through its restart button. Fight builds on it to play a fight
 * to a win or a loss, and Tracker looks up one tracker by id. Each test first reaches the menu
 * with GameStart.ToMenu and then runs its fights one after another on the same profile, so earlier
 * wins, losses and streaks feed the later checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Social;
using UI;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// Starts level 1 of story 1 on the started game with the player's mash of that hero, as the
	/// level screen does, or restarts it from the result screen, and runs until the fight begins.
	/// </summary>
	internal static CombatManager StartFight(int hero = 1)
	{
		LevelManager levels = Manager<LevelManager>.Instance;
		CombatManager combat = Manager<CombatManager>.Instance;
		// Set before either branch, so a restart from the result screen and a first start both
		// take this hero's mash.
		combat.playerMashData = new MashedCharacterData(hero);
		ResultScreen result = UIManager.GetInstance<ResultScreen>();
		// An open result screen means an earlier fight of the same test has ended; restarting from
		// it skips the story setup in the else branch.
		if (result != null)
		{
			GameStart.Tap(result, "BtnRestart");
		}
		else
		{
			combat.mCurrentStoryHeroId = 1;
			levels.story = levels.GetStory(1);
			levels.SetSelectedLevel(levels.story.levels[0]);
			TransitionModal.ShowTransition();
			levels.LoadLevel(levels.story.levels[0], LevelManager.Difficulty.Easy);
		}
		// Waits up to 20 seconds for combat to begin and for the HUD's bottom group to be fully
		// shown (alpha exactly 1), so the caller's taps and field overrides act on a fight already
		// under way.
		CombatTests.Until(() => combat.isInCombat && combat.CombatHud.bottomCanvasGroup.alpha == 1f, 20f);
		return combat;
	}

	/// <summary>
	/// Plays a fight of that hero to its end, until the result screen opens: every attack target
	/// tapped and every strike blocked to win; to lose, the enemy's first strike knocks the player out.
	/// </summary>
	internal static ResultScreen Fight(bool win, int hero = 1)
	{
		CombatManager combat = StartFight(hero);
		if (!win)
		{
			// Damage makes one enemy strike enough to knock the player out; hp and maxHP are
			// raised as well, so the player's hits cannot end the fight first.
			CombatTests.Set(combat.enemyHero, "damage", 100000f);
			CombatTests.Set(combat.enemyHero, "hp", 100000f);
			CombatTests.Set(combat.enemyHero, "maxHP", 100000f);
		}
		// Both flags follow win, so a fight meant to be lost neither taps targets nor blocks; play
		// stops once isInCombat turns false.
		CombatTests.Play(() => !combat.isInCombat, win, win);
		// The returned result screen is still open, so a later StartFight in the same test
		// restarts from it.
		return GameStart.WaitFor<ResultScreen>(3f);
	}

	internal static AchievementBase Tracker(string id)
	{
		// Single throws when no tracker has the id or when two share it, so a mistyped id fails at
		// once.
		return SocialManager.Achievements.Single(a => a.Description.id == id);
	}

	static IAchievement Reported(string id)
	{
		IAchievement[] reported = null;
		// The callback's result is read right after this call, so it is only there if the callback
		// has already run; otherwise reported is still null and SingleOrDefault throws. A missing
		// id gives null.
		UnityEngine.Social.LoadAchievements(a => reported = a);
		return reported.SingleOrDefault(a => a.id == id);
	}

	[Fact]
	public void AWonFightCompletesTheWinAchievementAndTheScreenShowsIt()
	{
		GameStart.ToMenu();

		Fight(true);

		Assert.Equal(100f, Tracker("first_victory").Progress);
		// The level's bronze medal, its villain, and the strikes blocked without a miss count too.
		Assert.Equal(100f / 3, Tracker("bronze_medals").Progress, 3);
		// 100f / 3 is one of three steps, 33.333, compared to 3 decimal places.
		Assert.Equal(100f / 3, Tracker("defeat_thug").Progress, 3);
		Assert.True(Tracker("perfect_blocks").Progress > 0);
		// The prompt must appear within a second of the result screen; its label is read only
		// after one further step.
		AchievementSuccessPrompt prompt = GameStart.WaitFor<AchievementSuccessPrompt>(1f);
		EngineHost.Step();
		Assert.Equal("First Victory", prompt.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		Assert.True(Reported("first_victory").completed);
		// Four seconds later the announcement has closed by itself.
		EngineHost.Advance(4f);
		Assert.Null(UIManager.GetInstance<AchievementSuccessPrompt>());

		// Result screen, then the Mash Lab, then its menu prompt, then the achievements button.
		GameStart.Tap(UIManager.GetInstance<ResultScreen>(), "BtnMixlab");
		GameStart.Tap(GameStart.WaitFor<MashLabScreen>(10f), "BTNMenu");
		GameStart.Tap(GameStart.WaitFor<MenuPrompt>(2f), "achievementsButton");
		AchievementsScreen screen = GameStart.WaitFor<AchievementsScreen>(1f);
		EngineHost.Advance(0.5f);
		// Half a second after the achievements screen opens, the menu prompt is gone.
		Assert.Null(UIManager.GetInstance<MenuPrompt>());
		List<AchievementDisplay> displays = screen.GetComponentsInChildren<AchievementDisplay>().ToList();
		TMPro.TextMeshProUGUI[] first = displays[0].GetComponentsInChildren<TMPro.TextMeshProUGUI>();
		// Each row's texts come in order: name, description, percentage.
		Assert.Equal(new[] { "First Victory", "You won a fight", "100%" }, first.Select(t => t.text).ToArray());
		string[][] texts = displays.Select(d => d.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToArray()).ToArray();
		// One of three wins with hero 1, 33.333, is shown as a whole percentage.
		Assert.Contains(new[] { "Iron Champion", "Win 3 fights with the Iron Flyer", "33%" }, texts);
		// The third text is parsed as a whole number after the percent sign is removed: "33%"
		// gives 33; a text with decimals would make int.Parse throw.
		int[] progress = texts.Select(t => int.Parse(t[2].TrimEnd('%'))).ToArray();
		// The rows are ordered from most to least progress.
		Assert.Equal(progress.OrderByDescending(p => p), progress);
		// The row shows the first of them: every one begun is among those.
		Assert.Equal(SocialManager.Achievements.Count(a => a.Progress > 0), progress.Count(p => p > 0));
	}

	[Fact]
	public void ProgressSurvivesARestartWithoutAnnouncingAgain()
	{
		// The folder is kept so the later Boot reads the same saved profile.
		string folder = GameStart.ToMenu();
		Fight(true);
		// Four seconds let the announcement prompt close before the reboot.
		EngineHost.Advance(4f);

		GameStart.Boot(folder);
		EngineHost.Advance(1f);

		Assert.Equal(100f, Tracker("first_victory").Progress);
		Assert.Equal(100f / 3, Tracker("win_with_hero1").Progress, 3);
		// The progress is loaded back at 100, yet nothing is reported or announced again after the
		// reboot.
		Assert.Null(Reported("first_victory"));
		Assert.Null(UIManager.GetInstance<AchievementSuccessPrompt>());

		// The wins counted before the restart go on adding up.
		Fight(true);
		// One win before the reboot plus this one: two of three, 66.667.
		Assert.Equal(200f / 3, Tracker("defeat_thug").Progress, 3);
		Assert.Equal(200f / 3, Tracker("win_with_hero1").Progress, 3);
	}

	[Fact]
	public void AWinWithoutAHitCompletesUntouchableAfterALostFight()
	{
		GameStart.ToMenu();
		Fight(false);
		// The second fight starts from the lost fight's result screen by its restart button.
		CombatManager combat = StartFight();
		// The first attack knocks the enemy out, before it strikes.
		CombatTests.Set(combat.enemyHero, "hp", 1f);
		CombatTests.Play(() => !combat.isInCombat, true, true);
		Assert.Equal(100f, Tracker("untouchable").Progress);
	}

	[Fact]
	public void WinsCountOnlyInAnUnbrokenStreakAndWithTheRightHero()
	{
		GameStart.ToMenu();
		// Hero 2 wins, a loss breaks the streak, then hero 1 wins twice: the streak is at two, so
		// three_in_a_row is still 0.
		Fight(true, 2);
		Fight(false);
		Fight(true);
		Fight(true);
		Assert.Equal(0f, Tracker("three_in_a_row").Progress);
		// Only the two hero 1 wins count: two of three, and hero 2's first win adds nothing.
		Assert.Equal(200f / 3, Tracker("win_with_hero1").Progress, 3);

		Fight(true, 2);
		// The third win in a row completes the streak even though it was won by hero 2, and
		// win_with_hero1 stays at two of three.
		Assert.Equal(100f, Tracker("three_in_a_row").Progress);
		Assert.Equal(200f / 3, Tracker("win_with_hero1").Progress, 3);
	}

	[Fact]
	public void DamageAchievementsCountTheDamageOfEachHit()
	{
		GameStart.ToMenu();
		Character enemy = StartFight().enemyHero;
		// With hp and maxHP at 1000 the following Hp values are hits the enemy can take without
		// being knocked out.
		CombatTests.Set(enemy, "hp", 1000f);
		CombatTests.Set(enemy, "maxHP", 1000f);
		enemy.Hp = 800;
		enemy.Hp = 700;
		// Two hits of 200 and 100 make 300 of a target of 5000: 6 percent.
		Assert.Equal(300f / 5000 * 100, Tracker("damage_done").Progress, 3);

		// The flag is set before each hit meant to count as special damage.
		SpecialMoveDamageAchievement.isSpecialDamage = true;
		enemy.Hp = 500;
		// A special hit of 200 leaves no partial progress.
		Assert.Equal(0f, Tracker("special_damage").Progress);
		SpecialMoveDamageAchievement.isSpecialDamage = true;
		enemy.Hp = 200;
		// The next special hit, of 300, completes it at once.
		Assert.Equal(100f, Tracker("special_damage").Progress);
	}

	[Fact]
	public void SpecialMovesCountByTheHeroWhoseSpecialItIs()
	{
		GameStart.ToMenu();
		CombatHUDScreen hud = StartFight().CombatHud;
		// The special of each listed hero is shown and used in turn: hero 1 twice, hero 2 twice
		// and hero 3 once.
		foreach (int hero in new[] { 2, 1, 1, 3, 2 })
		{
			hud.SetSpecialVisual(hero);
			hud.OnSpecialButtonClicked();
		}

		// Only hero 1's two specials count: 2 of a target of 10 is 20 percent.
		Assert.Equal(20f, Tracker("hero1_specials").Progress, 3);
		Assert.Equal(60f, Tracker("head_games").Progress);
	}

	[Fact]
	public void AllSpecialsCompletesOnceTheSpecialOfEveryOwnedHeroWasUsed()
	{
		GameStart.ToMenu();
		List<int> owned = Manager<CharacterManager>.Instance.UnlockedHeroesIdList;
		// The owned heroes are split over two fights: the first hero in the first fight, all the
		// others in the second.
		foreach (IEnumerable<int> heroes in new[] { owned.Take(1), owned.Skip(1) })
		{
			// Checked before each fight: after the first, only some heroes have used a special, so
			// progress is still 0.
			Assert.Equal(0f, Tracker("all_specials").Progress);
			CombatManager combat = StartFight();
			foreach (int hero in heroes)
			{
				combat.CombatHud.SetSpecialVisual(hero);
				combat.CombatHud.OnSpecialButtonClicked();
			}
			// Each fight is won and its result screen awaited, so the next StartFight restarts
			// from that screen.
			CombatTests.Play(() => !combat.isInCombat, true, true);
			GameStart.WaitFor<ResultScreen>(3f);
		}
		// Specials used across both fights add up, so every owned hero has now had one.
		Assert.Equal(100f, Tracker("all_specials").Progress);
	}
}
