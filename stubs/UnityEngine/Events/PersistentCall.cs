// Stand-in for Unity's UnityEngine.Events.PersistentCall: a listener set from data, called by method name.
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	[Serializable]
	public class PersistentCall
	{
		/// <summary>A GameObject (each of its components, then itself) or one Component.</summary>
		public Object target;
		public string method;
		/// <summary>The argument as text, converted to the method's parameter type; empty passes the event's own argument.</summary>
		public string arg;

		internal void Invoke(object[] eventArgs)
		{
			if (target == null || string.IsNullOrEmpty(method))
			{
				return;
			}
			GameObject go = target as GameObject;
			if (go == null)
			{
				Call(target, eventArgs);
				return;
			}
			foreach (Component c in go.GetComponents<Component>())
			{
				Call(c, eventArgs);
			}
			Call(go, eventArgs);
		}

		void Call(object receiver, object[] eventArgs)
		{
			MethodInfo m = Messages.Find(receiver.GetType(), method);
			if (m == null)
			{
				return;
			}
			ParameterInfo[] ps = m.GetParameters();
			try
			{
				m.Invoke(receiver, ps.Length == 0 ? null : new[] { Argument(ps[0].ParameterType, eventArgs) });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		object Argument(Type type, object[] eventArgs)
		{
			if (string.IsNullOrEmpty(arg))
			{
				if (eventArgs.Length > 0 && (eventArgs[0] == null || type.IsInstanceOfType(eventArgs[0])))
				{
					return eventArgs[0];
				}
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, arg);
			}
			return type == typeof(string) || type == typeof(object) ? arg : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
		}
	}
}
