/*
 * Runs the scripted intro tutorial. Init queues actions that the base TutorialStep runs one at a
 * time, in order: two comic pages, a guided fight with attack prompts, a defense prompt and a
 * special move, then the result screen. While the step is alive, a handler on
 * UIManager.OnShowedView disables the leave button whenever a PausePrompt opens. Dispose removes
 * that handler.
 */
using UI;

public class IntroTutorialStep : TutorialStep 
{
	public IntroTutorialStep (int stepID) : base(stepID)
	{
	}
	
	public override void Init ()
	{
		base.Init ();	
		
		// The subscription lasts from Init until Dispose, so the leave button is disabled each
		// time the pause prompt opens during the tutorial, not only at one point in the sequence.
		HandlePauseMenu();
		
		actionList.Add(new SuspendSave(true));
		//Going to comic strip screen
		actionList.Add(new WaitForEvent("BeginIntroTutorial"));
		actionList.Add(new PlayCinematic(3));	
		// The SetValue and CallFunction actions below get UIManager.GetInstance<ComicStripScreen>
		// as a method group, not an instance, so the target is looked up when each action runs.
		// That happens after this wait has seen the screen open.
		actionList.Add(new WaitForScreenToOpen(typeof(ComicStripScreen)));
		
        actionList.Add(new SetValue<bool>(UIManager.GetInstance<ComicStripScreen>, "automaticNavigation", false));

        // Each page follows the same pattern: hide Next until the page end is reached, show it
        // with a hand tap hint, wait for the click, then remove the hint. The block repeats once
        // more for the second page.
        actionList.Add(new CallFunction(UIManager.GetInstance<ComicStripScreen>, "HideNextButton"));
        actionList.Add(new WaitForEvent("PageEndReached"));
        actionList.Add(new CallFunction(UIManager.GetInstance<ComicStripScreen>, "ShowNextButton"));
        actionList.Add(new AddVisualOnUI(typeof(ComicStripScreen), "BtnNext", Manager<TutorialManager>.Instance.handTap, 1));
        actionList.Add(new WaitForEvent("NextPageClicked"));
        actionList.Add(new RemoveVisualOnUI(1));
		
        actionList.Add(new CallFunction(UIManager.GetInstance<ComicStripScreen>, "HideNextButton"));
        actionList.Add(new WaitForEvent("PageEndReached"));
        actionList.Add(new CallFunction(UIManager.GetInstance<ComicStripScreen>, "ShowNextButton"));
        actionList.Add(new AddVisualOnUI(typeof(ComicStripScreen), "BtnNext", Manager<TutorialManager>.Instance.handTap, 1));
        actionList.Add(new WaitForEvent("NextPageClicked"));
        actionList.Add(new RemoveVisualOnUI(1));
		//Going to combat screen
		actionList.Add(new SetValue<int>(Manager<CombatManager>.Instance.GetInstance, "mCurrentStoryHeroId", 3));
		actionList.Add(new SetLoadoutItems(-1, -1, -1));
		actionList.Add(new SetPlayerMashData(3));
		actionList.Add(new LoadFight(3, 0, LevelManager.Difficulty.Easy));
		//Disable Pause button
		actionList.Add(new WaitForScreenToOpen(typeof(CombatHUDScreen)));
		actionList.Add(new DisableButton(typeof(CombatHUDScreen), new string[]{"TopHUD/BtnPause"},true));	
		actionList.Add(new DisableButton(typeof(CombatHUDScreen), new string[]{"BottomHUD/SpecialMove"},false));	
		// The special meter is capped at 0.99 here. The cap is raised to 1 at the player's turn,
		// just before FillSpecialMoveMeter is called, so the meter is full only in the special
		// section.
		actionList.Add (new CallFunction(UIManager.GetInstance<CombatHUDScreen>, "CapSpecialMeter", 0.99f));
		
		//Special: first QTE succeed
		actionList.Add(new SetValue<bool>(Manager<QuickTimeEventManager>.Instance.GetInstance, "InfiniteTimeForAttackQTE", true));	
		actionList.Add(new WaitForEvent("OnAttackQTEVisible"));
		// Three passes each show a hand on the current attack bone and wait for the next prompt
		// before removing it. The line after the loop shows a fourth hint, which ends on
		// OnAttackQTEDone instead.
		for(int i = 0; i < 3; i++)
		{
			// GetCurrentAttackBoneName is passed as a method group, so each hint targets the bone
			// of the prompt that is current when the action runs.
			actionList.Add(new AddVisualOnUnity(Manager<QuickTimeEventManager>.Instance.GetCurrentAttackBoneName,Manager<TutorialManager>.Instance.handTap,1,Manager<CombatManager>.Instance.GetEnemyHero, false));	
			actionList.Add(new WaitForEvent("OnAttackQTEVisible"));
			actionList.Add(new RemoveVisualOnUI(1));
		}
		actionList.Add(new AddVisualOnUnity(Manager<QuickTimeEventManager>.Instance.GetCurrentAttackBoneName,Manager<TutorialManager>.Instance.handTap,1,Manager<CombatManager>.Instance.GetEnemyHero, false));	
		actionList.Add(new WaitForEvent("OnAttackQTEDone"));
		actionList.Add(new RemoveVisualOnUI(1));
		
		//Defense
		actionList.Add(new WaitForEvent("OnDefenseQTEVisible"));
		// Input is blocked before the repeated block, so the player cannot respond until the
		// tutorial pauses the prompt and shows the hand.
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetDefenseQTE, "BlockInput"));
		// The repeat count comes from GetDefenseQTEInputCount, passed as a method rather than a
		// fixed number. Each repetition pauses at an input, allows input, shows the hand, waits
		// for success, then blocks input again and resumes.
		RepeatableActionBlock repeatableActionBlock = new RepeatableActionBlock(Manager<QuickTimeEventManager>.Instance.GetDefenseQTEInputCount);
		repeatableActionBlock.AddAction(new WaitForEvent("OnInputReached"));
		repeatableActionBlock.AddAction(new Wait(0.1f));
		repeatableActionBlock.AddAction(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetDefenseQTE, "Pause"));
        repeatableActionBlock.AddAction(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetDefenseQTE, "AllowInput"));	
		// The centre point is computed when Init runs, not when the action runs. For example, a
		// 1920x1080 screen gives (960, 540), even if the size changes later.
		repeatableActionBlock.AddAction(new AddVisualOnUnity(new UnityEngine.Vector3(UnityEngine.Screen.width * 0.5f,UnityEngine.Screen.height * 0.5f),Manager<TutorialManager>.Instance.handTap,1,false));
		repeatableActionBlock.AddAction(new WaitForEvent("OnInputSuccess"));
        repeatableActionBlock.AddAction(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetDefenseQTE, "BlockInput"));
        repeatableActionBlock.AddAction(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetDefenseQTE, "Resume"));
		repeatableActionBlock.AddAction(new RemoveVisualOnUI(1));
		actionList.Add(repeatableActionBlock);
		
		actionList.Add(new WaitForEvent("OnAttackQTEVisible"));
		actionList.Add(new AddVisualOnUnity(Manager<QuickTimeEventManager>.Instance.GetCurrentAttackBoneName,Manager<TutorialManager>.Instance.handTap,1,Manager<CombatManager>.Instance.GetEnemyHero, true));	
		actionList.Add(new WaitForEvent("OnAttackQTEVisible"));
		// Infinite attack time is switched off only after the next attack prompt is visible. The
		// last guided prompt still has unlimited time.
		actionList.Add(new SetValue<bool>(Manager<QuickTimeEventManager>.Instance.GetInstance, "InfiniteTimeForAttackQTE", false));
		actionList.Add(new RemoveVisualOnUI(1));
		
		//Special
		actionList.Add(new WaitForEvent("OnPlayerTurn"));
		// The player attack sequence stays blocked until OnSpecialActivated, so the special button
		// is the only way to continue.
		actionList.Add(new SetValue<bool>(Manager<QuickTimeEventManager>.Instance.GetInstance, "blockPlayerAttackSequence", true));
		actionList.Add(new EnableButton(typeof(CombatHUDScreen), new string[]{"BottomHUD/SpecialMove"},false));	
		actionList.Add (new CallFunction(UIManager.GetInstance<CombatHUDScreen>, "CapSpecialMeter", 1f));
		actionList.Add(new CallFunction(Manager<CombatManager>.Instance.GetInstance,"FillSpecialMoveMeter"));
		// Setup one single hit special
		actionList.Add(new SetValue<string>(Manager<CombatManager>.Instance.GetInstance,"overrideRhythmQTE","RhythmQTE02"));
		actionList.Add(new SetValue<bool>(Manager<CombatManager>.Instance.GetInstance,"OverrideSpecialDamage",true));
		actionList.Add(new SetValue<float>(Manager<CombatManager>.Instance.GetInstance,"OverrideDamagePercentage",0));
		
		actionList.Add(new AddVisualOnUI(typeof(CombatHUDScreen), "BottomHUD/SpecialMove",Manager<TutorialManager>.Instance.handTap,1));
		actionList.Add(new WaitForEvent("OnSpecialActivated"));
		actionList.Add(new SetValue<bool>(Manager<QuickTimeEventManager>.Instance.GetInstance, "blockPlayerAttackSequence", false));
		actionList.Add(new RemoveVisualOnUI(1));
		
		// In the first two zone stops the prompt is paused and inputs are locked around the hint.
		// The third stop uses Slow instead of Pause and skips LockInputs after HulkInputDone.
		actionList.Add(new WaitForSpecialInput(3));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "LockInputs"));	
		actionList.Add(new WaitForEvent("TargetZoneReached"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "Pause"));
		actionList.Add(new AddVisualOnUnity("HulkPowerMove_In",Manager<TutorialManager>.Instance.handTap,1,Manager<QuickTimeEventManager>.Instance.GetHulkQTEGameObject,false,Manager<QuickTimeEventManager>.Instance.GetHulkQTECamera));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "ResumeInput"));
		actionList.Add(new WaitForEvent("HulkInputDone"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "LockInputs"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "Resume"));
		actionList.Add(new RemoveVisualOnUI(1));
		
		actionList.Add(new WaitForEvent("TargetZoneReached"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "Pause"));
		actionList.Add(new AddVisualOnUnity("HulkPowerMove_In",Manager<TutorialManager>.Instance.handTap,1,Manager<QuickTimeEventManager>.Instance.GetHulkQTEGameObject,false,Manager<QuickTimeEventManager>.Instance.GetHulkQTECamera));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "ResumeInput"));
		actionList.Add(new WaitForEvent("HulkInputDone"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "LockInputs"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "Resume"));
		actionList.Add(new RemoveVisualOnUI(1));
		
		actionList.Add(new WaitForEvent("TargetZoneReached"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "Slow"));
		actionList.Add(new AddVisualOnUnity("HulkPowerMove_In",Manager<TutorialManager>.Instance.handTap,1,Manager<QuickTimeEventManager>.Instance.GetHulkQTEGameObject,false,Manager<QuickTimeEventManager>.Instance.GetHulkQTECamera));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "ResumeInput"));
		actionList.Add(new WaitForEvent("HulkInputDone"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetHulkQTE, "Resume"));
		actionList.Add(new RemoveVisualOnUI(1));

		// Overriding the Coin Reward
		actionList.Add(new SetValue<bool>(Manager<CombatManager>.Instance.GetInstance, "OverrideCashReward", true));
		actionList.Add(new SetValue<int>(Manager<CombatManager>.Instance.GetInstance, "OverridedCashReward", 100));
		
		actionList.Add(new WaitForScreenToOpen(typeof(ResultScreen)));
		//Disable buttons before going back to road
		actionList.Add(new DisableButton(typeof(ResultScreen),new string[] {"PanelRight/BtnRestartWrapper/BtnRestart", "PanelRight/BtnNextWrapper/BtnNext"},true));	
	
        actionList.Add(new SetValue<bool>(Manager<CombatManager>.Instance.GetInstance, "OverrideSpecialDamage", false));
		
		actionList.Add(new WaitForEvent("ResultScreenMashLabButtonVisible"));
		actionList.Add(new AddVisualOnUI(typeof(ResultScreen), "PanelRight/BtnMixLabWrapper/BtnMixlab", Manager<TutorialManager>.Instance.handTap,1));
		actionList.Add(new WaitForEvent("ResultScreenMashLabButtonPressed"));
		
		// Restoring coin reward
		actionList.Add(new SetValue<bool>(Manager<CombatManager>.Instance.GetInstance, "OverrideCashReward", false));
		
		actionList.Add(new RemoveVisualOnUI(1));	
		// EndIntroStep is the last entry. When it reports done, OnCurrentActionDone sees the last
		// index and raises OnStepDone.
		actionList.Add(new EndIntroStep());	
	}

	public override void Dispose ()
	{
		// The handler is removed before base.Dispose, so a PausePrompt shown later no longer
		// triggers DisableButtons.
		UIManager.OnShowedView -= OnScreenOpen;
		base.Dispose ();
	}
	
	private void HandlePauseMenu()
	{
		UIManager.OnShowedView += OnScreenOpen;
	}
	
	private void OnScreenOpen(IView screen, IViewInfo viewInfo)
	{
		// The check is an exact type match, so a subclass of PausePrompt would not match.
		if(screen.GetType() == typeof(PausePrompt))
		{
			DisableButtons();
		}
	}

	private void DisableButtons()
	{
		// This DisableButton is created and run at once, outside actionList. It is not part of the
		// sequence, and base Dispose never disposes it.
		new DisableButton(typeof(PausePrompt),new string[]{"Popup/Content/BTN_Leave"},true).DoAction();
	}
}
