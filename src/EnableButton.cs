using System;

/// <summary>
/// Enables buttons of an open screen again; see ButtonStateAction.
/// </summary>
public class EnableButton : ButtonStateAction
{
	public EnableButton(Type screenType, string[] buttonPaths, bool visible) : base(screenType, buttonPaths, visible)
	{
	}

	public override void DoAction()
	{
		SetButtons(true);
		ActionDone();
	}
}
