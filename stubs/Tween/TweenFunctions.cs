// Stands in for the easing-function library TweenFunctions (Robert Penner's equations): each
// function eases from start to end as value goes from 0 to 1.
using UnityEngine;

public static class TweenFunctions
{
	public static float easeOutQuad(float start, float end, float value)
	{
		end -= start;
		return -end * value * (value - 2f) + start;
	}

	public static float easeInOutQuad(float start, float end, float value)
	{
		value *= 2f;
		end -= start;
		if (value < 1f)
			return end * 0.5f * value * value + start;
		value--;
		return -end * 0.5f * (value * (value - 2f) - 1f) + start;
	}

	public static float easeOutElastic(float start, float end, float value)
	{
		if (value == 0f)
			return start;
		if (value == 1f)
			return end;
		const float period = 0.3f;
		float shift = period / 4f;
		return (end - start) * Mathf.Pow(2f, -10f * value) * Mathf.Sin((value - shift) * (2f * Mathf.PI) / period) + end;
	}
}
