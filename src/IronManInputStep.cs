/// <summary>
/// Queues the tutorial's guided taps for the Iron Man quick time event, in this order. After
/// special input 1, each of five nodes waits for nodeReached, shows a hand-tap hint at the current
/// node through the QTE camera, waits for inputDone, then removes the hint. The first two nodes
/// freeze time while the hint shows. The third turns allowOnlySuccess back off and slows time to
/// 0.3. The last two leave time alone.
/// </summary>
public class IronManInputStep : TutorialStep 
{
	
	public IronManInputStep (int stepID) : base(stepID)
	{
	}
	
	public override void Init ()
	{
		base.Init ();
		
		actionList.Add(new WaitForSpecialInput(1));
		// allowOnlySuccess stays true through the first two nodes and is set back to false only
		// after the third node is reached.
		actionList.Add(new SetValue<bool>(Manager<QuickTimeEventManager>.Instance.GetIronManQTE, "allowOnlySuccess", true));
		actionList.Add(new WaitForEvent("nodeReached"));
		// Time scale 0 pauses the game at the node, so every pause needs its matching
		// SetTimeScale(1f) after inputDone or the game stays frozen.
		actionList.Add(new SetTimeScale(0));
		actionList.Add(new AddVisualOnUnity(GetNodeName,Manager<TutorialManager>.Instance.handTap,1, Manager<QuickTimeEventManager>.Instance.GetCurrentIronManNode, false,Manager<QuickTimeEventManager>.Instance.GetIronManQteCamera));
		actionList.Add(new WaitForEvent("inputDone"));
		actionList.Add(new RemoveVisualOnUI(1));
		actionList.Add(new SetTimeScale(1f));
		
		actionList.Add(new WaitForEvent("nodeReached"));
		actionList.Add(new SetTimeScale(0));
		actionList.Add(new AddVisualOnUnity(GetNodeName,Manager<TutorialManager>.Instance.handTap,1, Manager<QuickTimeEventManager>.Instance.GetCurrentIronManNode, false,Manager<QuickTimeEventManager>.Instance.GetIronManQteCamera));
		actionList.Add(new WaitForEvent("inputDone"));
		actionList.Add(new RemoveVisualOnUI(1));
		actionList.Add(new SetTimeScale(1f));
		
		actionList.Add(new WaitForEvent("nodeReached"));
		actionList.Add(new SetValue<bool>(Manager<QuickTimeEventManager>.Instance.GetIronManQTE, "allowOnlySuccess", false));
		// At 0.3 the QTE keeps moving slowly while the hint shows, unlike the full stops before.
		actionList.Add(new SetTimeScale(0.3f));
		actionList.Add(new AddVisualOnUnity(GetNodeName,Manager<TutorialManager>.Instance.handTap,1, Manager<QuickTimeEventManager>.Instance.GetCurrentIronManNode, false,Manager<QuickTimeEventManager>.Instance.GetIronManQteCamera));
		actionList.Add(new WaitForEvent("inputDone"));
		actionList.Add(new RemoveVisualOnUI(1));
		actionList.Add(new SetTimeScale(1f));
		
		// The last two nodes add no time-scale actions and play at normal speed.
		actionList.Add(new WaitForEvent("nodeReached"));
		actionList.Add(new AddVisualOnUnity(GetNodeName,Manager<TutorialManager>.Instance.handTap,1, Manager<QuickTimeEventManager>.Instance.GetCurrentIronManNode, false,Manager<QuickTimeEventManager>.Instance.GetIronManQteCamera));
		actionList.Add(new WaitForEvent("inputDone"));
		actionList.Add(new RemoveVisualOnUI(1));
		actionList.Add(new WaitForEvent("nodeReached"));
		actionList.Add(new AddVisualOnUnity(GetNodeName,Manager<TutorialManager>.Instance.handTap,1, Manager<QuickTimeEventManager>.Instance.GetCurrentIronManNode, false,Manager<QuickTimeEventManager>.Instance.GetIronManQteCamera));
		actionList.Add(new WaitForEvent("inputDone"));
		actionList.Add(new RemoveVisualOnUI(1));
	}
	
	/// <summary>
	/// Always returns "NodIdle", whichever node is current.
	/// </summary>
	public string GetNodeName()
	{
		return "NodIdle";
	}
}
