// Stands in for the Advanced Inspector editor plug-in's [ReadOnly] attribute.
using System;

namespace Inspector
{
	public class ReadOnlyAttribute : Attribute
	{
	}
}
