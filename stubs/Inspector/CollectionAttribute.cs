// Stands in for the Advanced Inspector editor plug-in's [Collection] attribute.
using System;

namespace Inspector
{
	public class CollectionAttribute : Attribute
	{
		public CollectionAttribute(int size)
		{
		}
	}
}
