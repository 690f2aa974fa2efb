/*
 * Asset describing one photo booth pose: id, lock flag, localized texts, bone helper and
 * attachment.
 */
using UnityEngine;
using Localization;

public class PhotoBoothPoseData : ScriptableObject
{
    public int id;
    public bool locked ;

    public TextID title;
    public TextID description;

    public CharacterBone boneHelper;

    public GameObjectRef Attachement;
}
