// Stands in for the Advanced Inspector editor plug-in's [Help] attribute and its HelpType.
using System;

namespace Inspector
{
	public enum HelpType
	{
		Info
	}

	public class HelpAttribute : Attribute
	{
		public HelpAttribute(HelpType type, string message)
		{
		}
	}
}
