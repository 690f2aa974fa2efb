/*
 * Event step that waits for a screen of the type named by screenName; Type.GetType resolves the
 * name and returns null when it cannot find the type. Progress is 0 of 0.
 */
using System;
using UnityEngine;

public class WaitForScreenToOpenEventStep : SpecialEventStep
{
	public string screenName;

	protected override void InitStep()
	{
		Type screenType = Type.GetType(screenName);
		actionList.Add(new WaitForScreenToOpen(screenType) );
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
