using System;
using FX;

/// <summary>
/// An item's effect on the fight: its modifiers hold for turnCount turns; the effects play on the
/// fighter who uses it (source) and on the one it affects (target).
/// </summary>
[Serializable]
public class CombatEffect
{
	public enum TargetType
	{
		Player,
		Opponent,
	}

	public TargetType source = TargetType.Player;
	public TargetType target = TargetType.Opponent;
	public int turnCount = 1;
	public CombatModifiers combatModifiers = new CombatModifiers();
	public FXDefinition sourceFX;
	public FXDefinition targetFX;
}
