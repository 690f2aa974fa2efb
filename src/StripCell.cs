using UnityEngine;
using Audio;

/// <summary>
/// One comic cell; its animation must call AnimationEnded so the page can reveal the next cell.
/// </summary>
public class StripCell : MonoBehaviour
{
    /// <summary>
    /// Occurs when cell animation ended.
    /// </summary>
    public event System.Action OnCellAnimationEnded;

    public void OnEnable()
    {
        // Plays each time the cell is activated, so each revealed cell has its own sound.
        AudioManager.Play(Manager<ReferenceManager>.Instance.sfxComicStrip);
    }

    /// <summary>
    /// Animations the ended.
    /// </summary>
    public void AnimationEnded()
    {
        if (OnCellAnimationEnded != null)
        {
            OnCellAnimationEnded();
        }
    }
}
