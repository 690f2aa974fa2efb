/*
 * Asset describing one photo booth background: id, lock flag, texture and localized texts.
 */
using UnityEngine;
using Localization;

public class PhotoBoothBGData : ScriptableObject
{
    public int id;
    public bool locked;

    public TextureReference textureRef;

    public TextID title;
    public TextID description;
}
