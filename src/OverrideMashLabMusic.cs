using UnityEngine;

/// <summary>
/// Adds no actions, and with an empty list BeginStep would index past the end.
/// </summary>
public class OverrideMashLabMusic : SpecialEventStep
{
	public Audio.AudioItem music;

	protected override void InitStep()
	{
	}

	public override void SetAsDone()
	{
		base.SetAsDone();
	}

	public override int GetProgress()
	{
		return 0;
	}
	
	public override int GetTotalProgress()
	{
		return 0;
	}
}
