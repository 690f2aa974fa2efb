/*
 * Asset for a timed special event: setup steps, post-event steps and missions, with a status of
 * off, on or done. LaunchEvent stores the save key, then on status on runs each setup step in
 * order before launching missions, and on status done runs the post-event steps in order; any
 * other status does nothing. Steps and missions are cloned before use, and each finished mission
 * triggers a rescan so newly available missions start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialEvent : ScriptableObject
{
	public const string EVENT_STATUS_OFF = "off";
	public const string EVENT_STATUS_ON = "on";
	public const string EVENT_STATUS_DONE = "done";
	public string eventName;
	public int specialEventIconFrame;
	public List<SpecialEventStep> eventSetup;
	public List<SpecialEventStep> postEventSetup;
	public List<SpecialEventMission> missions;
	public DateTime startTime;
	public DateTime endTime;
	public string eventImagePath;
	public string fuseKey;

	[HideInInspector]
	public string eventStatus;
	/// <summary>
	/// Shared by the setup and post-event sequences; LaunchEvent starts only one of them, counting
	/// from 0.
	/// </summary>
	private int setupStepIndex;
	protected string saveKey = string.Empty;


	public virtual void InitEvent()
	{
	}

	public virtual void LaunchEvent(string SaveKey)
	{
		this.saveKey = SaveKey;

		if(eventStatus == EVENT_STATUS_ON)
		{
			SetupEvent();
		}
		else if(eventStatus == EVENT_STATUS_DONE)
		{
			PostEventSetup();
		}
	}

	protected virtual void PostEventSetup()
	{
		for(int index = 0; index < postEventSetup.Count; index ++)
		{
			// The clone replaces the list entry, so later callbacks and lookups use the runtime
			// copy.
			SpecialEventStep step = Instantiate(postEventSetup[index]);
			this.postEventSetup[index] = step;
		}

		if(postEventSetup.Count >= 1)
		{
			this.LaunchNextPostEventSetupStep();
		}
	}

	private void LaunchNextPostEventSetupStep()
	{
		SpecialEventStep step = this.postEventSetup[this.setupStepIndex];
		// Subscribed before BeginStep so a step that finishes at once still advances the sequence.
		step.OnStepDone += OnPostSetupEventDone;
		step.BeginStep(this,"setupStep_"+this.setupStepIndex.ToString());
	}

	private void OnPostSetupEventDone()
	{
		this.postEventSetup[this.setupStepIndex].OnStepDone -= OnPostSetupEventDone;
		this.setupStepIndex++;
		if(this.setupStepIndex < this.postEventSetup.Count)
		{
			this.LaunchNextPostEventSetupStep();
		}
	}

	protected virtual void SetupEvent()
	{
		Manager<SpecialEventManager>.Instance.ActiveEvent = this;

		if(this.eventSetup.Count == 0)
		{
			this.LaunchMissions();
		}
		else
		{
			for(int index = 0; index < eventSetup.Count; index ++)
			{
				SpecialEventStep step = Instantiate(eventSetup[index]);
				this.eventSetup[index] = step;
			}
			this.LaunchNextSetupStep();
		}
	}

	private void LaunchNextSetupStep()
	{
		SpecialEventStep step = this.eventSetup[this.setupStepIndex];
		step.OnStepDone += OnSetupStepDone;
		step.BeginStep(this,"setupStep_"+this.setupStepIndex.ToString());
	}

	private void OnSetupStepDone()
	{
		this.eventSetup[this.setupStepIndex].OnStepDone -= OnSetupStepDone;
		this.setupStepIndex++;
		if(this.setupStepIndex < this.eventSetup.Count)
		{
			this.LaunchNextSetupStep();
		}
		else
		{
			this.LaunchMissions();
		}
	}

	protected void LaunchMissions()
	{
		for(int missionIndex = 0; missionIndex < missions.Count; missionIndex++)
		{
			SpecialEventMission mission = Instantiate(missions[missionIndex]);
			this.missions[missionIndex] = mission;
		}
		
		for(int missionIndex = 0; missionIndex < missions.Count; missionIndex++)
		{
			// All missions are cloned before any gets its data; each key is the event key, a space
			// and the index, so three missions get keys ending in 0, 1 and 2.
			missions[missionIndex].SetData(this, saveKey+" "+missionIndex);
		}

		this.LaunchAvailableMissions();
	}

	public SpecialEventMission GetMissionById(int missionId)
	{
		// Scans from the end, so with duplicate ids the highest index wins; null when none match.
		for(int i = missions.Count - 1; i >= 0; --i)
		{
			if(missions[i].GetId() == missionId)
			{
				return missions[i];
			}
		}

		return null;
	}

	public void LaunchAvailableMissions()
	{
		for(int missionIndex = 0; missionIndex < missions.Count; missionIndex++)
		{
			SpecialEventMission mission = missions[missionIndex];
			// once a mission is complete, we don't allow it to be started again
			if(!mission.Completed() && mission.Available() && !mission.Running())
			{
				mission.OnMissionDone += OnMissionDone;
				mission.LaunchMission();
			}
		}
	}

	public bool IsMissionCompleted(int missionIndex)
	{
		// Takes a list position, not a mission id.
		return missions[missionIndex].Completed();
	}

	public SpecialEventMission GetMission(int missionIndex)
	{
		return missions[missionIndex];
	}

	protected void OnMissionDone(SpecialEventMission mission)
	{
		mission.OnMissionDone -= OnMissionDone;

		// Rescanning after each completion starts missions that have since become available.
		this.LaunchAvailableMissions();
	}

	public string GetSaveKey()
	{
		return this.saveKey;
	}
}
