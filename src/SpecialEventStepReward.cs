using System;
using UnityEngine;

/// <summary>
/// A reward a special event step hands out when it is done; OnAwardDone tells the manager the
/// next deferred reward may be given.
/// </summary>
public class SpecialEventStepReward : ScriptableObject
{
	public bool awardOnNextResultScreen;

	public event Action OnAwardDone;

	/// <summary>
	/// A reward that gives nothing is done at once.
	/// </summary>
	public virtual void Award()
	{
		AwardDone();
	}

	public void AwardDone()
	{
		if(OnAwardDone != null)
		{
			OnAwardDone();
		}
	}
}
