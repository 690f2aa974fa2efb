// Stands in for the Advanced Inspector editor plug-in's [RangeValue] attribute.
using System;

namespace Inspector
{
	public class RangeValueAttribute : Attribute
	{
		public float Min;
		public float Max;

		public RangeValueAttribute(float min, float max)
		{
			Min = min;
			Max = max;
		}
	}
}
