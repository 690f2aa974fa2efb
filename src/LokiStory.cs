/*
 * Hero story tied to the Holiday event: while that event is not done it unlocks once the mission
 * at index 1 is completed, and once the event is done the normal HeroStory rules apply. Its medal
 * count is that mission's first-step villain tally, or 0 when the event is not loaded.
 */
using UnityEngine;

public class LokiStory : HeroStory
{
	public override bool IsUnlocked()
	{
		bool unlocked = true;

		// Events are not loaded during the main tutorial: a Holiday event that is not loaded leaves
		// the story locked.
		if(Manager<SpecialEventManager>.Instance.GetSpecialEvent<Holiday>() == null)
		{
			return false;
		}
		if(Manager<SpecialEventManager>.Instance.GetSpecialEvent<Holiday>().eventStatus == SpecialEvent.EVENT_STATUS_DONE)
		{
			unlocked =  base.IsUnlocked();
		}
		else
		{
			Holiday holidayEvent = Manager<SpecialEventManager>.Instance.GetSpecialEvent<Holiday>() as Holiday;
			unlocked = holidayEvent.IsMissionCompleted(1);
		}

		return unlocked;
	}

	public override int GetTotalMedalCount()
	{
		Holiday holidayEvent = Manager<SpecialEventManager>.Instance.GetSpecialEvent<Holiday>() as Holiday;
		if(holidayEvent == null)
		{
			return 0;
		}
		SpecialEventMission mission = holidayEvent.GetMission(1);
		DefeatVilainsInOldLevels defeateVilains = mission.GetStep(0) as DefeatVilainsInOldLevels;
		
		return defeateVilains.GetVilainDefeated();
	}
}
