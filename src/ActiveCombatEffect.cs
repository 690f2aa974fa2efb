using UnityEngine;

/// <summary>
/// A combat effect in play, counting the turns begun since it was used: it holds through turnCount
/// of them and is done when the next one begins.
/// </summary>
public class ActiveCombatEffect
{
	public CombatEffect effect;
	public int TurnCount;
	public GameObject sourceFXInstance;
	public GameObject targetFXInstance;

	public ActiveCombatEffect(CombatEffect effect)
	{
		this.effect = effect;
	}

	public CombatEffect.TargetType Source
	{
		get { return effect.source; }
	}

	public CombatEffect.TargetType Target
	{
		get { return effect.target; }
	}

	public bool IsDone
	{
		get { return TurnCount > effect.turnCount; }
	}
}
