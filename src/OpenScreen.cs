using System;
using UI;

/// <summary>
/// Shows the screen of the named view type.
/// </summary>
public class OpenScreen : GameAction
{
	private string screenName;

	public OpenScreen(string screenName)
	{
		this.screenName = screenName;
	}

	public override void DoAction()
	{
		UIManager.ShowView(Type.GetType(screenName), ViewLayers.Main);
		ActionDone();
	}
}
