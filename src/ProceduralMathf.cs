/*
 * Turns t, through a sine, into a repeatable pseudo-random value from min up to max.
 */
using UnityEngine;

public static class ProceduralMathf  {
	
     public static float SeededRandom(float min, float max, float t)
    {
         float s = Mathf.Abs(Mathf.Sin(t * 321.32f))%1;
         float range= max- min;
         s *= range;
         s += min;
         return (s);
    }

}
