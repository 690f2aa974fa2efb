using System.Collections;
using FX;
using States;
using UnityEngine;

/// <summary>
/// A turn of normal attacks. The attacker dashes to the target and strikes attackCount times: the
/// player taps an attack QTE target for each strike (a missed target is a blocked strike); when the
/// computer attacks, the player blocks the strikes in the defense QTE. Each strike lands on the
/// attacker's hit animation event; the attacker then dashes back and the turn is done.
/// </summary>
public class CharacterMeleeAttackState : CharacterAttackState
{
	private static readonly Character.AnimatorTrigger[] STRIKES =
	{
		Character.AnimatorTrigger.LP1,
		Character.AnimatorTrigger.RP1,
		Character.AnimatorTrigger.LK1,
		Character.AnimatorTrigger.RK1,
		Character.AnimatorTrigger.LP2
	};

	private const float MELEE_OFFSET = 1.5f;

	private FXDefinition trail;
	private int attackCount;
	private IEnumerator routine;
	private bool hitLanded;

	public CharacterMeleeAttackState(StateMachine machine, Character character, Character target, FXDefinition trail, int attackCount) : base(machine, character, target)
	{
		this.trail = trail;
		this.attackCount = attackCount;
	}

	public override void Constructor()
	{
		base.Constructor();

		routine = Attack();
		Universe.Instance.StartCoroutine(routine);
	}

	public override void Destructor()
	{
		Universe.Instance.StopCoroutine(routine);
		Manager<QuickTimeEventManager>.Instance.StopAttackQTE();
		Manager<QuickTimeEventManager>.Instance.StopDefenseQTE();
		character.Animator.SetBool("DashForward", false);

		base.Destructor();
	}

	protected override void OnHitEvent()
	{
		hitLanded = true;
	}

	private IEnumerator Attack()
	{
		CombatManager combat = Manager<CombatManager>.Instance;
		QuickTimeEventManager qte = Manager<QuickTimeEventManager>.Instance;

		if (character.isPlayer)
		{
			GameAction.DispatchEvent("OnPlayerTurn");
			// One frame lets listeners of the event block the attack sequence before it starts.
			yield return null;
			while (qte.blockPlayerAttackSequence)
			{
				yield return null;
			}
			// The guided turn shows the four targets that the tutorial's hints count.
			if (qte.InfiniteTimeForAttackQTE)
			{
				attackCount = 4;
			}
		}

		Manager<CameraManager>.Instance.ChangeContext(character.isPlayer ? combat.playerAttackCam : combat.enemyAttackCam, CharacterMoveState.DASH_TIME);

		Vector3 meleePosition = target.transform.position;
		meleePosition.x += character.isPlayer ? -MELEE_OFFSET : MELEE_OFFSET;
		character.Animator.SetBool("DashForward", true);
		character.SetTrigger(Character.AnimatorTrigger.StartForwardDash);
		IEnumerator dash = Dash(meleePosition);
		while (dash.MoveNext())
		{
			yield return dash.Current;
		}
		character.Animator.SetBool("DashForward", false);

		DefenseQTE defense = character.isPlayer ? null : qte.StartDefenseQTE(attackCount);
		CombatSettings settings = combat.CombatSettings;
		int successCount = 0;

		for (int i = 0; i < attackCount && target.Hp > 0; i++)
		{
			bool success;
			if (character.isPlayer)
			{
				int result = -1;
				qte.StartAttackQTE(target, i, delegate(bool hit) { result = hit ? 1 : 0; });
				while (result < 0)
				{
					yield return null;
				}
				success = result == 1;
			}
			else
			{
				while (defense.Results.Count <= i)
				{
					yield return null;
				}
				success = !defense.Results[i].success;
			}

			HitData hitData = new HitData(character.Damage * (success
				? Random.Range(settings.SuccessfulAttackMinDamageRatio, settings.SuccessfulAttackMaxDamageRatio)
				: Random.Range(settings.BlockedAttackMinDamageRatio, settings.BlockedAttackMaxDamageRatio)));
			hitData.block = !success;
			hitData.isHeavyAttack = i == attackCount - 1;

			hitLanded = false;
			character.SetTrigger(hitData.isHeavyAttack ? Character.AnimatorTrigger.HeavyAttack : STRIKES[i % STRIKES.Length]);
			character.PlayFX(trail);
			while (!hitLanded)
			{
				yield return null;
			}

			target.ReceiveHit(hitData);
			if (success)
			{
				successCount++;
				character.SpecialMoveEnergy += settings.SuccessfulAttackPowerGainRatio * character.Power;
				if (character.isPlayer)
				{
					WinNoAttackAchievement.playerHasAttacked = true;
				}
			}
		}

		qte.StopDefenseQTE();
		if (character.isPlayer)
		{
			RythmAttackQuantityAchievement.AddRythmAttack(successCount);
			GameAction.DispatchEvent("OnAttackQTEDone");
		}

		// A KO'd target leaves the camera on the KO context.
		if (target.Hp > 0)
		{
			combat.ReturnToCombatCam(CharacterMoveState.DASH_TIME);
		}
		character.SetTrigger(Character.AnimatorTrigger.StartBackwardsDash);
		dash = Dash(character.idlePos);
		while (dash.MoveNext())
		{
			yield return dash.Current;
		}

		combat.OnActionDone();
		CombatActionDone();
	}

	private IEnumerator Dash(Vector3 destination)
	{
		Vector3 start = character.transform.position;
		for (float timeDone = 0f; timeDone < CharacterMoveState.DASH_TIME; timeDone += Time.deltaTime)
		{
			character.transform.position = Vector3.Lerp(start, destination, timeDone / CharacterMoveState.DASH_TIME);
			yield return null;
		}
		character.transform.position = destination;
	}
}
