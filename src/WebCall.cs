using UnityEngine;

/// <summary>
/// A request to the game's backend, with the tag its caller gave it.
/// </summary>
public class WebCall
{
	public object Tag;
	public WWW WWW;

	/// <summary>
	/// True when the request finished without error.
	/// </summary>
	public bool CheckCall()
	{
		return WWW.isDone && string.IsNullOrEmpty(WWW.error);
	}
}
