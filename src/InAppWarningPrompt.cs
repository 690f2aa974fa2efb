/*
 * Handles acknowledgement of an in-app warning. OK records that the warning was shown. If the
 * profile has no qualification key yet, an age gate is shown first and its result is stored as
 * that key. Either path then goes on to the daily reward or the menu, unless the main tutorial is
 * running, and finally dispatches BeginIntroTutorial.
 */
using UnityEngine;
using UI;
using TMPro;

public class InAppWarningPrompt : UI.View
{
	#region Init

	public override void Init(IViewInfo viewInfo)
	{			
		base.Init(viewInfo);
	}

	#endregion

	#region UI callbacks	
	
	/// <summary>
	/// UI Callback
	/// </summary>
	public void OnOkTouched()
	{
		Preference.ActiveProfile.SetValue( ReferenceManager.IN_APP_WARNING_SHOWN_KEY , true );
		
		if( Preference.ActiveProfile.HasKey( ReferenceManager.MOPUB_QUALIFIED_KEY ) )
		{
			CheckForDailyReward();
		}
		else
		{
			AgeGatePrompt.onAgeGate += delegate ( object o , AgeGatePrompt.Result result )
			{
				// Only a SUCCESS result counts as qualified; any other result stores false.
				bool qualified = (result == AgeGatePrompt.Result.SUCCESS);
				
				Preference.ActiveProfile.SetValue( ReferenceManager.MOPUB_QUALIFIED_KEY , qualified );
				
				CheckForDailyReward();
			};
			
			UIManager.ShowView< AgeGatePrompt >( ViewLayers.Prompt , new AgeGateInfo( 6 ) );
		}
	}

	public void CheckForDailyReward()
	{
		if( Manager< TutorialManager >.Instance.IsInMainTutorial() == false )
		{
			if( Manager< GameManager >.Instance.HasDailyReward() )
			{
				UIManager.ShowView< DailyRewardPrompt >( ViewLayers.Prompt ,null);
			}
			else
			{
				Manager< LevelManager >.Instance.LoadMenu( typeof ( MashLabScreen ));		
			}
		}
		
		// Dispatched on every path, including while the main tutorial runs.
		GameAction.DispatchEvent( "BeginIntroTutorial" );
	}
	
	#endregion
}
