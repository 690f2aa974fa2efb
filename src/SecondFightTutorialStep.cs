/*
 * Scripts the guided second fight as an ordered action list. When launched as the first step, it
 * suspends saving and loads the fight itself. During the fight it forces an enemy special with
 * raised damage, pauses the fight to show a boost item, then resumes and walks the player through
 * their own special move. It ends on the result screen's next-level button, where saving resumes.
 * While the step lives, a handler on UIManager.OnShowedView disables the leave button of any
 * PausePrompt; Dispose unsubscribes it.
 */
using UI;

public class SecondFightTutorialStep : TutorialStep
{
	public SecondFightTutorialStep(int stepID) : base( stepID )
	{
	}

	public override void Init()
	{
		base.Init();

		// The handler is subscribed before any action is queued and is removed in Dispose;
		// otherwise it would stay on the static event and keep firing after the step ends.
		HandlePauseMenu();

		// Same first-step check as the mash lab step; it is short-circuited when tutorials are
		// disabled.
		if(Manager<TutorialManager>.Instance.tutorialEnabled && Manager<TutorialManager>.Instance.GetTutorial( ETutorials.MAIN ).launchingFirstStep)
		{
			actionList.Add( new SuspendSave( true ) );
			actionList.Add( new WaitForEvent( "OnLoadingScreenComplete" ) );
			// Loadout item 105 with -1 in the other two slots, and hero ID 3 for both the combat
			// manager and LoadFight.
			actionList.Add( new SetLoadoutItems( 105, -1, -1 ) ); //Spiderman
			actionList.Add( new SetValue<int>( Manager<CombatManager>.Instance.GetInstance, "mCurrentStoryHeroId", 3 ) ); //Spiderman
			actionList.Add( new LoadFight( 3, 1, LevelManager.Difficulty.Easy ) ); //Spiderman
		}

		actionList.Add( new WaitForEvent( "CombatHudInitDone" ) );
		// The pause button is disabled as soon as the HUD is ready.
		actionList.Add( new DisableButton( typeof(CombatHUDScreen), new string[]{"TopHUD/BtnPause"}, true ) );

		//Disable special move meter button
		actionList.Add( new DisableButton( typeof(CombatHUDScreen), new string[]{"BottomHUD/SpecialMove"}, false ) );
		actionList.Add( new WaitForEvent( "ShowCombatHud" ) );
		// Items stay hidden until the boost part further down shows them again.
		actionList.Add( new CallFunction( UIManager.GetInstance<CombatHUDScreen>, "SetItemsVisibility", false ) );
		// Two turn completions are awaited: one before the enemy special is primed and one after
		// it.
		actionList.Add( new WaitForEvent( "OnTurnDone" ) );

		//Show end turn ready button (not interactable)
		actionList.Add( new CallFunction( Manager<CombatManager>.Instance.GetInstance, "SetEnemyReadyForSpecialMove" ) );

		//And override the damage with a higher value
		actionList.Add( new SetValue<bool>( Manager<CombatManager>.Instance.GetInstance, "OverrideSpecialDamage", true ) );
		// A damage percentage of 0.3 holds until OverrideSpecialDamage is cleared after the fight
		// is paused.
		actionList.Add( new SetValue<float>( Manager<CombatManager>.Instance.GetInstance, "OverrideDamagePercentage", 0.3f ) );
		actionList.Add( new WaitForEvent( "OnTurnDone" ) );

		//Cut the fight and force the camera
		actionList.Add( new CallFunction( Manager<CombatManager>.Instance.GetInstance, "PauseFight" ) );
		// After the pause, the camera is reset to 0, heads are reset and the HUD is shown before
		// the players are sent to idle.
		actionList.Add( new CallFunction( Manager<CombatManager>.Instance.GetInstance, "ReturnToCombatCam", 0 ) );
		actionList.Add( new CallFunction( Manager<CombatManager>.Instance.GetInstance, "ResetHeads" ) );
		actionList.Add( new CallFunction( Manager<CombatManager>.Instance.GetInstance, "SetCombatHUDVisibility", true ) );

		//Reset the damage override
		actionList.Add( new SetValue<bool>( Manager<CombatManager>.Instance.GetInstance, "OverrideSpecialDamage", false ) );

		// The fixed 1.5-second wait starts after PlayerToIdlePos; only then do the items reappear.
		actionList.Add( new CallFunction( Manager<CombatManager>.Instance.GetInstance, "SendPlayersToIdlePos" ) );
		actionList.Add( new WaitForEvent( "PlayerToIdlePos" ) );
		actionList.Add( new Wait( 1.5f ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<CombatHUDScreen>, "SetItemsVisibility", true ) );

		//Show boost step
		actionList.Add( new AddVisualOnUI( typeof(CombatHUDScreen), "BottomHUD/BoostUser/Boost1", Manager<TutorialManager>.Instance.handTap, 1 ) );
		// The hand on Boost1 is removed only once WaitForPlayerToUseItem(5) completes.
		actionList.Add( new WaitForPlayerToUseItem( 5 ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );
		actionList.Add( new Wait( 1.5f ) );

		//Resume fight
		actionList.Add( new CallFunction( Manager<CombatManager>.Instance.GetInstance, "ResumeFight" ) );
		// The player's turn must start before the attack block and the meter fill are applied.
		actionList.Add( new WaitForEvent( "OnPlayerTurn" ) );

		// This block stays on until OnSpecialActivated, after which it is set to false; skipping
		// that reset would leave it blocked.
		actionList.Add( new SetValue<bool>( Manager<QuickTimeEventManager>.Instance.GetInstance, "blockPlayerAttackSequence", true ) );

		//Show special button step
		actionList.Add( new CallFunction( Manager<CombatManager>.Instance.GetInstance, "FillSpecialMoveMeter" ) );
		actionList.Add( new SetValue<bool>( Manager<CombatManager>.Instance.GetInstance, "OverrideSpecialDamage", true ) );
		// The override is turned back on with 0 percent for the player's special, then cleared on
		// the result screen.
		actionList.Add( new SetValue<float>( Manager<CombatManager>.Instance.GetInstance, "OverrideDamagePercentage", 0f ) );

		//Enable special move meter button
		actionList.Add( new EnableButton( typeof(CombatHUDScreen), new string[]{"BottomHUD/SpecialMove"}, false ) );
		// The special move button is enabled before the hand is placed on it, and the hand is
		// removed after OnSpecialActivated.
		actionList.Add( new AddVisualOnUI( typeof(CombatHUDScreen), "BottomHUD/SpecialMove", Manager<TutorialManager>.Instance.handTap, 1 ) );
		actionList.Add( new WaitForEvent( "OnSpecialActivated" ) );

		actionList.Add( new SetValue<bool>( Manager<QuickTimeEventManager>.Instance.GetInstance, "blockPlayerAttackSequence", false ) );

		//Return to normal comat
		actionList.Add( new RemoveVisualOnUI( 1 ) );
		// Restart and mix lab buttons are disabled on the result screen, leaving Next for the
		// hand.
		actionList.Add( new WaitForScreenToOpen( typeof(ResultScreen) ) );
		actionList.Add( new DisableButton( typeof(ResultScreen), new string[]{"PanelRight/BtnRestartWrapper/BtnRestart", "PanelRight/BtnMixLabWrapper/BtnMixlab"}, true ) );
		// LoadEvents is called on the special event manager once the result screen is open.
		actionList.Add( new CallFunction( Manager<SpecialEventManager>.Instance.GetInstance, "LoadEvents" ) );

		//Return damage multiplier back to normal
		actionList.Add( new SetValue<bool>( Manager<CombatManager>.Instance.GetInstance, "OverrideSpecialDamage", false ) );
		// The hand is placed on Next only after the select-level button becomes visible.
		actionList.Add( new WaitForEvent( "ResultScreenSelectLevelButtonVisible" ) );
		actionList.Add( new AddVisualOnUI( typeof(ResultScreen), "PanelRight/BtnNextWrapper/BtnNext", Manager<TutorialManager>.Instance.handTap, 1 ) );
		actionList.Add( new WaitForEvent( "ResultScreenNextLevelButtonPressed" ) );
		// Resumes the saving that SuspendSave(true) suspended at launch, either in this step or in
		// the mash lab step.
		actionList.Add( new SuspendSave( false ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );
	}

	/// <summary>
	/// Removes the pause-menu handler before base cleanup; this is the only place it is
	/// unsubscribed.
	/// </summary>
	public override void Dispose()
	{
		UIManager.OnShowedView -= OnScreenOpen;
		base.Dispose();
	}

	private void HandlePauseMenu()
	{
		UIManager.OnShowedView += OnScreenOpen;
	}

	/// <summary>
	/// The type check is exact, so a subclass of PausePrompt would not match.
	/// </summary>
	private void OnScreenOpen(IView screen, IViewInfo viewInfo)
	{
		if(screen.GetType() == typeof(PausePrompt))
		{
			DisableButtons();
		}
	}

	private void DisableButtons()
	{
		// The DisableButton action runs at once rather than being queued, because the pause prompt
		// can open at any point in the step.
		new DisableButton( typeof(PausePrompt), new []{"Popup/Content/BTN_Leave"}, true ).DoAction();
	}
}
