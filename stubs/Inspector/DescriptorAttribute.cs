// Stands in for the Advanced Inspector editor plug-in's [Descriptor] attribute.
using System;

namespace Inspector
{
	public class DescriptorAttribute : Attribute
	{
		public string Name;
		public string Description;

		public DescriptorAttribute()
		{
		}

		public DescriptorAttribute(string name, string description)
		{
			Name = name;
			Description = description;
		}
	}
}
