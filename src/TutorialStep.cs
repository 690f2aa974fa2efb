/*
 * Runs a list of GameActions one after another. Each action's OnActionDone starts the next, and
 * finishing the last raises OnStepDone.
 */
using System;
using System.Collections.Generic;

public class TutorialStep
{
	public event Action OnStepDone;

	protected int stepID;

	protected GameAction currentAction;
	protected List<GameAction> actionList = new List<GameAction>();
	protected int currentActionIndex = -1;

	public TutorialStep(int stepID)
	{
		this.stepID = stepID;
	}


	public virtual void Init()
	{
	}

	public virtual void BeginStep()
	{
		DoNextAction();
	}

	public void DoNextAction()
	{
		currentActionIndex++;
		currentAction = actionList[currentActionIndex];
		currentAction.OnActionDone += OnCurrentActionDone;
		currentAction.DoAction();
	}

	public void OnCurrentActionDone()
	{
		// Unsubscribing first keeps a finished action from advancing the step twice if it fires
		// OnActionDone again.
		currentAction.OnActionDone -= OnCurrentActionDone;
		if(currentActionIndex == actionList.Count - 1)
		{
			StepDone();
		}
		else
		{
			DoNextAction();
		}
	}

	private void StepDone()
	{
		if(OnStepDone != null)
			OnStepDone();
	}

	public virtual void Dispose()
	{
		for(int i = 0; i < actionList.Count; i++)
		{
			actionList[i].Dispose();
		}
		// After Dispose, the list is null, so the step cannot be run again.
		actionList = null;
		currentAction = null;
	}
}
