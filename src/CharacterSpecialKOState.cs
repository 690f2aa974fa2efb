using States;

/// <summary>
/// Knocked out by a special move: the reaction animation goes on, and the KO is reported once the
/// attacker has finished the special move.
/// </summary>
public class CharacterSpecialKOState : CharacterKOState
{
	public CharacterSpecialKOState(StateMachine machine, Character character) : base(machine, character)
	{
	}

	public override void Constructor()
	{
		machine.Locked = true;
	}

	public override void Update()
	{
		Character attacker = Manager<CombatManager>.Instance.specialMoveActor;
		if (attacker == null || !(attacker.Machine.CurrentState is CharacterSpecialAttackState))
		{
			ReportKO();
		}
	}
}
