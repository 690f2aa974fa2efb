/// <summary>
/// Fires the character's ForceIdle animator trigger as soon as the state object is built.
/// </summary>
public class CharacterForceIdleState: CharacterState
{
	public CharacterForceIdleState(States.StateMachine machine, Character character) : base(machine, character)
	{
		this.character.SetTrigger(Character.AnimatorTrigger.ForceIdle);
	}
}
