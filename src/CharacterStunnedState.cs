using States;

/// <summary>
/// Dazed after losing a mash brawl, waiting for the winner's final hit.
/// </summary>
public class CharacterStunnedState : CharacterState
{
	public CharacterStunnedState(StateMachine machine, Character character) : base(machine, character)
	{
	}

	public override void Constructor()
	{
		character.SetTrigger(Character.AnimatorTrigger.StartStun);
	}

	public void ReceiveFinalHit(float damage)
	{
		HitData hitData = new HitData(damage);
		hitData.isHeavyAttack = true;
		character.ReceiveHit(hitData);
		character.SetIdle();
	}
}
