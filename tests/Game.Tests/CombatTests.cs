using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UI;
using Xunit;

/// <summary>
/// The fight's turns, the attack and defense QTEs, the waves, the KO, the pause.
/// </summary>
public class CombatTests
{
	/// <summary>
	/// Starts a new game and that level of story 1 (the first by default) as the level screen
	/// does, through LoadFight; prepare runs on the started game before the level loads.
	/// </summary>
	internal static CombatManager StartFight(int heroId = 1, float brawlChance = 0f, Action prepare = null, int levelIndex = 0)
	{
		GameStart.ToMenu();
		if (prepare != null)
		{
			prepare();
		}
		return LoadFight(heroId, brawlChance, levelIndex);
	}

	/// <summary>
	/// Loads that level of story 1 in the running game as the level screen does, with the
	/// player's mash of that hero, and runs until the countdown is over. The brawl chance is set on the level's settings and the
	/// enemy's special chance is 0 unless its meter is filled.
	/// </summary>
	internal static CombatManager LoadFight(int heroId, float brawlChance, int levelIndex)
	{
		LevelManager levels = Manager<LevelManager>.Instance;
		CombatManager combat = Manager<CombatManager>.Instance;
		LevelDefinition level = levels.GetStory(1).levels[levelIndex];
		combat.mCurrentStoryHeroId = 1;
		combat.playerMashData = new MashedCharacterData(heroId);
		levels.story = levels.GetStory(1);
		levels.SetSelectedLevel(level);
		CombatSettings settings = level.GetEasySetting();
		Set(settings, "baseChanceToStartMashBrawl", brawlChance);
		Set(settings, "incrementChanceToStartMashBrawl", 0f);
		Set(settings, "enemyBaseChanceOfDoingSpecial", 0f);
		Set(settings, "enemyChanceOfDoingSpecialIncrement", 0f);
		TransitionModal.ShowTransition();
		levels.LoadLevel(level, LevelManager.Difficulty.Easy);
		// In combat too, since the HUD of a fight before stays referenced.
		Until(() => combat.isInCombat && combat.CombatHud != null && combat.CombatHud.bottomCanvasGroup.alpha == 1f, 20f);
		return combat;
	}

	/// <summary>Sets a field of the object (or of its base classes), as the data would.</summary>
	internal static void Set(object target, string field, object value)
	{
		Type type = target.GetType();
		while (type.GetField(field, Flags) == null)
		{
			type = type.BaseType;
		}
		type.GetField(field, Flags).SetValue(target, value);
	}

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

	internal static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, Flags).GetValue(target);
	}

	/// <summary>Presses and releases the mouse button, as a tap on the screen.</summary>
	internal static void Click()
	{
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();
	}

	/// <summary>
	/// Plays frames until the condition holds: taps each attack target when hitAttacks, and taps in
	/// the defense windows when block.
	/// </summary>
	internal static void Play(Func<bool> until, bool hitAttacks, bool block, float seconds = 60f)
	{
		AttackQteFX tapped = null;
		Until(delegate
		{
			AttackQteFX target = UnityEngine.Object.FindObjectOfType<AttackQteFX>();
			if (hitAttacks && target != null && target != tapped && Get<Animator>(target, "mAnimator") != null)
			{
				tapped = target;
				target.SendMessage("OnMouseDown");
			}
			DefenseQTE defense = Manager<QuickTimeEventManager>.Instance.GetDefenseQTE();
			if (block && defense != null)
			{
				List<float> positions = Get<List<float>>(defense, "inputPositions");
				int next = defense.Results.Count;
				if (next < positions.Count && Math.Abs(Get<float>(defense, "clock") + Manager<CombatManager>.Instance.DefenseQTESpeed * EngineHost.FrameTime - positions[next]) < 0.05f)
				{
					Click();
				}
			}
			return until();
		}, seconds);
	}

	/// <summary>Runs frames until the condition holds, or fails.</summary>
	internal static void Until(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += EngineHost.FrameTime)
		{
			if (condition())
			{
				return;
			}
			EngineHost.Step();
		}
		throw new Exception("timed out");
	}

	[Fact]
	public void LandedAttacksKnockTheEnemyOutAndWin()
	{
		CombatManager combat = StartFight();
		bool won = false;
		CombatManager.OnCombatWon += delegate { won = true; };
		Character enemy = combat.enemyHero;
		float damage = combat.playerHero.Damage;
		List<float> hits = new List<float>();
		enemy.OnHPChanged += delegate(object sender, float delta) { hits.Add(-delta); };

		Play(() => won, true, true);

		Assert.Equal(0f, enemy.Hp);
		Assert.True(hits.Count >= 2);
		Assert.All(hits.GetRange(0, hits.Count - 1), hit => Assert.InRange(hit, damage * 0.25f, damage * 0.5f));
		Assert.Equal("-" + (int)hits[hits.Count - 1], combat.CombatHud.enemyLifeBar.damage.text);
		GameStart.WaitFor<ResultScreen>(5f);
		Assert.Equal(0f, combat.CombatHud.enemyLifeBar.barImage.fillAmount);
	}

	[Fact]
	public void TurnsAlternateAndABlockedStrikeCostsLessThanAMissedOne()
	{
		UnityEngine.Random.InitState(3);
		CombatManager combat = StartFight();
		Set(combat.CombatSettings.EnemySettings[0], "enemyHP", 100000f);
		combat.enemyHero.CalculateStats(combat.CombatSettings.EnemySettings[0]);
		Character player = combat.playerHero;
		float enemyDamage = combat.enemyHero.Damage;
		List<string> turns = new List<string>();
		List<float> missed = new List<float>();
		List<float> blocked = new List<float>();
		bool block = false;
		player.OnHPChanged += delegate(object sender, float delta) { (block ? blocked : missed).Add(-delta); };
		CharacterState last = null;
		Func<bool> enemyTurnDone = delegate
		{
			foreach (Character c in new[] { player, combat.enemyHero })
			{
				if (c.Machine.CurrentState is CharacterMeleeAttackState && c.Machine.CurrentState != last)
				{
					last = c.Machine.CurrentState;
					turns.Add(c.isPlayer ? "player" : "enemy");
				}
			}
			return turns.Count > 0 && turns[turns.Count - 1] == "player" && turns.FindAll(t => t == "enemy").Count == (block ? 2 : 1);
		};

		Play(enemyTurnDone, false, false);
		block = true;
		Play(enemyTurnDone, false, true);

		Assert.Equal(new[] { "player", "enemy", "player", "enemy", "player" }, turns);
		Assert.NotEmpty(missed);
		Assert.All(missed, hit => Assert.InRange(hit, enemyDamage * 0.25f, enemyDamage * 0.5f));
		Assert.NotEmpty(blocked);
		Assert.All(blocked, hit => Assert.InRange(hit, enemyDamage * 0.05f, enemyDamage * 0.24f));
		Assert.Equal("-" + (int)blocked[blocked.Count - 1], combat.CombatHud.playerLifeBar.damage.text);
	}

	[Fact]
	public void TheSecondWaveSpawnsAfterTheFirstEnemyIsKnockedOut()
	{
		CombatManager combat = StartFight(levelIndex: 1);
		bool won = false;
		CombatManager.OnCombatWon += delegate { won = true; };
		Character first = combat.enemyHero;

		Play(() => combat.enemyHero != first && combat.enemyHero != null, true, true);
		Assert.Equal(1001, combat.enemyHero.MashDef.headId);
		Assert.Equal(3000f, combat.enemyHero.Hp);
		Assert.False(won);

		Play(() => won, true, true);
	}

	[Fact]
	public void TheLifeBarIsGreenAtFullHealthAndChangesColourAtHalf()
	{
		CombatManager combat = StartFight();
		LifeBar bar = combat.CombatHud.playerLifeBar;
		Assert.Equal("RGBA(0.314, 0.780, 0.000, 1.000)", bar.barImage.color.ToString());

		combat.playerHero.Hp = combat.playerHero.MaxHP * 0.5f;
		EngineHost.Advance(1f);
		Assert.Equal("RGBA(1.000, 0.800, 0.000, 1.000)", bar.barImage.color.ToString());
	}

	[Fact]
	public void TwoHitsAndHealsHalfASecondApartShowTheLastNumbersForTheirWholeFade()
	{
		CombatManager combat = StartFight();
		Character player = combat.playerHero;
		LifeBar bar = combat.CombatHud.playerLifeBar;
		for (int i = 0; i < 2; i++)
		{
			player.Hp -= 200f;
			player.Hp += 100f;
			EngineHost.Advance(0.5f);
		}

		// A number fades over 50 frames: the first ones are over by now, the last ones are not.
		EngineHost.Advance(0.9f);
		Assert.True(bar.damage.gameObject.activeSelf);
		Assert.True(bar.heal.gameObject.activeSelf);
	}

	[Fact]
	public void PauseStopsTimeAndLeavingReturnsToTheMap()
	{
		CombatManager combat = StartFight();

		EngineHost.SetPaused(true);
		PausePrompt pause = GameStart.WaitFor<PausePrompt>(1f);
		Assert.Equal(0f, Time.timeScale);
		float music = Audio.AudioManager.GetCategory("Music").Volume;
		GameStart.Tap(pause, "musicButton");
		GameStart.Tap(pause, "soundButton");
		Assert.Equal(music < 0.5f ? 0.9f : 0f, Audio.AudioManager.GetCategory("Music").Volume);
		GameStart.Tap(pause, "playButton");
		Assert.Null(UIManager.GetInstance<PausePrompt>());
		Assert.Equal(1f, Time.timeScale);

		GameStart.Tap(combat.CombatHud, "BtnPause");
		pause = GameStart.WaitFor<PausePrompt>(1f);
		GameStart.Tap(pause, "BTN_Leave");
		GameStart.Tap(GameStart.WaitFor<GenericTextPrompt>(2f), "yesButton");

		GameStart.WaitFor<LevelScreen>(10f);
		Assert.False(combat.isInCombat);
		Assert.Equal(1f, Time.timeScale);
	}
}
