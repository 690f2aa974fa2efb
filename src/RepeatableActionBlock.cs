/*
 * Chains its actions through their OnActionDone events: each finished action unsubscribes and
 * DoNextAction starts the next, wrapping to the first and counting down repeatLeft at the end of
 * each pass.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Runs its actions one after another, the whole block as many times as the count read when it
/// starts, then is done.
/// </summary>
public class RepeatableActionBlock : GameAction
{
	private Func<int> getRepeatCount;
	private List<GameAction> actionList = new List<GameAction>();
	private GameAction currentAction;
	private int currentActionIndex;
	private int repeatLeft;

	public RepeatableActionBlock(Func<int> getRepeatCount)
	{
		this.getRepeatCount = getRepeatCount;
	}

	public void AddAction(GameAction action)
	{
		actionList.Add(action);
	}

	public override void DoAction()
	{
		repeatLeft = getRepeatCount();
		currentActionIndex = -1;
		DoNextAction();
	}

	private void DoNextAction()
	{
		currentActionIndex++;
		// With 3 actions and a count of 2, indices run 0,1,2, wrap with repeatLeft 1, run 0,1,2
		// again, then wrap to 0 and finish; a count of 0 or less, or an empty list, finishes at
		// once.
		if(currentActionIndex == actionList.Count)
		{
			currentActionIndex = 0;
			repeatLeft--;
		}
		if(repeatLeft <= 0 || actionList.Count == 0)
		{
			ActionDone();
			return;
		}
		currentAction = actionList[currentActionIndex];
		currentAction.OnActionDone += OnCurrentActionDone;
		currentAction.DoAction();
	}

	private void OnCurrentActionDone()
	{
		// Without this, the next pass would add a second handler to the same action.
		currentAction.OnActionDone -= OnCurrentActionDone;
		DoNextAction();
	}

	public override void Dispose()
	{
		for(int i = 0; i < actionList.Count; i++)
		{
			actionList[i].Dispose();
		}
	}
}
