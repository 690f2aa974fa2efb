/*
 * Aims the camera at a named bone of the special move's target, found as the child transform whose
 * name matches the wantedBone enum value.
 */
using UnityEngine;
using Cameraman;

[Inspector.Descriptor(Name = "Special Move Target Bone")]
[AddComponentMenu("")]
public class CameraSpecialMoveTargetBone : CameraTarget
{
    [Inspector.Inspect]
    public CharacterBone wantedBone = CharacterBone.None;

    /// <summary>
    /// This field is static, so setting it mirrors every instance at once.
    /// </summary>
    public static bool NeedsMirror = false;

    public override Vector3 GetPosition()
    {
        Character character = Manager<CombatManager>.Instance.specialMoveTarget;
        Vector3 position = character.transform.FindChild(wantedBone.ToString()).position;

        if (NeedsMirror)
        {
            // Reflects z across bottomLeftPos.z: with z at 5 and bottomLeftPos.z at 1, z becomes
            // -3.
            position.z -= 2f * (position.z - Manager<CombatManager>.Instance.bottomLeftPos.z);
        }

        return position;
    }

    public override Quaternion GetOrientation()
    {
        Character character = Manager<CombatManager>.Instance.specialMoveTarget;
        Transform boneTransform = character.transform.FindChild(wantedBone.ToString());
        // Looks opposite to the bone's forward axis. The mirrored branch flips the z of that
        // direction to match the mirrored position.
        Quaternion orientation = Quaternion.LookRotation(-boneTransform.transform.forward, Vector3.up);

        if (NeedsMirror)
        {
            Vector3 dir = (orientation * Vector3.forward);
            dir.z *= -1;
            return Quaternion.LookRotation(dir, Vector3.up);
        }

        return orientation;
    }
}
