using States;

/// <summary>
/// Base of the character states: Constructor runs when the state is entered, Update every frame
/// while it is current, Destructor when it is left.
/// </summary>
public class CharacterState
{
	protected StateMachine machine;
	protected Character character;

	public CharacterState(StateMachine machine, Character character)
	{
		this.machine = machine;
		this.character = character;
	}

	public virtual void Constructor()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Destructor()
	{
	}

	protected bool IsCurrent
	{
		get { return machine.CurrentState == this; }
	}
}
