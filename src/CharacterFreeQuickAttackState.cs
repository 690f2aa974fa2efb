/*
 * Runs a timed quick-attack combo. A player gets a five-second window in which each left click
 * lands a hit. An AI makes 5 to 14 attempts 0.15 s apart, each hitting 75% of the time. Both paths
 * then fire HeavyAttack; its hit event gives the stunned target a final hit scaled by the hit
 * count, and the action ends 3.5 s later.
 */
using System;
using System.Collections;
using UnityEngine;

public class CharacterFreeQuickAttackState : CharacterAttackState
{
	/// <summary>
	/// Starts at 0 for each state object and drives both the combo HUD and the final hit.
	/// </summary>
	private int hitCount;

	public CharacterFreeQuickAttackState(States.StateMachine machine, Character character, Character target) : base(machine, character, target)
	{
		this.character.SetTrigger(Character.AnimatorTrigger.ForceIdle);
	}
	
	public override void Constructor()
	{
		base.Constructor();
		
		if (character.isPlayer)
		{
			Universe.Instance.StartCoroutine(HandleQuickAttackInput());
		}
		else
		{
			Universe.Instance.StartCoroutine(AIQuickAttack());
		}
	}
	
	private IEnumerator HandleQuickAttackInput()
	{
		bool triggerSet = false;
		float attackID = 0;
		
		// Counted down with unscaled time, so Time.timeScale does not stretch the window.
		float duration = 5f;
		
		Manager<CombatManager>.Instance.CombatHud.ShowCombo(this.hitCount);
		
		while (duration > 0)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// StartQuickAttack fires once; later hits only change QuickAttackID, which the
				// modulo cycles 0, 1, 2, 0.
				if (!triggerSet)
				{
					this.character.Animator.SetTrigger("StartQuickAttack");
					triggerSet = true;
				}
				
				this.character.Animator.SetFloat("QuickAttackID", attackID);
				
				this.target.ReceiveHit(new HitData(0f));
				
				attackID = (attackID + 1) % 3;
				this.hitCount++;
				
				Manager<CombatManager>.Instance.CombatHud.ShowCombo(this.hitCount);
				
				Manager<CameraManager>.Instance.DoCamShake(0.1f);
			}
			
			duration -= Time.unscaledDeltaTime;
			
			yield return null;
		}
		
		this.character.SetTrigger(Character.AnimatorTrigger.HeavyAttack);
	}
	
	private IEnumerator AIQuickAttack()
	{
		Manager<CameraManager>.Instance.ChangeContext(Manager<CombatManager>.Instance.enemyAttackCam, 0.3f);
		
		bool triggerSet = false;
		float attackID = 0;
		
		// The integer Range excludes its maximum, giving 5 to 14 attempts.
		int attemptCount = UnityEngine.Random.Range(5, 15);
		
		while (attemptCount > 0)
		{
			attemptCount--;
			
			if (UnityEngine.Random.value < 0.75f)
			{
				if (!triggerSet)
				{
					this.character.Animator.SetTrigger("StartQuickAttack");
					triggerSet = true;
				}
				
				this.character.Animator.SetFloat("QuickAttackID", attackID);
				
				this.target.ReceiveHit(new HitData(0f));
				
				attackID = (attackID + 1) % 3;
				this.hitCount++;
			}
			
			yield return new WaitForSeconds(0.15f);
		}
		
		this.character.SetTrigger(Character.AnimatorTrigger.HeavyAttack);
		
		Manager<CombatManager>.Instance.ReturnToCombatCam(0.5f);
	}
	
	protected override void OnHitEvent()
	{
		// Expects the target to be in CharacterStunnedState, since the as cast gives null for any
		// other state. The final value is hitCount × Damage × 0.1, so 12 hits at Damage 50 give
		// 60.
		CharacterStunnedState state = this.target.Machine.CurrentState as CharacterStunnedState;
		state.ReceiveFinalHit(this.hitCount * (this.character.Damage * 0.1f));

		Manager<CombatManager>.Instance.CombatHud.HideCombo();
		
		Universe.Instance.StartCoroutine(WaitAndEnd());
	}
	
	private IEnumerator WaitAndEnd()
	{
		yield return new WaitForSeconds(3.5f);
		
		CombatActionDone();
	}
	
	public override void Destructor()
	{
		// The base call unhooks OnHitEvent before idle is forced.
		base.Destructor();
		
		this.character.SetTrigger(Character.AnimatorTrigger.ForceIdle);
		Manager<CombatManager>.Instance.OnActionDone();
	}
}
