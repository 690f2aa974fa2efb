/// <summary>
/// The Halloween event; its missions unlock the Green Goblin story.
/// </summary>
public class Halloween : SpecialEvent
{
	private bool launched;

	public Halloween()
	{
		saveKey = "Halloween";
	}

	/// <summary>
	/// Launches once, the first time its status is on or done.
	/// </summary>
	public override void InitEvent()
	{
		if(!launched && eventStatus != EVENT_STATUS_OFF)
		{
			launched = true;
			LaunchEvent(saveKey);
		}
	}
}
