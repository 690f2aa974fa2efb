using System;
using UI;

/// <summary>
/// Done once a view of the type is loading, before its Start (whose init events the next actions
/// may wait for), or at once when one is already open.
/// </summary>
public class WaitForScreenToOpen : GameAction
{
	private Type screenType;
	private bool waiting;

	public WaitForScreenToOpen(Type screenType)
	{
		this.screenType = screenType;
	}

	public override void DoAction()
	{
		if(UIManager.GetInstance(screenType) != null)
		{
			ActionDone();
			return;
		}
		waiting = true;
		UIManager.OnLoadingView += OnViewLoading;
	}

	private void OnViewLoading(IView view, IViewInfo viewInfo)
	{
		if(waiting && view.GetType() == screenType)
		{
			Dispose();
			ActionDone();
		}
	}

	public override void Dispose()
	{
		waiting = false;
		UIManager.OnLoadingView -= OnViewLoading;
	}
}
