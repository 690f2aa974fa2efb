// Stands in for the Advanced Inspector editor plug-in's [Inspect] attribute.
using System;

namespace Inspector
{
	public class InspectAttribute : Attribute
	{
		public string MethodName;
		public bool Inverted;
		public int Priority;

		public InspectAttribute()
		{
		}

		public InspectAttribute(int priority)
		{
			Priority = priority;
		}

		public InspectAttribute(string methodName)
		{
			MethodName = methodName;
		}

		public InspectAttribute(string methodName, bool inverted)
		{
			MethodName = methodName;
			Inverted = inverted;
		}

		public InspectAttribute(string methodName, int priority)
		{
			MethodName = methodName;
			Priority = priority;
		}
	}
}
