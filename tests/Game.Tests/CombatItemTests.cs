/*
 * Plays fights through CombatTests.StartFight and CombatTests.Play and checks the mash brawl,
 * items used from the HUD or bought in the loadout, and the revive by video. Fields are forced
 * with CombatTests.Set and read with CombatTests.Get by their names, and CombatTests.Until waits
 * for a condition for up to the seconds given; several of these conditions also tap buttons each
 * time they are polled. KnockOutThePlayer, shared by the last three tests, sets up a fight where
 * the enemy's first strike knocks the player out, with a revive video ready or not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using Xunit;

/// <summary>
/// The mash brawl, the player's items and their effects, the revive by video.
/// </summary>
public class CombatItemTests
{
	[Fact]
	public void AWonBrawlGivesAFreeSpecialOnTheStunnedEnemy()
	{
		CombatManager combat = CombatTests.StartFight(1, 1f);
		Character player = combat.playerHero;
		Character enemy = combat.enemyHero;
		// The enemy's hp is raised so the fight lasts through the brawl and the special that
		// follows it.
		CombatTests.Set(enemy, "hp", 100000f);
		CombatTests.Set(enemy, "maxHP", 100000f);
		bool stunned = false;

		CombatTests.Until(delegate
		{
			// The mash button is tapped only while a brawl runs, is not yet done and its UI is
			// shown.
			if (combat.isOnBrawl && !CombatTests.Get<bool>(combat.CombatHud.mashBrawlUI, "brawlDone") && combat.CombatHud.mashBrawlUI.gameObject.activeSelf)
			{
				GameStart.Tap(combat.CombatHud, "mashButton");
			}
			// The |= keeps a stun seen on any poll, even if the enemy has left that state by the
			// end.
			stunned |= enemy.Machine.CurrentState is CharacterStunnedState;
			return player.Machine.CurrentState is CharacterSpecialAttackState;
		}, 10f);
		// Read once the special has begun, to show that the free special costs no energy.
		float energy = player.SpecialMoveEnergy;
		CombatTests.Until(() => enemy.Hp < 100000f, 5f);

		Assert.True(stunned);
		// For example, a Damage of 50 and a coefficient of 2 leave 99900, compared to 2 decimal
		// places.
		Assert.Equal(100000f - player.Damage * combat.CombatSettings.BrawlWinnerDamageCoeff, enemy.Hp, 2);
		Assert.Equal(energy, player.SpecialMoveEnergy);
		CombatTests.Until(() => !combat.waitingForActionEnd, 5f);
		// After the action ends, the stunned enemy is back in its idle state.
		Assert.IsType<CharacterIdleState>(enemy.Machine.CurrentState);
	}

	[Fact]
	public void ABrawlMashedToZeroInItsLastHalfSecondIsDoneOnce()
	{
		CombatManager combat = CombatTests.StartFight(1, 1f);
		MashBrawlUI brawl = combat.CombatHud.mashBrawlUI;
		int done = 0;
		// Counts how often the brawl reports itself done.
		brawl.onMashBrawlDone += delegate { done++; };

		// Mashed to hold the gauge near 20 until 4.6 s of the 5, then down to zero.
		CombatTests.Until(delegate
		{
			float floor = CombatTests.Get<float>(brawl, "timeDone") < 4.6f ? 20f : 0f;
			if (brawl.gameObject.activeSelf && CombatTests.Get<float>(brawl, "mashBrawlSuccessPercentage") > floor)
			{
				GameStart.Tap(combat.CombatHud, "mashButton");
			}
			return done > 0;
		}, 10f);
		// One more second after the first report, so a second report would still be counted.
		EngineHost.Advance(1f);

		Assert.Equal(1, done);
	}

	[Fact]
	public void AHealItemRestoresHPAndIsTakenFromTheStockWhenTheFightIsLeft()
	{
		CombatManager combat = CombatTests.StartFight(prepare: delegate
		{
			// The item is added and the loadout set before the fight loads.
			Manager<InventoryManager>.Instance.AddItemAmount(SubItemType.Pizza3, false);
			Manager<InventoryManager>.Instance.SetLoadoutItems(new[] { 105, -1, -1 });
		});
		// Read after the fight has started, so it includes the added Pizza3; the stock must drop
		// by one only when the fight is left.
		int stock = Manager<InventoryManager>.Instance.GetItemAmount(SubItemType.Pizza3);
		Character player = combat.playerHero;
		// At 500 hp the heal has something to restore; the shown amount is truncated, so a MaxHP
		// of 1200.7 shows "+700".
		player.Hp = 500f;

		GameStart.Tap(combat.CombatHud, "item0");

		Assert.Equal(player.MaxHP, player.Hp);
		Assert.Equal("+" + (int)(player.MaxHP - 500f), combat.CombatHud.playerLifeBar.heal.text);
		// Passing true includes inactive objects, so the hidden first item is still found at index
		// 0.
		Assert.False(combat.CombatHud.GetComponentsInChildren<CombatHudItem>(true)[0].gameObject.activeSelf);
		// Pause, leave, then confirm; leaving the fight is what takes the item from the stock.
		GameStart.Tap(combat.CombatHud, "BtnPause");
		GameStart.Tap(GameStart.WaitFor<PausePrompt>(1f), "BTN_Leave");
		GameStart.Tap(GameStart.WaitFor<GenericTextPrompt>(2f), "yesButton");
		Assert.Equal(stock - 1, Manager<InventoryManager>.Instance.GetItemAmount(SubItemType.Pizza3));
	}

	[Fact]
	public void ABoostAndAShieldBoughtInTheLoadoutHoldForTheirTurns()
	{
		ItemLoadoutPrompt loadout = LoadoutTests.ToLoadout();
		// With no chance of a mash brawl, no brawl breaks into the turns counted below.
		CombatTests.Set(Manager<LevelManager>.Instance.GetStory(1).levels[0].GetEasySetting(), "baseChanceToStartMashBrawl", 0f);
		// The tile itself buys, whatever the daily reward gave.
		foreach (SubItemType type in new[] { SubItemType.Damage1, SubItemType.Shield })
		{
			ItemSelector tile = LoadoutTests.Selector(loadout, type);
			GameStart.Tap(tile, tile.name);
		}
		GameStart.Tap(loadout, "BtnNext");
		CombatManager combat = Manager<CombatManager>.Instance;
		// CombatHud is checked for null first, since it may not exist yet right after the loadout
		// closes.
		CombatTests.Until(() => combat.CombatHud != null && combat.CombatHud.bottomCanvasGroup.alpha == 1f, 20f);
		Character player = combat.playerHero;
		CombatTests.Set(combat.enemyHero, "hp", 100000f);
		CombatTests.Set(combat.enemyHero, "maxHP", 100000f);
		// Base damage and defense speed are read before any item is used.
		float damage = player.Damage;
		float speed = combat.DefenseQTESpeed;
		List<float> speeds = new List<float>();
		DefenseQTE last = null;
		// afterEnemyTurns(count) builds a condition: each new defense QTE adds its speed once, and
		// the condition holds once count speeds are recorded and the player is back in a melee
		// attack.
		Func<int, Func<bool>> afterEnemyTurns = count => delegate
		{
			DefenseQTE defense = Manager<QuickTimeEventManager>.Instance.GetDefenseQTE();
			if (defense != null && defense != last)
			{
				last = defense;
				speeds.Add(CombatTests.Get<float>(defense, "speed"));
			}
			return speeds.Count == count && player.Machine.CurrentState is CharacterMeleeAttackState;
		};

		GameStart.Tap(combat.CombatHud, "item0");
		GameStart.Tap(combat.CombatHud, "item1");
		// The boost multiplies damage by 1.5: 40 becomes 60.
		Assert.Equal(damage * 1.5f, player.Damage);

		CombatTests.Play(afterEnemyTurns(1), false, false);
		// Still boosted after the enemy's first turn, back to base after the second.
		Assert.Equal(damage * 1.5f, player.Damage);
		CombatTests.Play(afterEnemyTurns(2), false, false);
		Assert.Equal(damage, player.Damage);
		// The shield slows the defense of the enemy's next two turns, and no more.
		CombatTests.Play(afterEnemyTurns(3), false, false);
		// With a speed of 1.0 this reads 0.7, 0.7, 1.0.
		Assert.Equal(new[] { speed - 0.3f, speed - 0.3f, speed }, speeds);
	}

	[Fact]
	public void AKnockedOutPlayerRevivesOnceByVideoAndThenLoses()
	{
		CombatManager combat = KnockOutThePlayer(true);
		PostDeathVideoPrompt prompt = GameStart.WaitFor<PostDeathVideoPrompt>(3f);
		bool lost = false;
		// Set before the player revives, so a loss reported at any later point is seen.
		CombatManager.OnCombatLost += delegate { lost = true; };
		// The watch button is tapped only once the enemy is back in idle after its strike.
		CombatTests.Until(() => combat.enemyHero.Machine.CurrentState is CharacterIdleState, 5f);

		GameStart.Tap(prompt, "watchButton");
		// The revive restores full HP, and the player's next action is a melee attack, not a loss.
		Assert.Equal(combat.playerHero.MaxHP, combat.playerHero.Hp);
		CombatTests.Until(() => combat.playerHero.Machine.CurrentState is CharacterMeleeAttackState, 3f);
		Assert.False(lost);
		Assert.True(combat.hasBeenRespawned);
		// The revive is counted in the saved DailyRespawn.
		Assert.Equal(1, Preference.ActiveProfile.GetValue<DailyRespawn>("DAILY_RESPAWN_KEY").respawnCount);

		// Another ad is made ready, yet the second knock-out ends in a loss with no revive prompt:
		// the revive is offered once per fight.
		MoPub.Fill();
		CombatTests.Play(() => lost, false, false);
		Assert.Null(UIManager.GetInstance<PostDeathVideoPrompt>());
	}

	[Fact]
	public void ARevivedPlayerWhoKnocksOutTheFirstEnemyMeetsTheSecond()
	{
		// Level index 1 holds more than one enemy, so beating the first does not end the fight.
		CombatManager combat = KnockOutThePlayer(true, 1);
		Character first = combat.enemyHero;
		bool won = false;
		CombatManager.OnCombatWon += delegate { won = true; };
		CombatTests.Until(() => first.Machine.CurrentState is CharacterIdleState, 5f);

		GameStart.Tap(GameStart.WaitFor<PostDeathVideoPrompt>(3f), "watchButton");
		// The first enemy is weakened to 1 damage and 1 hp, so the player beats it quickly.
		CombatTests.Set(first, "damage", 1f);
		CombatTests.Set(first, "hp", 1f);
		// Play stops on a win or once another enemy takes the first one's place.
		CombatTests.Play(() => won || combat.enemyHero != null && combat.enemyHero != first, true, true);

		Assert.False(won);
		// The fight goes on against the second enemy, at index 1.
		Assert.Equal(1, combat.CurrentEnemyIndex);
	}

	[Fact]
	public void WithoutAnAdTheKnockedOutPlayerLoses()
	{
		CombatManager combat = KnockOutThePlayer(false);
		Assert.True(combat.PlayerKO);
		Assert.False(combat.isInCombat);
		Assert.Null(UIManager.GetInstance<PostDeathVideoPrompt>());
		GameStart.WaitFor<ResultScreen>(3f);
	}

	/// <summary>
	/// A fight of that level of story 1 where the enemy's first strike knocks the player out, with a
	/// revive video ready or not.
	/// </summary>
	static CombatManager KnockOutThePlayer(bool adReady, int levelIndex = 0)
	{
		CombatManager combat = CombatTests.StartFight(levelIndex: levelIndex);
		// unlockMopub is set in both cases, so whether the revive prompt shows is left to adReady.
		Manager<LevelManager>.Instance.GetStory(1).unlockMopub = true;
		if (adReady)
		{
			MoPub.Fill();
		}
		// One strike of 100000 knocks the player out, and the raised hp keeps the enemy standing
		// meanwhile.
		CombatTests.Set(combat.enemyHero, "damage", 100000f);
		CombatTests.Set(combat.enemyHero, "hp", 100000f);
		CombatTests.Set(combat.enemyHero, "maxHP", 100000f);
		// The player neither attacks nor blocks until Hp is exactly 0; one more step follows so
		// the knock-out is handled before returning.
		CombatTests.Play(() => combat.playerHero.Hp == 0f, false, false);
		EngineHost.Step();
		return combat;
	}
}
