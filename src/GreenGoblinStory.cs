/*
 * Hero story gated on the Halloween event: it unlocks once the event's mission at list index 1 is
 * completed, and its medal count is the villain tally of that mission's first step.
 */
using UnityEngine;

public class GreenGoblinStory : HeroStory
{
	public override bool IsUnlocked()
	{
		Halloween halloweenEvent = Manager<SpecialEventManager>.Instance.GetSpecialEvent<Halloween>() as Halloween;
		return halloweenEvent != null ? halloweenEvent.IsMissionCompleted(1) : false;
	}

	public override int GetTotalMedalCount()
	{
		Halloween halloweenEvent = Manager<SpecialEventManager>.Instance.GetSpecialEvent<Halloween>() as Halloween;
		SpecialEventMission mission = halloweenEvent.GetMission(1);
		DefeatVilainsInOldLevels defeateVilains = mission.GetStep(0) as DefeatVilainsInOldLevels;

		return defeateVilains.GetVilainDefeated();
	}
}
