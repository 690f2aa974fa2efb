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
		public HelpType Type;
		public string Message;

		public HelpAttribute(HelpType type, string message)
		{
			Type = type;
			Message = message;
		}
	}
}
