/*
 * Event step that adds storyToAdd to the special event manager's event stories when its one
 * CallFunction action names UnlockStory; SetAsDone adds the story as well, and progress stays 0 of
 * 0.
 */
using UnityEngine;

public class AddEventStory : SpecialEventStep
{
	public HeroStory storyToAdd;

	protected override void InitStep()
	{
		actionList.Add(new CallFunction(GetStep, "UnlockStory", null));
	}

	public void UnlockStory()
	{
		Manager<SpecialEventManager>.Instance.AddSpecialEventStory(storyToAdd);
	}

	public override void SetAsDone()
	{
		UnlockStory();
		base.SetAsDone();
	}

	//ignored for this step
	public override int GetProgress()
	{
		return 0;
	}
	
	//ignored for this step
	public override int GetTotalProgress()
	{
		return 0;
	}
}
