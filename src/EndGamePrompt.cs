/*
 * Closing the end-game prompt clears the level manager's show flag and records in the active
 * profile that the prompt has been shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGamePrompt : UI.View
{
	#region Monobehaviours

	void Start()
	{
	}

	void OnDestroy()
	{
	}

	#endregion

	#region UI Callbacks

	public void OnClose()
	{
		Manager<LevelManager>.Instance.showEndGame = false;

		// Store the flag.
		Preference.ActiveProfile.SetValue( ReferenceManager.END_GAME_SHOWN_KEY , true );
	}

	#endregion
}
