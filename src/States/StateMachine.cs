namespace States
{
	/// <summary>
	/// The state machine of one character. A switch leaves the current state (Destructor) and enters
	/// the new one (Constructor); nothing switches while the machine is Locked.
	/// </summary>
	public class StateMachine
	{
		private CharacterState currentState;

		public bool Locked;

		public CharacterState CurrentState
		{
			get { return currentState; }
		}

		public StateMachine(Character character)
		{
		}

		/// <summary>
		/// Does nothing when the character is already in a state of that type.
		/// </summary>
		public void SwitchState(CharacterState state)
		{
			if (currentState != null && currentState.GetType() == state.GetType())
			{
				return;
			}
			ForceSwitchState(state);
		}

		public void ForceSwitchState(CharacterState state)
		{
			if (Locked)
			{
				return;
			}
			CharacterState previous = currentState;
			currentState = state;
			if (previous != null)
			{
				previous.Destructor();
			}
			// A previous state's Destructor may already have switched again.
			if (currentState == state)
			{
				state.Constructor();
			}
		}

		public void Update()
		{
			if (currentState != null)
			{
				currentState.Update();
			}
		}
	}
}
