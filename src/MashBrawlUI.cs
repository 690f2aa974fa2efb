/*
 * Runs a timed tug-of-war meter shown by a rotating arrow. StartMashBrawl resets state and plays
 * the In animation. OnInDone then starts RunMashBrawl, which pushes the success percentage up for
 * 5 s, while each button release pulls it down by 7. The brawl ends at time-out or when the
 * percentage hits 0, firing onMashBrawlDone and the Out animation, after which OnOutDone hides the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MashBrawlUI : MonoBehaviour
{
    public Image arrow;
    public RectTransform mashBrawlButton;
    public Animator animator;

    public event System.Action<bool> onMashBrawlDone;

    private float totalTime = 5f;
    private float pullCDTime = 50f;
    private float pullCDleft;

    private float timeDone = 0;
    private float minEnemyPull = 1f;
    private float maxEnemyPull;
    private float mashBrawlSuccessPercentage;

    private bool brawlDone = false;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void StartMashBrawl(float difficulty)
    {
        brawlDone = false;
        minEnemyPull = 1f;
        pullCDTime = 0.05f;
        pullCDleft = 0;
        timeDone = 0;
        totalTime = 5f;
        maxEnemyPull = difficulty;

        mashBrawlSuccessPercentage = 50;
        arrow.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
        gameObject.SetActive(true);
        animator.SetTrigger("In");
    }

    public void OnInDone()
    {
        StartCoroutine(RunMashBrawl());
    }

    IEnumerator RunMashBrawl()
    {
        while(timeDone < totalTime )
        {
            pullCDleft -= Time.deltaTime;
            timeDone += Time.deltaTime;
            if (pullCDleft <= 0)
            {
                float halfTotal = totalTime * 0.5f;
                float ratio;
                if(timeDone <= halfTotal)
                {
                    ratio = timeDone / halfTotal;
                }
                else
                {
                    ratio = 1 - (timeDone - halfTotal) / halfTotal;
                }
                // ratio climbs from 0 to 1 over the first 2.5 s and falls back to 0 by 5 s, so
                // pulls are strongest mid-brawl. With difficulty 3, at 1.25 s the ratio is 0.5 and
                // each pull adds 2.
                float increment = Mathf.Lerp(minEnemyPull, maxEnemyPull, ratio);
                mashBrawlSuccessPercentage += increment;
                mashBrawlSuccessPercentage = mashBrawlSuccessPercentage > 100f ? 100f : mashBrawlSuccessPercentage;
                // There is at most one pull per frame, every 0.05 s or longer.
                pullCDleft = pullCDTime;
            }
            float successRatio = mashBrawlSuccessPercentage / 100f;
            // 50% points the arrow at 0°, 100% at -90° and 0% at 90°.
            float angle = 180 * (1 - successRatio) - 90;
            arrow.GetComponent<RectTransform>().rotation = Quaternion.Euler(0f, 0f, angle);

            yield return null;
        }

        OnMashBrawlEnd();
    }

    public void OnMashButtonDown()
    {
        if(!brawlDone)
        {
            mashBrawlButton.localScale = new Vector3(0.925f, 0.925f, 0.925f);
        }
    }

    public void OnMashButtonUp()
    {
        if(!brawlDone)
        {
            mashBrawlSuccessPercentage -= 7f;
            mashBrawlSuccessPercentage = mashBrawlSuccessPercentage < 0f ? 0f : mashBrawlSuccessPercentage;
            mashBrawlButton.localScale = new Vector3(1, 1, 1);
            if(mashBrawlSuccessPercentage == 0)
            {
                // Stopping RunMashBrawl keeps it from ending the brawl a second time.
                StopAllCoroutines();
                OnMashBrawlEnd();
            }
        }     
    }

    void OnMashBrawlEnd()
    {
        brawlDone = true;
        if (onMashBrawlDone != null)
        {
            // The argument is true when the percentage is at or below 50.
            onMashBrawlDone(mashBrawlSuccessPercentage <= 50);
        }
        animator.SetTrigger("Out");
    }

    public void OnOutDone()
    {
        gameObject.SetActive(false);
    }
}
