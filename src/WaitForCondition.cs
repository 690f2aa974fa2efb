using System.Collections;
using UnityEngine;

/// <summary>
/// Done once IsMet returns true, checked when the action starts and then once a frame.
/// </summary>
public abstract class WaitForCondition : GameAction
{
	private Coroutine routine;

	protected abstract bool IsMet();

	public override void DoAction()
	{
		if(IsMet())
			ActionDone();
		else
			routine = Universe.Instance.StartCoroutine(WaitUntilMet());
	}

	private IEnumerator WaitUntilMet()
	{
		yield return new WaitUntil(IsMet);
		routine = null;
		ActionDone();
	}

	public override void Dispose()
	{
		if(routine != null)
			Universe.Instance.StopCoroutine(routine);
		routine = null;
	}
}
