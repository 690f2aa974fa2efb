// Stands in for the Advanced Inspector editor plug-in's [AdvancedInspector] attribute.
using System;

namespace Inspector
{
	public class AdvancedInspectorAttribute : Attribute
	{
		public bool InspectDefaultItems;
	}
}
