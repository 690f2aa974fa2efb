// Stands in for the Advanced Inspector editor plug-in's [Expandable] attribute.
using System;

namespace Inspector
{
	public class ExpandableAttribute : Attribute
	{
		public bool Expandable;

		public ExpandableAttribute(bool expandable)
		{
			Expandable = expandable;
		}
	}
}
