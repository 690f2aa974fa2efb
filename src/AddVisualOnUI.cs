using System;
using UI;

/// <summary>
/// Shows a tutorial visual on a child (by path) of an open screen.
/// </summary>
public class AddVisualOnUI : GameAction
{
	private Type screenType;
	private string path;
	private GameObjectRef visual;
	private int visualID;

	public AddVisualOnUI(Type screenType, string path, GameObjectRef visual, int visualID)
	{
		this.screenType = screenType;
		this.path = path;
		this.visual = visual;
		this.visualID = visualID;
	}

	public override void DoAction()
	{
		UIManager.GetInstance<TutorialModal>().AddVisualOnUI(path, screenType, visual, visualID);
		ActionDone();
	}
}
