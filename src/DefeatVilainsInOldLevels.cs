/*
 * Event step that counts wins against one villain, found by head id, across event fights placed in
 * already-cleared levels. InitStep restores the saved tally, hooks combat wins, then queues two
 * actions: one that places up to maxOnMap event fights, and one that waits until quantityDefeated
 * equals quantityToDefeat, rechecked on each UpdateQuantityDefeated event. Each win updates and
 * saves the tally, re-places the event fights while the goal is unmet, and clears them once it is
 * met.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefeatVilainsInOldLevels : SpecialEventStep
{
	public int maxOnMap = 3;
	public int quantityToDefeat = 18;
	public int quantityDefeated;
	public int vilainIdToDefeat;

	public List<CombatSettingsOverride> easyCombatSettings;
	public List<CombatSettingsOverride> normalCombatSettings;
	public List<CombatSettingsOverride> hardCombatSettings;

	private string vilainDefeatedSaveKey;

	protected override void InitStep()
	{		
		// The key joins the event's save key and the step id, so two steps of this type keep
		// separate tallies.
		vilainDefeatedSaveKey = specialEvent.GetSaveKey() + "_vilainDefeated_" + stepID;
		if(	Preference.ActiveProfile.HasKey(vilainDefeatedSaveKey))
		{
			quantityDefeated = Preference.ActiveProfile.GetValue<int>(vilainDefeatedSaveKey);
		}

		CombatManager.OnCombatWon += OnCombatWon;
		actionList.Add(new AddEventsInClearedLevels(maxOnMap, easyCombatSettings, normalCombatSettings, hardCombatSettings));
		actionList.Add(new WaitForValueToEqual(GetStep, "quantityDefeated", quantityToDefeat, "UpdateQuantityDefeated") );
	}

	private void OnCombatWon()
	{
		CombatSettings settings = Manager<CombatManager>.Instance.CombatSettings;
		// Each matching enemy in the fight counts, up to the goal, so a fight with two of the villain
		// adds 2 when two are still needed.
		for(int i = 0; i < settings.EnemySettings.Count; i++)
		{
			if(settings.EnemySettings[i].EnemyMash.headId == vilainIdToDefeat && quantityDefeated < quantityToDefeat)
			{
				quantityDefeated ++;
				Preference.ActiveProfile.SetValue(vilainDefeatedSaveKey,quantityDefeated);
			}
		}

		// With a goal of 18 and a tally of 17, a win with two of the villain raises the tally to
		// 18 only, so no re-roll happens and the fights are cleared below.
		if(quantityDefeated < quantityToDefeat)
		{
			ReRollLevelEvents();
		}
		GameAction.DispatchEvent("UpdateQuantityDefeated");

		// Event fights are cleared once the count reaches the goal.
		if(quantityDefeated == quantityToDefeat)
		{
			Manager<SpecialEventManager>.Instance.ClearLevelSpecialEvents();
		}
	}

	private void ReRollLevelEvents()
	{
		// Old event fights are removed first so the new set replaces them; the filter gets the
		// current story's id and the selected level's index in that story.
		Manager<SpecialEventManager>.Instance.ClearLevelSpecialEvents();
		AddEventsInClearedLevels action = new AddEventsInClearedLevels(maxOnMap, easyCombatSettings, normalCombatSettings, hardCombatSettings);
		action.SetFilter(Manager<LevelManager>.Instance.story.id, Manager<LevelManager>.Instance.GetSelectedLevel().GetStoryIndex());
		action.DoAction();
		action.Dispose();
		action = null;
	}

	protected override void StepDone()
	{
		// Unhooked here so wins after completion no longer change the tally.
		CombatManager.OnCombatWon -= OnCombatWon;
		base.StepDone();
	}

	public int GetVilainToDefeat()
	{
		return quantityToDefeat;
	}

	public int GetVilainDefeated()
	{
		return quantityDefeated;
	}

	public override void SetAsDone()
	{
		quantityDefeated = quantityToDefeat;
		base.SetAsDone();
	}

	public override int GetProgress()
	{
		return quantityDefeated;
	}
	
	public override int GetTotalProgress()
	{
		return quantityToDefeat;
	}
}
