using States;

/// <summary>
/// Takes a special move: the attacker starts the reaction animation, whose event deals the damage.
/// </summary>
public class CharacterReceiveSpecialAttackState : CharacterState
{
	private float damage;
	private bool damageDone;

	public CharacterReceiveSpecialAttackState(StateMachine machine, Character character) : base(machine, character)
	{
	}

	public void Play(string attackAppend, float damage)
	{
		this.damage = damage;
		character.Animator.SetTrigger("ReactionSpecial" + attackAppend);
	}

	/// <summary>
	/// Deals the move's damage once; a KO here becomes a special KO.
	/// </summary>
	public void ReceiveDamage()
	{
		if (damageDone || !IsCurrent)
		{
			return;
		}
		damageDone = true;
		if (!character.isPlayer)
		{
			SpecialMoveDamageAchievement.isSpecialDamage = true;
		}
		character.Hp -= damage;
	}

	/// <summary>
	/// The reaction is over: damage not dealt yet by the animation is dealt now.
	/// </summary>
	public void OnAnimDone()
	{
		ReceiveDamage();
		if (IsCurrent)
		{
			character.SetIdle();
		}
	}
}
