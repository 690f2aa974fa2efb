/*
 * Base for event steps: a step runs a list of game actions one after another and, after the last,
 * queues its rewards and raises OnStepDone. Subclasses fill actionList in InitStep, which must add
 * at least one action because DoNextAction reads the current index without a check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SpecialEventStep : ScriptableObject
{
	public List<SpecialEventStepReward> rewards;
	protected string stepID;
	protected GameAction currentAction;
	protected int currentActionIndex;
	protected List<GameAction> actionList = new List<GameAction>();
	protected SpecialEvent specialEvent;
	private bool isCompleted;

	protected abstract void InitStep();
	public abstract int GetProgress();
	public abstract int GetTotalProgress();

	public event Action OnStepDone;

	#region Actions Flow
	public virtual void BeginStep(SpecialEvent specialEvent,string stepID)
	{
		// Set before InitStep because subclasses build save keys from the event and step id there.
		this.stepID = stepID;
		this.specialEvent = specialEvent;
		this.InitStep();
		this.DoNextAction();
	}

	public void DoNextAction()
	{
		this.currentAction = this.actionList[this.currentActionIndex];
		this.currentAction.OnActionDone += OnCurrentActionDone;
		this.currentAction.DoAction();
	}

	public void OnCurrentActionDone()
	{
		// currentAction still holds the finished action here, so the unsubscribe below removes the
		// right handler.
		this.currentActionIndex++;
		this.currentAction.OnActionDone -= OnCurrentActionDone;

		if(currentActionIndex < this.actionList.Count)
		{
			this.DoNextAction();
		}
		else
		{
			GiveRewards();			
			StepDone();
		}
	}

	private void GiveRewards()
	{
		for(int i = 0; i < rewards.Count; i ++)
		{
			Manager<SpecialEventManager>.Instance.AddRewardToAward(rewards[i]);
		}
	}
	#endregion

	public virtual void SetAsDone()
	{
		// Marks completion only: no rewards are queued and OnStepDone is not raised.
		isCompleted = true;
	}

	protected virtual void StepDone()
	{
		isCompleted = true;
		if(OnStepDone != null)
		{
			OnStepDone();
		}
	}

	public bool IsCompleted()
	{
		return isCompleted;
	}

	public SpecialEventStep GetStep()
	{
		return this;
	}

	public virtual void Dispose()
	{
		for(int i = 0; i < actionList.Count; i ++)
		{
			actionList[i].Dispose();
		}

		actionList = null;	
		currentAction = null;
	}
}
