// Stands in for the Advanced Inspector editor plug-in's [Restrict] attribute.
using System;

namespace Inspector
{
	public class RestrictAttribute : Attribute
	{
		public RestrictAttribute(string methodName)
		{
		}
	}
}
