/*
 * Base for attack states that keep a target and react to the attacker's hit event through an
 * overridable OnHitEvent.
 */
using UnityEngine;

public abstract class CharacterAttackState : CharacterCombatActionState
{
	protected Character target;
	
	public CharacterAttackState(States.StateMachine machine, Character character, Character target) : base(machine, character)
	{
		this.target = target;
	}
	
	public override void Constructor()
	{
		base.Constructor();
		
		// Unhooked in Destructor, so the handler is live only between the two calls.
		this.character.OnHitEvent += OnHitEvent;
	}
	
	public override void Destructor()
	{
		this.character.OnHitEvent -= OnHitEvent;
		
		base.Destructor();
	}
	
	protected virtual void OnHitEvent()
	{
	}
}
