using States;

/// <summary>
/// Standing at rest, waiting for the next action.
/// </summary>
public class CharacterIdleState : CharacterState
{
	public CharacterIdleState(StateMachine machine, Character character) : base(machine, character)
	{
	}
}
