using UI;

/// <summary>
/// Removes the tutorial visual shown under the id.
/// </summary>
public class RemoveVisualOnUI : GameAction
{
	private int visualID;

	public RemoveVisualOnUI(int visualID)
	{
		this.visualID = visualID;
	}

	public override void DoAction()
	{
		UIManager.GetInstance<TutorialModal>().RemoveVisual(visualID);
		ActionDone();
	}
}
