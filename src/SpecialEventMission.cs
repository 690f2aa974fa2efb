using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mission of a special event: once the missions it requires are completed, its steps run one
/// after another. The number of finished steps is saved under the key the event gives it.
/// </summary>
public class SpecialEventMission : ScriptableObject
{
	public int id;
	/// <summary>
	/// Ids of the missions that must be completed before this one can start.
	/// </summary>
	public List<int> requiredMissions;
	public List<SpecialEventStep> steps;

	private SpecialEvent specialEvent;
	private string saveKey;
	private int currentStepIndex;
	private bool running;

	public event Action<SpecialEventMission> OnMissionDone;

	/// <summary>
	/// Copies the steps and restores the saved progress: the steps already finished are marked
	/// done, which also grants again what they grant when skipped.
	/// </summary>
	public void SetData(SpecialEvent specialEvent, string saveKey)
	{
		this.specialEvent = specialEvent;
		this.saveKey = saveKey;

		if(Preference.ActiveProfile.HasKey(ProgressKey))
		{
			currentStepIndex = Preference.ActiveProfile.GetValue<int>(ProgressKey);
		}

		for(int i = 0; i < steps.Count; i++)
		{
			steps[i] = Instantiate(steps[i]);
			if(i < currentStepIndex)
			{
				steps[i].SetAsDone();
			}
		}
	}

	private string ProgressKey
	{
		get { return saveKey + "_progress"; }
	}

	public int GetId()
	{
		return id;
	}

	public SpecialEventStep GetStep(int index)
	{
		return steps[index];
	}

	public bool Available()
	{
		for(int i = 0; i < requiredMissions.Count; i++)
		{
			if(!specialEvent.GetMissionById(requiredMissions[i]).Completed())
			{
				return false;
			}
		}
		return true;
	}

	public bool Completed()
	{
		return currentStepIndex >= steps.Count;
	}

	public bool Running()
	{
		return running;
	}

	public void LaunchMission()
	{
		running = true;
		LaunchCurrentStep();
	}

	private void LaunchCurrentStep()
	{
		SpecialEventStep step = steps[currentStepIndex];
		step.OnStepDone += OnStepDone;
		step.BeginStep(specialEvent, saveKey + "_step_" + currentStepIndex);
	}

	private void OnStepDone()
	{
		steps[currentStepIndex].OnStepDone -= OnStepDone;
		currentStepIndex++;
		Preference.ActiveProfile.SetValue(ProgressKey, currentStepIndex);

		if(currentStepIndex < steps.Count)
		{
			LaunchCurrentStep();
		}
		else
		{
			running = false;
			if(OnMissionDone != null)
			{
				OnMissionDone(this);
			}
		}
	}
}
