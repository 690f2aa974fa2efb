using UnityEngine;

namespace Data.CombatData
{
	/// <summary>
	/// The game-wide combat settings asset.
	/// </summary>
	public class GameSettings : ScriptableObject
	{
	}
}
