/*
 * Event step whose one action opens the screen named by screenName; it reports 0 of 0 progress.
 */
using UnityEngine;

public class OpenScreenEventStep : SpecialEventStep
{
	public string screenName;

	protected override void InitStep()
	{
		actionList.Add(new OpenScreen(screenName) );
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
