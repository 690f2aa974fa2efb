using System;
using System.Reflection;

/// <summary>
/// Calls a method by name on the object the getter returns when the action runs, then is done.
/// </summary>
public class CallFunction : GameAction
{
	private Func<object> getTarget;
	private string functionName;
	private object[] args;

	public CallFunction(Func<object> getTarget, string functionName, params object[] args)
	{
		this.getTarget = getTarget;
		this.functionName = functionName;
		this.args = args ?? new object[0];
	}

	public override void DoAction()
	{
		object target = getTarget();
		MethodInfo method = FindMethod(target.GetType());
		ParameterInfo[] parameters = method.GetParameters();
		object[] values = new object[args.Length];
		for(int i = 0; i < args.Length; i++)
		{
			Type parameterType = parameters[i].ParameterType;
			// Numbers are converted to the parameter's type, e.g. 0 to 0f for a float.
			values[i] = args[i] == null || parameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], parameterType);
		}
		method.Invoke(target, values);
		ActionDone();
	}

	private MethodInfo FindMethod(Type type)
	{
		MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		for(int i = 0; i < methods.Length; i++)
		{
			if(methods[i].Name == functionName && methods[i].GetParameters().Length == args.Length)
				return methods[i];
		}
		return null;
	}
}
