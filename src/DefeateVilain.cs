/*
 * Event step that completes after a set number of wins against one villain, found by head id, in
 * any fight. The tally is restored from the active profile at start, raised by OnCombatWon, and
 * checked by a wait action that rereads quantityDefeated on each UpdateQuantityDefeated event; the
 * combat hook is removed when the step finishes.
 */
using UnityEngine;

public class DefeateVilain : SpecialEventStep
{
	public int quantityToDefeat = 18;
	public int quantityDefeated;
	public int vilainIdToDefeat;

	private string vilainDefeatedSaveKey;

	protected override void InitStep()
	{
		vilainDefeatedSaveKey = specialEvent.GetSaveKey() + "_vilainDefeated_"+stepID;
		if(Preference.ActiveProfile.HasKey(vilainDefeatedSaveKey))
		{
			quantityDefeated = Preference.ActiveProfile.GetValue<int>(vilainDefeatedSaveKey);
		}

		CombatManager.OnCombatWon += OnCombatWon;

		actionList.Add(new WaitForValueToEqual(GetStep, "quantityDefeated", quantityToDefeat, "UpdateQuantityDefeated") );
	}


	private void OnCombatWon()
	{
		CombatSettings settings = Manager<CombatManager>.Instance.CombatSettings;
		// Every matching enemy adds one, up to the goal, and the tally is saved on each increment.
		for(int i = 0; i < settings.EnemySettings.Count; i++)
		{
			if(settings.EnemySettings[i].EnemyMash.headId == vilainIdToDefeat && quantityDefeated < quantityToDefeat)
			{
				quantityDefeated ++;
				Preference.ActiveProfile.SetValue(vilainDefeatedSaveKey,quantityDefeated);
			}
		}

		// Dispatched after every win, even one with no matching enemy, so the wait action rechecks
		// the tally each time.
		GameAction.DispatchEvent("UpdateQuantityDefeated");
	}

	protected override void StepDone()
	{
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
