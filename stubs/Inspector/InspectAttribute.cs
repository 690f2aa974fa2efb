// Stands in for the Advanced Inspector editor plug-in's [Inspect] attribute.
using System;

namespace Inspector
{
	public class InspectAttribute : Attribute
	{
		public InspectAttribute()
		{
		}

		public InspectAttribute(int priority)
		{
		}

		public InspectAttribute(string methodName)
		{
		}

		public InspectAttribute(string methodName, bool inverted)
		{
		}

		public InspectAttribute(string methodName, int priority)
		{
		}
	}
}
