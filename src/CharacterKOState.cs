using States;

/// <summary>
/// Knocked out: the machine stays locked until a revive unlocks it. The KO is reported from Update,
/// after the Hp setter that entered this state has told its listeners of the hit.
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
	}

	public override void Update()
	{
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
