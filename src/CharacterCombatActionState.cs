using States;

/// <summary>
/// A state that plays one combat action of the character's turn.
/// </summary>
public class CharacterCombatActionState : CharacterState
{
	public CharacterCombatActionState(StateMachine machine, Character character) : base(machine, character)
	{
	}

	/// <summary>
	/// Ends the action: the character goes back to idle.
	/// </summary>
	public void CombatActionDone()
	{
		if (IsCurrent)
		{
			character.SetIdle();
		}
	}
}
