/*
 * Event step whose one action is an UnlockStory built from storyToUnlock's id, so that story must
 * be set before the step begins; progress is 0 of 0.
 */
using UnityEngine;

public class UnlockStoryStep : SpecialEventStep
{
	public HeroStory storyToUnlock;

	protected override void InitStep()
	{
		actionList.Add(new UnlockStory(storyToUnlock.id));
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
