using States;
using UnityEngine;

/// <summary>
/// Dashes to a destination in a straight line, then goes back to idle.
/// </summary>
public class CharacterMoveState : CharacterState
{
	public const float DASH_TIME = 0.3f;

	private Vector3 startPosition;
	private Vector3 destination;
	private float timeDone;

	public CharacterMoveState(StateMachine machine, Character character, Vector3 destination) : base(machine, character)
	{
		this.destination = destination;
	}

	/// <summary>
	/// The player faces +x and the opponent -x, so moving that way is a forward dash.
	/// </summary>
	public override void Constructor()
	{
		startPosition = character.transform.position;
		float direction = destination.x - startPosition.x;
		bool forward = character.isPlayer ? direction > 0 : direction < 0;
		character.Animator.SetBool("DashForward", forward);
		character.SetTrigger(forward ? Character.AnimatorTrigger.StartForwardDash : Character.AnimatorTrigger.StartBackwardsDash);
	}

	public override void Update()
	{
		timeDone += Time.deltaTime;
		if (timeDone < DASH_TIME)
		{
			character.transform.position = Vector3.Lerp(startPosition, destination, timeDone / DASH_TIME);
			return;
		}
		character.transform.position = destination;
		character.SetIdle();
	}

	public override void Destructor()
	{
		character.Animator.SetBool("DashForward", false);
	}
}
