using System;

/// <summary>
/// Adjustments that active combat effects make to the fight; they add up.
/// </summary>
[Serializable]
public class CombatModifiers
{
	public float defenseQTESpeedModifier;

	public void Reset()
	{
		defenseQTESpeedModifier = 0f;
	}

	public static CombatModifiers operator +(CombatModifiers a, CombatModifiers b)
	{
		CombatModifiers sum = new CombatModifiers();
		sum.defenseQTESpeedModifier = a.defenseQTESpeedModifier + b.defenseQTESpeedModifier;
		return sum;
	}
}
