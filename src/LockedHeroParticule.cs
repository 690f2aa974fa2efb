/*
 * Plays the lockedHeroLoop sound on this transform while the object is enabled, then stops and
 * drops it on disable.
 */
using UnityEngine;

public class LockedHeroParticule : MonoBehaviour
{
    public Audio.AudioItem lockedHeroLoop;
    private Audio.AudioObject loopSound;

    void OnEnable()
    {
        loopSound = Audio.AudioManager.Play(lockedHeroLoop, transform);

    }

    private void OnDisable()
    {
        if(loopSound != null)
        {
            loopSound.Stop();
            loopSound = null;
        }
    }
}
