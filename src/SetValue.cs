using System;

/// <summary>
/// Sets a field or property by name on the object the getter returns when the action runs.
/// </summary>
public class SetValue<T> : GameAction
{
	private Func<object> getTarget;
	private string memberName;
	private T value;

	public SetValue(Func<object> getTarget, string memberName, T value)
	{
		this.getTarget = getTarget;
		this.memberName = memberName;
		this.value = value;
	}

	public override void DoAction()
	{
		SetMember(getTarget(), memberName, value);
		ActionDone();
	}
}
