/// <summary>
/// The Holiday event; its missions unlock the Loki story until the event is done.
/// </summary>
public class Holiday : SpecialEvent
{
	private bool launched;

	public Holiday()
	{
		saveKey = "Holiday";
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
