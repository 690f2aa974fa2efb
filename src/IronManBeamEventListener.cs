using System;
using UnityEngine;

/// <summary>
/// Relays the animation events of an Iron Man QTE beam (sent by name to this object) as events.
/// </summary>
public class IronManBeamEventListener : MonoBehaviour
{
	public event Action BeginToListenInput;
	public event Action BeginInput;
	public event Action EndInput;

	private void OnBeginToListenInput()
	{
		if (BeginToListenInput != null)
		{
			BeginToListenInput();
		}
	}

	private void OnBeginInput()
	{
		if (BeginInput != null)
		{
			BeginInput();
		}
	}

	private void OnEndInput()
	{
		if (EndInput != null)
		{
			EndInput();
		}
	}
}
