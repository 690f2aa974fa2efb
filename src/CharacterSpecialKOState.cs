using States;

/// <summary>
/// Knocked out by a special move: the reaction animation goes on, and the KO is reported once the
/// attacker has finished the special move and a hero swapped in for it has been swapped back.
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
		CombatManager combat = Manager<CombatManager>.Instance;
		Character attacker = combat.specialMoveActor;
		if ((attacker == null || !(attacker.Machine.CurrentState is CharacterSpecialAttackState)) && !combat.CharacterSwitched)
		{
			ReportKO();
		}
	}
}
