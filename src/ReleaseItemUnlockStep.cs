/*
 * Event step whose one action is a ReleaseItemUnlock built from itemUnlockToRelease's product id,
 * so that field must be set before the step begins; progress is 0 of 0.
 */
using UnityEngine;

public class ReleaseItemUnlockStep : SpecialEventStep
{
	public StoreProduct itemUnlockToRelease;

	protected override void InitStep()
	{
		actionList.Add(new ReleaseItemUnlock(itemUnlockToRelease.productID));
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
