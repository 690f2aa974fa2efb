// Stands in for the Advanced Inspector editor plug-in's [DisplayAsParent] attribute.
using System;

namespace Inspector
{
	public class DisplayAsParentAttribute : Attribute
	{
	}
}
