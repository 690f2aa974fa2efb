/*
 * Runs a fight-start countdown: the object hides itself on Awake, StartCountDown reactivates it
 * and fires the animator's Begin trigger, and the public methods play each cue's audio.
 */
using UnityEngine;
using Audio;

public class FightBeginCountdown : MonoBehaviour 
{
    public Animator animator;

    public AudioItem three;
    public AudioItem two;
    public AudioItem one;
    public AudioItem smash;

    public event System.Action onCountdownDone;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void StartCountDown()
    {
        gameObject.SetActive(true);
        animator.SetTrigger("Begin");
    }
    public void PlayThree()
    {
        AudioManager.Play(three);
    }
    public void PlayTwo()
    {
        AudioManager.Play(two);
    }
    public void PlayOne()
    {
        AudioManager.Play(one);
    }
    public void CountdownDone()
    {
        // Subscribers are notified before the smash cue plays; with none subscribed, only the
        // sound plays.
        if (onCountdownDone != null)
        {
            onCountdownDone();
        }
        AudioManager.Play(smash);
    }
}
