using UnityEngine;

/// <summary>
/// An animator override controller by its Resources path.
/// </summary>
[System.Serializable]
public class AnimatorOverrideControllerReference : UWeakReference<AnimatorOverrideController>
{
}
