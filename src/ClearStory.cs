/*
 * Event step with one action that waits for story storyId to be cleared at the given medal
 * difficulty; once the step is completed its progress reads 1 of 1.
 */
using UnityEngine;

public class ClearStory : SpecialEventStep
{
	public int storyId;
	public LevelManager.Medal difficulty;

	protected override void InitStep()
	{
		actionList.Add(new WaitForStoryToBeCleared(storyId, difficulty));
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
		return IsCompleted() ? 1 : 0;
	}

	public override int GetTotalProgress()
	{
		return 1;
	}
}
