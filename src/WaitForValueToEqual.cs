using System;

/// <summary>
/// Done once a field of the target equals the value, checked when the action starts and on each
/// dispatch of the named event.
/// </summary>
public class WaitForValueToEqual : GameAction
{
	private Func<object> getTarget;
	private string memberName;
	private int value;
	private string eventName;
	private bool waiting;

	public WaitForValueToEqual(Func<object> getTarget, string memberName, int value, string eventName)
	{
		this.getTarget = getTarget;
		this.memberName = memberName;
		this.value = value;
		this.eventName = eventName;
	}

	public override void DoAction()
	{
		waiting = true;
		OnEventDispatched += OnEvent;
		Check();
	}

	private void OnEvent(string dispatchedEvent, int dispatchedValue)
	{
		if(waiting && dispatchedEvent == eventName)
			Check();
	}

	private void Check()
	{
		if(waiting && Equals(GetMember(getTarget(), memberName), value))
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
