/*
 * Plays each hero's special through its quick-time event and checks that the damage matches the
 * share of inputs landed. Special does the shared work: it starts a fight, raises the enemy's
 * health, fills the meter, taps the HUD button, then calls the given input routine on every frame
 * that a QTE exists until the special state ends, and returns the health lost. Each test's routine
 * reads private QTE fields to time its clicks, swipes or holds, and counts its own inputs so that
 * the expected fraction can be checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Specials fired from the HUD's special button, each hero's QTE scaling the damage, and
/// the enemy's special.
/// </summary>
public class SpecialMoveTests
{
	/// <summary>
	/// Set as both hp and maxHP, so the damage taken is simply EnemyHP less the health left.
	/// </summary>
	const float EnemyHP = 100000f;

	/// <summary>
	/// Starts a fight with a mash of that hero, fills the meter, taps the special button and plays
	/// the QTE with the input until the special is over; gives the special's damage, and the damage of a
	/// full hit.
	/// </summary>
	static float Special(int heroId, Action<QTE> input, out float fullDamage)
	{
		CombatManager combat = CombatTests.StartFight(heroId);
		Character player = combat.playerHero;
		Character enemy = combat.enemyHero;
		CombatTests.Set(enemy, "hp", EnemyHP);
		CombatTests.Set(enemy, "maxHP", EnemyHP);
		// Full damage is the player's Damage times the special coefficient; with Damage 50 and a
		// coefficient of 2 that is 100, and landing two of three inputs should then take 66.7.
		fullDamage = player.Damage * combat.CombatSettings.SpecialDamageCoeff;
		combat.FillSpecialMoveMeter();

		GameStart.Tap(combat.CombatHud, "SpecialMove");
		CombatTests.Until(() => player.Machine.CurrentState is CharacterSpecialAttackState, 5f);
		// Entering the special must spend the whole meter.
		Assert.Equal(0f, player.SpecialMoveEnergy);
		CombatTests.Until(delegate
		{
			QTE qte = UnityEngine.Object.FindObjectOfType<QTE>();
			// The input routine runs only on frames where a QTE object exists.
			if (qte != null)
			{
				input(qte);
			}
			return !(player.Machine.CurrentState is CharacterSpecialAttackState);
		}, 30f);
		return EnemyHP - enemy.Hp;
	}

	[Fact]
	public void RhythmHitsOnTwoOfThreeCirclesDoTwoThirdsOfTheDamage()
	{
		int hits = 0;
		float full;
		float damage = Special(3, delegate(QTE qte)
		{
			List<TimingCircle> circles = CombatTests.Get<List<TimingCircle>>(qte, "currentCircleList");
			QTEHulk hulk = (QTEHulk)qte;
			// Clicks when the first circle's scale is within half the tolerance of the target
			// scale, and only twice, so the third circle is missed.
			if (hits < 2 && circles.Count > 0 && Math.Abs(circles[0].transform.localScale.x - hulk.targetScale) < hulk.tolerance * 0.5f)
			{
				hits++;
				CombatTests.Click();
			}
		}, out full);

		Assert.Equal(2, hits);
		Assert.Equal(full * 2f / 3f, damage, 1);
		// The feedback still reads Excellent with two of three circles hit.
		Assert.Equal("Excellent", Manager<CombatManager>.Instance.CombatHud.specialInputFeedback.messageText.text);
	}

	[Fact]
	public void ASpecialWithNoInputDoesNoDamageAndTheEnemysTurnFollows()
	{
		float full;
		float damage = Special(3, delegate { }, out full);

		Assert.Equal(0f, damage);
		CombatManager combat = Manager<CombatManager>.Instance;
		// After a special with no input, the enemy's melee attack must follow within 5 seconds.
		CombatTests.Until(() => combat.enemyHero.Machine.CurrentState is CharacterMeleeAttackState, 5f);
	}

	[Fact]
	public void BeamTapsOnThreeOfFiveNodesDoThreeFifthsOfTheDamage()
	{
		int hits = 0;
		float full;
		float damage = Special(1, delegate(QTE qte)
		{
			// A tap is sent only once the QTE has begun taking input and has counted every earlier
			// tap, so each of the 3 taps lands on its own node of the 5.
			if (hits < 3 && CombatTests.Get<bool>(qte, "CurrentInputHasBegun") && CombatTests.Get<int>(qte, "SuccessCount") == hits)
			{
				hits++;
				CombatTests.Click();
			}
		}, out full);

		Assert.Equal(3, hits);
		Assert.Equal(full * 3f / 5f, damage, 1);
	}

	/// <summary>A swipe from the screen's centre toward the web QTE's current target.</summary>
	public static void SwipeTowardTarget(QTE spider)
	{
		// The direction is normalized, so the drag is always 50 pixels long.
		Vector2 direction = CombatTests.Get<Vector2>(spider, "currentTargetScreenDir").normalized;
		Vector3 start = new Vector3(640f, 360f, 0f);
		EngineHost.SetMousePosition(start);
		EngineHost.SetMouseButton(0, true);
		// The engine is stepped between press, move and release so each input state is seen in a
		// frame of its own.
		EngineHost.Step();
		EngineHost.SetMousePosition(start + (Vector3)(direction * 50f));
		EngineHost.Step();
		EngineHost.SetMouseButton(0, false);
	}

	[Fact]
	public void WebSwipesTowardFourOfSixTargetsDoTwoThirdsOfTheDamage()
	{
		int swipes = 0;
		GameObject swiped = null;
		float full;
		float damage = Special(2, delegate(QTE qte)
		{
			GameObject target = Manager<QuickTimeEventManager>.Instance.GetSpiderManCurrentTarget();
			// Swiping only at a new target while the QTE waits for input keeps it to one swipe per
			// target; four of six give 4/6 of the full damage.
			if (swipes < 4 && target != null && target != swiped && CombatTests.Get<bool>(qte, "waitingForInput"))
			{
				swiped = target;
				swipes++;
				SwipeTowardTarget(qte);
			}
		}, out full);

		Assert.Equal(4, swipes);
		Assert.Equal(full * 4f / 6f, damage, 1);
	}

	[Fact]
	public void AWebSwipedJustBeforeItsTimeRunsOutIsNotAlsoTooLate()
	{
		GameObject first = null;
		float shownAt = 0f;
		float hitAt = -1f;
		bool tooLate = false;
		float full;
		Special(2, delegate(QTE qte)
		{
			CombatManager combat = Manager<CombatManager>.Instance;
			GameObject target = Manager<QuickTimeEventManager>.Instance.GetSpiderManCurrentTarget();
			// The first frame a target appears starts the clock.
			if (first == null && target != null)
			{
				first = target;
				shownAt = Time.time;
			}
			else if (first != null && hitAt < 0f && Time.time - shownAt > combat.CombatSettings.SpiderManMaxInputTime - 0.3f)
			{
				// Swipes once, 0.3 seconds before the maximum input time runs out.
				SwipeTowardTarget(qte);
				hitAt = Time.time;
			}
			else if (hitAt >= 0f && Time.time - hitAt < 0.7f)
			{
				// For 0.7 seconds after that swipe, the first combo feedback being shown counts as
				// too late.
				tooLate |= CombatTests.Get<List<ComboFeedback>>(combat.CombatHud, "feedbackList")[0].gameObject.activeSelf;
			}
		}, out full);

		Assert.True(hitAt > 0f);
		Assert.False(tooLate);
	}

	[Fact]
	public void MagnetHeldAtTheCentreDoesTheShareOfTargetsCollected()
	{
		QTE magnet = null;
		float full;
		float damage = Special(4, delegate(QTE qte)
		{
			magnet = qte;
			// The button is held at the screen centre on every QTE frame and released only after
			// the special ends.
			EngineHost.SetMousePosition(new Vector3(640f, 360f, 0f));
			EngineHost.SetMouseButton(0, true);
		}, out full);
		EngineHost.SetMouseButton(0, false);

		int collected = CombatTests.Get<int>(magnet, "Collected");
		Assert.InRange(collected, 1, 19);
		// Damage scales with targets collected out of 20; for example, 10 collected gives half the
		// full damage.
		Assert.Equal(full * collected / 20f, damage, 1);
	}

	[Fact]
	public void HammerStopsDoTheirScoreOverAHundredOfTheDamage()
	{
		int stops = 0;
		QTE thor = null;
		float full;
		float damage = Special(6, delegate(QTE qte)
		{
			thor = qte;
			List<List<QTEThorHammerPart>> groups = ((QTEThor)qte).partsGroups;
			int group = CombatTests.Get<int>(qte, "groupCount");
			// groupCount equal to stops means the previous stop was taken, so the next group may
			// be stopped; the first two groups are stopped near x = 0, the third far from it,
			// beyond 1.5.
			if (stops == group && group < groups.Count)
			{
				float x = groups[group][0].transform.position.x;
				if (group < 2 ? Math.Abs(x) < 0.1f : Math.Abs(x) > 1.5f)
				{
					stops++;
					CombatTests.Click();
				}
			}
		}, out full);

		int score = CombatTests.Get<int>(thor, "finalResult");
		Assert.Equal(3, stops);
		Assert.InRange(score, 67, 90);
		// The score works as a percentage: a score of 80 gives 0.8 of the full damage.
		Assert.Equal(full * score / 100f, damage, 1);
	}

	[Fact]
	public void ATagTeamThatKnocksTheEnemyOutIsFollowedByAFightThatPlays()
	{
		CombatManager combat = CombatTests.StartFight(prepare: delegate
		{
			Manager<InventoryManager>.Instance.AddItemAmount(SubItemType.Switch, false);
			Manager<InventoryManager>.Instance.SetLoadoutItems(new[] { 102, -1, -1 });
		});
		bool won = false;
		CombatManager.OnCombatWon += delegate { won = true; };

		GameStart.Tap(combat.CombatHud, "item0");
		// Tapping the first item button alone wins the fight within 15 seconds.
		CombatTests.Until(() => won, 15f);

		GameStart.WaitFor<ResultScreen>(5f);
		// The new fight started after the result screen must play, with the player reaching a
		// melee attack.
		AchievementTests.StartFight();
		CombatTests.Until(() => combat.playerHero.Machine.CurrentState is CharacterMeleeAttackState, 5f);
	}

	[Fact]
	public void TheEnemysSpecialDoesItsDamageCoefficientWithNoQTE()
	{
		CombatManager combat = CombatTests.StartFight();
		Character player = combat.playerHero;
		Character enemy = combat.enemyHero;
		CombatTests.Set(enemy, "hp", EnemyHP);
		CombatTests.Set(enemy, "maxHP", EnemyHP);
		combat.SetEnemyReadyForSpecialMove();

		CombatTests.Play(() => enemy.Machine.CurrentState is CharacterSpecialAttackState, false, false);
		// The enemy's special opens no QTE.
		Assert.Null(UnityEngine.Object.FindObjectOfType<QTE>());
		CombatTests.Until(() => !(enemy.Machine.CurrentState is CharacterSpecialAttackState), 5f);

		// The player loses exactly the enemy's Damage times the enemy special coefficient from
		// full health, and the enemy's meter is spent.
		Assert.Equal(player.MaxHP - enemy.Damage * combat.CombatSettings.EnemySpecialDamageCoeff, player.Hp, 1);
		Assert.Equal(0f, enemy.SpecialMoveEnergy);
	}
}
