using States;

/// <summary>
/// Knocked out: the machine stays locked until a revive unlocks it.
/// </summary>
public class CharacterKOState : CharacterState
{
	private bool reported;

	public CharacterKOState(StateMachine machine, Character character) : base(machine, character)
	{
	}

	public override void Constructor()
	{
		machine.Locked = true;
		character.SetTrigger(Character.AnimatorTrigger.KO);
		ReportKO();
	}

	/// <summary>
	/// Tells the combat manager once.
	/// </summary>
	protected void ReportKO()
	{
		if (reported)
		{
			return;
		}
		reported = true;
		Manager<CombatManager>.Instance.OnCharacterKO(character);
	}
}
