// Stands in for the Advanced Inspector editor plug-in's [CreateDerived] attribute.
using System;

namespace Inspector
{
	public class CreateDerivedAttribute : Attribute
	{
	}
}
