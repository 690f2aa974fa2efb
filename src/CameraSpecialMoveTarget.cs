/*
 * Supplies a camera target on the actor or the target of the current special move. The target is
 * raised 2.5 units and shifted by an offset whose X is mirrored for non-player characters.
 */
using UnityEngine;
using Cameraman;

[Inspector.Descriptor(Name = "Special Move Target")]
[AddComponentMenu("")]
public class CameraSpecialMoveTarget : CameraTarget
{
    [Inspector.Inspect]
    public Space space;

    [Inspector.Inspect]
    public Vector3 offset = Vector3.zero;

    [SerializeField]
    [Inspector.Inspect]
    bool isActor = true;

    public override Vector3 GetPosition()
    {
        Character character = isActor ? Manager<CombatManager>.Instance.specialMoveActor : Manager<CombatManager>.Instance.specialMoveTarget;
        Vector3 position = Vector3.zero;
        if (character != null)
        {
            position = character.transform.position;
            position.y += 2.5f; //bad, I know
        }
        else
        {
            return Vector3.zero;
        }

        Quaternion orientation = Quaternion.identity;
        // With Space.Self the offset turns with the character; with Space.World it stays on the
        // world axes.
        if (space == Space.Self)
        {
            orientation = GetCharacterOrientation();
        }

        Vector3 tempOffset = offset;
        // For example, an offset of (1, 0, 2) becomes (-1, 0, 2) when the character is not the
        // player.
        tempOffset.x = character.isPlayer ? offset.x : -offset.x;

        return position + (orientation * tempOffset);
    }

    public override Quaternion GetOrientation()
    {
        // The same offset vector is also read as Euler angles in degrees and applied on top of the
        // character's rotation.
        return Quaternion.Euler(offset) * GetCharacterOrientation();
    }

    public Quaternion GetCharacterOrientation()
    {
        Character character = isActor ? Manager<CombatManager>.Instance.specialMoveActor : Manager<CombatManager>.Instance.specialMoveTarget;
        if (character != null)
        {
            return character.transform.rotation;
        }

        return Quaternion.identity;
    }
}
