using UnityEngine;

/// <summary>
/// The game's time scale; a pause freezes time and keeps the scale to go back to.
/// </summary>
public static class TimeManager
{
	private static bool pause;
	private static float scale = 1f;

	public static bool Pause
	{
		get { return pause; }
		set
		{
			pause = value;
			Apply();
		}
	}

	public static void Set(float timeScale)
	{
		scale = timeScale;
		Apply();
	}

	/// <summary>
	/// Back to normal time: unpaused, scale 1.
	/// </summary>
	public static void Reset()
	{
		pause = false;
		Set(1f);
	}

	private static void Apply()
	{
		Time.timeScale = pause ? 0f : scale;
	}
}
