using System;

/// <summary>
/// Disables buttons of an open screen; see ButtonStateAction.
/// </summary>
public class DisableButton : ButtonStateAction
{
	public DisableButton(Type screenType, string[] buttonPaths, bool visible) : base(screenType, buttonPaths, visible)
	{
	}

	public override void DoAction()
	{
		SetButtons(false);
		ActionDone();
	}
}
