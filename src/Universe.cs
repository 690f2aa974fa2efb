using System.Collections;
using UnityEngine;

/// <summary>
/// Root object of the game, kept across scenes: runs coroutines for code that is not a
/// MonoBehaviour and loads the player's profile.
/// </summary>
public class Universe : MonoBehaviour
{
	private const string PROFILE_ID = "Local";

	public static Universe Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The profile loads at the end of the first frame, once every object of the scene has started
	/// and subscribed to Preference.OnProfileLoaded.
	/// </summary>
	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();

		Preference.Load(PROFILE_ID);
	}
}
