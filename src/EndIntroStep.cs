/// <summary>
/// Closes the intro: saving, suspended since the intro began, resumes and the profile is saved now,
/// so the intro's results and the finished step are kept.
/// </summary>
public class EndIntroStep : GameAction
{
	public override void DoAction()
	{
		Preference.Suspended = false;
		Preference.Save();
		ActionDone();
	}
}
