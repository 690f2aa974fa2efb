/*
 * Scripts the Spider-Man input tutorial as an ordered action list. After the special input and an
 * override event, webToShoot is set to 6. Five drag hints then follow, one for each target, and
 * each waits for SpiderManInputDone before removing hand visual 1. The first two turn on
 * waitForGoodInput only around their wait, the third slows timeMultiplier to 0.3 and puts it back
 * to 1, and the last two change nothing.
 */
using UnityEngine;

public class SpiderManInputStep : TutorialStep 
{
	public SpiderManInputStep(int stepID) : base( stepID ){}

	public override void Init()
	{
		base.Init();
		actionList.Add( new WaitForSpecialInput( 2 ) );
		actionList.Add( new WaitForEvent( "OverrideSpiderManSettings" ) );
		// webToShoot is set only after OverrideSpiderManSettings fires; the hints begin only after
		// SpiderManInputBegin.
		actionList.Add( new SetValue<int>( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTE, "webToShoot", 6 ) );

		actionList.Add( new WaitForEvent( "SpiderManInputBegin" ) );
		// Each drag runs from the QTE game object to the current target, as seen through the QTE
		// camera, with handle 1.
		actionList.Add(new ShowDragAction(Manager<QuickTimeEventManager>.Instance.GetSpidermanQTEGameObject, Manager<QuickTimeEventManager>.Instance.GetSpiderManCurrentTarget, 1, Manager<QuickTimeEventManager>.Instance.GetSpiderQTECamera) );

		// The flag is set to true just before the wait and to false just after it, so it only
		// covers this input.
		actionList.Add( new SetValue<bool>( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTE, "waitForGoodInput", true ) );
		actionList.Add( new WaitForEvent( "SpiderManInputDone" ) );
		actionList.Add( new SetValue<bool>( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTE, "waitForGoodInput", false ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );

		actionList.Add( new ShowDragAction( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTEGameObject, Manager<QuickTimeEventManager>.Instance.GetSpiderManCurrentTarget, 1, Manager<QuickTimeEventManager>.Instance.GetSpiderQTECamera ) );
		actionList.Add( new SetValue<bool>( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTE, "waitForGoodInput", true ) );
		actionList.Add( new WaitForEvent( "SpiderManInputDone" ) );
		actionList.Add( new SetValue<bool>( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTE, "waitForGoodInput", false ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );

		actionList.Add( new ShowDragAction( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTEGameObject, Manager<QuickTimeEventManager>.Instance.GetSpiderManCurrentTarget, 1, Manager<QuickTimeEventManager>.Instance.GetSpiderQTECamera ) );
		// The 0.3 multiplier is put back to 1 right after this input finishes.
		actionList.Add( new SetValue<float>( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTE, "timeMultiplier", 0.3f ) );
		actionList.Add( new WaitForEvent( "SpiderManInputDone" ) );
		actionList.Add( new SetValue<float>( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTE, "timeMultiplier", 1f ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );

		actionList.Add( new ShowDragAction( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTEGameObject, Manager<QuickTimeEventManager>.Instance.GetSpiderManCurrentTarget, 1, Manager<QuickTimeEventManager>.Instance.GetSpiderQTECamera ) );
		actionList.Add( new WaitForEvent( "SpiderManInputDone" ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );

		actionList.Add( new ShowDragAction( Manager<QuickTimeEventManager>.Instance.GetSpidermanQTEGameObject, Manager<QuickTimeEventManager>.Instance.GetSpiderManCurrentTarget, 1, Manager<QuickTimeEventManager>.Instance.GetSpiderQTECamera ) );
		actionList.Add( new WaitForEvent( "SpiderManInputDone" ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );


	}

	
}
