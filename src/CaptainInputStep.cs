/// <summary>
/// Fills the step's action list in the order it must run. After a special-input wait, the same
/// cycle is queued three times: wait for the captain QTE to reach a target zone, hold it, show a
/// tap hint on the QTE object, reopen input, wait for the HulkInputDone event, then lock input,
/// restart the QTE and hide the hint. All QTE calls go through the object returned by
/// GetCaptainQTE, and each one is named by a string.
/// </summary>
public class CaptainInputStep : TutorialStep 
{
		
	public CaptainInputStep (int stepID) : base(stepID)
	{
	}
	
	public override void Init ()
	{
		base.Init ();
		
		// Three target zones: the first two pause the QTE for a tap, the third only slows it and
		// leaves inputs unlocked after the tap.
		actionList.Add(new WaitForSpecialInput(5));
        // Inputs are locked until the first target zone is reached, so early taps do nothing.
        actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "LockInputs"));
		actionList.Add(new WaitForEvent("TargetZoneReached"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "Pause"));
		// The 1 passed here matches the 1 given to RemoveVisualOnUI at the end of the cycle.
		actionList.Add(new AddVisualOnUnity("CA_PowerMove_In",Manager<TutorialManager>.Instance.handTap,1,Manager<QuickTimeEventManager>.Instance.GetCaptainQTEGameObject,false,Manager<QuickTimeEventManager>.Instance.GetCaptainQteCamera));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "ResumeInput"));
		// Input is open only between ResumeInput and the LockInputs queued right after this wait,
		// so taps made while the QTE runs to the next zone are not taken.
		actionList.Add(new WaitForEvent("HulkInputDone"));
        actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "LockInputs"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "Resume"));
		actionList.Add(new RemoveVisualOnUI(1));
		
		actionList.Add(new WaitForEvent("TargetZoneReached"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "Pause"));
		actionList.Add(new AddVisualOnUnity("CA_PowerMove_In",Manager<TutorialManager>.Instance.handTap,1,Manager<QuickTimeEventManager>.Instance.GetCaptainQTEGameObject,false,Manager<QuickTimeEventManager>.Instance.GetCaptainQteCamera));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "ResumeInput"));
		actionList.Add(new WaitForEvent("HulkInputDone"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "LockInputs"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "Resume"));
		actionList.Add(new RemoveVisualOnUI(1));
		
		actionList.Add(new WaitForEvent("TargetZoneReached"));
		// Slow replaces Pause here, so the QTE keeps moving while the tap hint is shown.
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "Slow"));
		actionList.Add(new AddVisualOnUnity("CA_PowerMove_In",Manager<TutorialManager>.Instance.handTap,1,Manager<QuickTimeEventManager>.Instance.GetCaptainQTEGameObject,false,Manager<QuickTimeEventManager>.Instance.GetCaptainQteCamera));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "ResumeInput"));
		actionList.Add(new WaitForEvent("HulkInputDone"));
		actionList.Add(new CallFunction(Manager<QuickTimeEventManager>.Instance.GetCaptainQTE, "Resume"));
		actionList.Add(new RemoveVisualOnUI(1));
	}
}
