using States;

/// <summary>
/// One heavy strike that lands at full successful damage on the attacker's hit animation event.
/// </summary>
public class CharacterPrecisionHeavyAttackState : CharacterAttackState
{
	public CharacterPrecisionHeavyAttackState(StateMachine machine, Character character, Character target) : base(machine, character, target)
	{
	}

	public override void Constructor()
	{
		base.Constructor();

		character.SetTrigger(Character.AnimatorTrigger.HeavyAttack);
	}

	protected override void OnHitEvent()
	{
		HitData hitData = new HitData(character.Damage * Manager<CombatManager>.Instance.CombatSettings.SuccessfulAttackMaxDamageRatio);
		hitData.isHeavyAttack = true;
		target.ReceiveHit(hitData);

		Manager<CombatManager>.Instance.OnActionDone();
		CombatActionDone();
	}
}
