/*
 * Supplies a camera target that follows either the player hero or the enemy hero, as chosen by
 * isPlayer, and reads the combat manager on every call.
 */
using UnityEngine;
using Cameraman;

[AddComponentMenu("")]
[Inspector.Descriptor(Name = "Character Target")]
public class CameraCharacterTarget : CameraTarget
{
    [SerializeField]
    [Inspector.Inspect]    
    bool isPlayer;

    public override Vector3 GetPosition()
    {
        Character character = isPlayer ? Manager<CombatManager>.Instance.playerHero : Manager<CombatManager>.Instance.enemyHero;
        if (character != null)
        {
            Vector3 position = character.transform.position;
            position.y += 2.5f; //bad, I know
            return position;
        }
        // With no hero in place the target falls back to the world origin, and GetOrientation
        // falls back to the identity rotation in the same way.
        return Vector3.zero;
    }

    public override Quaternion GetOrientation()
    {
        Character character = isPlayer ? Manager<CombatManager>.Instance.playerHero : Manager<CombatManager>.Instance.enemyHero;
        if (character != null)
        {
            return character.transform.rotation;
        }
        return Quaternion.identity;
    }
}
