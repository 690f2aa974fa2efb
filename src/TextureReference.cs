using UnityEngine;

/// <summary>
/// A texture by its Resources path.
/// </summary>
[System.Serializable]
public class TextureReference : UWeakReference<Texture2D>
{
}
