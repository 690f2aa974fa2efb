/*
 * Event step that passes eventAchievements to a DisableUnachievedAchievements action as its one
 * action; progress and total are both 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Social;

public class DisableUnachievedAchievementsStep : SpecialEventStep
{
	public List<AchievementBase> eventAchievements;

	protected override void InitStep()
	{
		actionList.Add(new DisableUnachievedAchievements(eventAchievements));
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
