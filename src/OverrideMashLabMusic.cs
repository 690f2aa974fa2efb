/*
 * Its one action is a CallFunction naming OverrideMusic, which assigns this step's audio item to
 * the Mash Lab manager; SetAsDone only marks the step completed, without assigning the music.
 */
using UnityEngine;

/// <summary>
/// Sets the music the Mash Lab plays.
/// </summary>
public class OverrideMashLabMusic : SpecialEventStep
{
	public Audio.AudioItem music;

	protected override void InitStep()
	{
		actionList.Add(new CallFunction(GetStep, "OverrideMusic"));
	}

	public void OverrideMusic()
	{
		Manager<MashLabManager>.Instance.music = music;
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
