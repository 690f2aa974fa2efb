/*
 * Event step whose one action is a ReleaseCharacter built from characterToRelease's id, so that
 * field must be set before the step begins; progress is 0 of 0.
 */
using UnityEngine;

public class ReleaseCharacterStep : SpecialEventStep
{
	public CharacterDefinition characterToRelease;

	protected override void InitStep()
	{
		actionList.Add(new ReleaseCharacter(characterToRelease.Id));
	}

	protected override void StepDone()
	{
		base.StepDone();
	}

	public override void SetAsDone()
	{
		base.SetAsDone();
	}

	public override int GetProgress()
	{
		return 0;
	}
	
	public override int GetTotalProgress()
	{
		return 0;
	}
}
