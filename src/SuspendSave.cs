/// <summary>
/// Suspends saving the profile, or lets it save again.
/// </summary>
public class SuspendSave : GameAction
{
	private bool suspend;

	public SuspendSave(bool suspend)
	{
		this.suspend = suspend;
	}

	public override void DoAction()
	{
		Preference.Suspended = suspend;
		ActionDone();
	}
}
