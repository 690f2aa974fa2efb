using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The defense QTE: a clock runs at the combat's defense speed, and each input position of the
/// DefenseQTEData is the moment of one of the opponent's strikes. A tap within the tolerance of
/// the next position blocks that strike; a tap outside it, or no tap until the window has passed,
/// lets it through. Results holds one entry per resolved strike, in order.
/// </summary>
public class DefenseQTE : MonoBehaviour
{
	public float tolerance = 0.25f;

	public List<AttackQteFXResult> Results = new List<AttackQteFXResult>();

	private List<float> inputPositions;
	private float speed;
	private float clock;
	private int reachedCount;
	private bool paused;
	private bool inputBlocked;

	public int InputCount
	{
		get { return inputPositions.Count; }
	}

	public void Begin(DefenseQTEData data, float speed)
	{
		inputPositions = data.InputPositions;
		this.speed = speed;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	public void BlockInput()
	{
		inputBlocked = true;
	}

	public void AllowInput()
	{
		inputBlocked = false;
	}

	private void Update()
	{
		if (inputPositions == null || Results.Count >= inputPositions.Count)
		{
			return;
		}
		if (!paused)
		{
			clock += Time.deltaTime * speed;
		}
		if (reachedCount < inputPositions.Count && clock >= inputPositions[reachedCount])
		{
			reachedCount++;
			GameAction.DispatchEvent("OnInputReached");
		}

		float nextPosition = inputPositions[Results.Count];
		if (!inputBlocked && Input.GetMouseButtonDown(0))
		{
			Resolve(Mathf.Abs(clock - nextPosition) <= tolerance, false);
		}
		else if (clock > nextPosition + tolerance)
		{
			Resolve(false, true);
		}
	}

	private void Resolve(bool success, bool late)
	{
		CombatManager combat = Manager<CombatManager>.Instance;
		Results.Add(new AttackQteFXResult { success = success });
		if (success)
		{
			combat.CombatHud.PlayFeedback(2, combat.perfect);
			GameAction.DispatchEvent("OnInputSuccess");
		}
		else
		{
			combat.CombatHud.PlayFeedback(late ? 1 : 0, late ? combat.tooLate : combat.tooSoon);
		}

		if (Results.Count == inputPositions.Count)
		{
			PerfectBlockAchievement.qteResult = Results;
		}
	}
}
