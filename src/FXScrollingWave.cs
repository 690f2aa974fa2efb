using UnityEngine;

/// <summary>
/// FX scrolling wave.
/// </summary>
public class FXScrollingWave : MonoBehaviour
{
    /// <summary>
    /// The M r.
    /// </summary>
    private MeshRenderer MR;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
    }
}
