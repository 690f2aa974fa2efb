/*
 * Draws a stat as three bars sized from fractions of maxBarWidth. SetPercent marks the change
 * straight away, the increase bar for a rise or the decrease bar for a fall. Then
 * TransitionStatistic waits half a second and moves all three bars to the target over one second,
 * clearing the extra bars at the end. FreezePercentChange shows the same marked state with no
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class StatDisplay : MonoBehaviour
{

    [SerializeField]
    RectTransform decreaseBar;
    [SerializeField]
    RectTransform increaseBar;
    [SerializeField]
    RectTransform normalBar;

    [SerializeField]
    int barHeight;
    [SerializeField]
    int maxBarWidth;

    [HideInInspector]
    float normalPercentToReach;
    Coroutine percentCoroutine;

    float decreasePercent;
    float increasePercent;
    float normalPercent;
    /// <summary>
    /// True while TransitionStatistic runs, so SetPercent keeps the bars already in motion instead
    /// of resetting them.
    /// </summary>
    bool transitioning = false;

    public float DecreasePercent
    {
        get
        {
            return decreasePercent;
        }
        set
        {
            decreasePercent = value;
            // Width is maxBarWidth times the fraction; with maxBarWidth 300, a value of 0.5 gives
            // 150.
            decreaseBar.sizeDelta = new Vector2(maxBarWidth * decreasePercent, barHeight);
        }
    }

    public float IncreasePercent
    {
        get
        {
            return increasePercent;
        }
        set
        {
            increasePercent = value;
            increaseBar.sizeDelta = new Vector2(maxBarWidth * increasePercent, barHeight);
        }
    }

    public float NormalPercent
    {
        get
        {
            return normalPercent;
        }
        set
        {
            normalPercent = value;
            normalBar.sizeDelta = new Vector2(maxBarWidth * normalPercent, barHeight);
        }
    }

    public void ForcePercent(float percent)
    {
        NormalPercent = percent;
        IncreasePercent = 0;
        DecreasePercent = 0;
    }

    public void FreezePercentChange(float originalPercent, float newPercent)
    {
        NormalPercent = originalPercent;
        IncreasePercent = 0;
        DecreasePercent = 0;

        // increase
        if(newPercent > originalPercent)
        {
            IncreasePercent = newPercent;
        }
        else if(newPercent < originalPercent)
        {
            // For a fall, the decrease bar keeps the old length and the normal bar shrinks; 0.6 to
            // 0.2 gives decrease 0.6 and normal 0.2.
            DecreasePercent = originalPercent;
            NormalPercent = newPercent;
        }
    }

    public void SetPercent(float percent)
    {
        if(!transitioning)
        {
            DecreasePercent = 0;
            IncreasePercent = 0;
        }

        normalPercentToReach = percent;

        if(percentCoroutine != null)
        {
            // Stopping the running transition leaves transitioning true, and the new transition
            // sets it again.
            StopCoroutine(percentCoroutine);
        }

        // increase
        if(percent > NormalPercent)
        {
            // For a rise from 0.4 to 0.7, increase becomes 0.7 and normal stays at 0.4 until the
            // transition moves it.
            DecreasePercent = 0;
            IncreasePercent = percent;
        }
        else if(percent < NormalPercent)
        {
            if(!transitioning)
            {
                // Mid-transition, the decrease bar keeps its animated length instead of jumping
                // back to the old normal value.
                DecreasePercent = NormalPercent;
            }
            IncreasePercent = 0;
            NormalPercent = percent;
        }

        percentCoroutine = StartCoroutine(TransitionStatistic());
    }

    IEnumerator TransitionStatistic()
    {
        float timer = 0;
        float maxTimer = 1f;
        float percent = timer / maxTimer;

        // Starting values are captured once, so each step lerps from them and not from the last
        // frame.
        float decreasePercentOriginal = DecreasePercent;
        float increasePercentOriginal = IncreasePercent;
        float normalPercentOriginal = NormalPercent;

        transitioning = true;
        yield return new WaitForSeconds(0.5f);

        while (timer < maxTimer)
        {
            timer += Time.deltaTime;
            // Clamped so the last step lands on the target exactly even when deltaTime overshoots.
            percent = Mathf.Min(timer / maxTimer, 1);

            // All three bars head to the same target, so at the end they match and only the normal
            // bar remains after the reset.
            DecreasePercent = Mathf.Lerp(decreasePercentOriginal, normalPercentToReach, percent);
            IncreasePercent = Mathf.Lerp(increasePercentOriginal, normalPercentToReach, percent);
            NormalPercent = Mathf.Lerp(normalPercentOriginal, normalPercentToReach, percent);

            yield return new WaitForFixedUpdate();
        }

        DecreasePercent = 0;
        IncreasePercent = 0;

        transitioning = false;
    }
}
