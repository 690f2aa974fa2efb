// Stands in for the Advanced Inspector editor plug-in's [IgnoreBase] attribute.
using System;

namespace Inspector
{
	public class IgnoreBaseAttribute : Attribute
	{
	}
}
