/// <summary>
/// Done when the named event is next dispatched (with the given value, for subclasses that ask one).
/// </summary>
public class WaitForEvent : GameAction
{
	private string eventName;
	private bool matchValue;
	private int value;
	private bool waiting;

	public WaitForEvent(string eventName)
	{
		this.eventName = eventName;
	}

	protected WaitForEvent(string eventName, int value) : this(eventName)
	{
		this.value = value;
		matchValue = true;
	}

	public override void DoAction()
	{
		waiting = true;
		OnEventDispatched += OnEvent;
	}

	private void OnEvent(string dispatchedEvent, int dispatchedValue)
	{
		// A handler removed during a dispatch can still be called by it; waiting stops that.
		if(waiting && dispatchedEvent == eventName && (!matchValue || dispatchedValue == value))
		{
			Dispose();
			ActionDone();
		}
	}

	public override void Dispose()
	{
		waiting = false;
		OnEventDispatched -= OnEvent;
	}
}
