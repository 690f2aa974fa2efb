using Audio;
using UnityEngine;

/// <summary>
/// A fighter's own sounds. Character.PlayCharacterSpecificSound plays them by field name.
/// </summary>
public class CombatCharacterAudio : ScriptableObject
{
	public AudioItem attack1;
	public AudioItem attack2;
	public AudioItem attack3;
	public AudioItem heavyAttack;

	/// <summary>
	/// The field name of an attack sound: the heavy one, or one of the three others at random.
	/// </summary>
	public string GetAttackAudioItem(bool heavy)
	{
		return heavy ? "heavyAttack" : "attack" + Random.Range(1, 4);
	}
}
