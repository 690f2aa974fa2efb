using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scroll texture.
/// </summary>
public class ScrollTexture : MonoBehaviour
{
    /// <summary>
    /// The target material.
    /// </summary>
    public Material TargetMaterial;

    /// <summary>
    /// The name of the texture.
    /// </summary>
    public List<string> TextureNames = new List<string>();

    /// <summary>
    /// The speed.
    /// </summary>
    public List<Vector2> Speeds = new List<Vector2>();
	
	// Update is called once per frame
	void Update ()
    {
        // Each texture name needs a matching entry in Speeds at the same index; a shorter Speeds
        // list throws.
        for (int i = 0; i < TextureNames.Count; ++i )
        {
            // The offset is derived from total elapsed time, so it does not drift with frame rate.
            TargetMaterial.SetTextureOffset(TextureNames[i], new Vector2(Time.time * Speeds[i].x, Time.time * Speeds[i].y));
        }
	}
}
