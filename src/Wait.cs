/*
 * A GameAction that finishes after a delay in scaled game time. DoAction starts a coroutine on
 * Universe.Instance that waits and then calls ActionDone. Dispose stops that coroutine, so a wait
 * disposed before its time never reports done.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Done after the given seconds of game time.
/// </summary>
public class Wait : GameAction
{
	private float seconds;
	private Coroutine routine;

	public Wait(float seconds)
	{
		this.seconds = seconds;
	}

	public override void DoAction()
	{
		routine = Universe.Instance.StartCoroutine(WaitAndFinish());
	}

	private IEnumerator WaitAndFinish()
	{
		yield return new WaitForSeconds(seconds);
		// The handle is cleared before ActionDone, so a Dispose reached from ActionDone does not
		// try to stop the routine that has just finished.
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
