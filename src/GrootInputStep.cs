/// <summary>
/// Appends tutorial actions in order: wait for special input 4, set time scale 0, show a visual on
/// QTEMagnet(Clone), wait for PressedGrootQTE, then restore time scale 1 and remove the visual.
/// </summary>
public class GrootInputStep : TutorialStep 
{
	
	public GrootInputStep (int stepID) : base(stepID)
	{
	}
	
	public override void Init ()
	{
		base.Init ();
		
		actionList.Add(new WaitForSpecialInput(4));
		actionList.Add(new SetTimeScale(0));
		actionList.Add(new AddVisualOnUnity("QTEMagnet(Clone)",Manager<TutorialManager>.Instance.grootTutoInput,1,null ,true));
		actionList.Add(new WaitForEvent("PressedGrootQTE"));
		actionList.Add(new SetTimeScale(1));
		actionList.Add(new RemoveVisualOnUI(1));
	}
}
