/*
 * A QTE circle shrinks from its starting scale toward zero while the player tries to press inside
 * a window around the target scale. SetQTE, SetTolerance and SetTargetScale must be called before
 * Run, since the coroutine reads them every frame. Results go back through qte.OnCircleResult,
 * either from OnInput or automatically when the circle shrinks past the window.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// A simple class that shrinks a circle over time.
/// Used for QTE.
/// </summary>
public class TimingCircle : MonoBehaviour
{
    private QTEHulk qte;
    private float targetScale;
    private float tolerance;
    private CombatHUDScreen combatHud;
    private bool circleReachedTarget;

    public void Run()
    {
        gameObject.SetActive(true);
        combatHud = Manager<CombatManager>.Instance.CombatHud;
        StartCoroutine("RunCoroutine");
    }

    private IEnumerator RunCoroutine()
    {
        Vector3 initialScale = transform.localScale;
        float progress = 0;

        // Progress grows by deltaTime * multiplier / 2.3 and stops at 0.9, so at multiplier 1 the
        // circle runs about 2.07 unpaused seconds and ends at 10% of its starting scale.
        while (progress < 0.9f)
        {
            if (qte.IsPaused())
            {
                yield return null;
                continue;
            }

            progress += Time.deltaTime * qte.GetTimeMultiplier() / 2.3f;
            transform.localScale = Vector3.Lerp(initialScale, Vector3.zero, progress);
            // With a starting x scale of 1, target 0.3 and tolerance 0.05, the window is scale
            // 0.25 to 0.35, reached at progress 0.65 to 0.75.
            bool success = Mathf.Abs(transform.localScale.x - targetScale) <= tolerance;

            if (success)
            {
                if (!circleReachedTarget)
                {
                    circleReachedTarget = true;
                    qte.ShowCueOutline();
                    GameAction.DispatchEvent("TargetZoneReached");
                }
            }
            else if (circleReachedTarget)
            {
                combatHud.PlayFeedback(1, Manager<CombatManager>.Instance.missed);
                qte.HideCueOutline();
                qte.OnCircleResult(false); // automatically missed
            }

            yield return null;
        }
    }

    public void OnInput()
    {
        // Input outside the window, before or after it, is reported as too soon.
        bool success = Mathf.Abs(transform.localScale.x - targetScale) <= tolerance;

        if (success)
        {
            combatHud.PlayFeedback(2, Manager<CombatManager>.Instance.perfect);
        }
        else
            combatHud.PlayFeedback(0, Manager<CombatManager>.Instance.tooSoon);

        if (circleReachedTarget)
            qte.HideCueOutline();

        // depending on result, decide if qte will advance
        qte.OnCircleResult(success);
    }

    public void reset()
    {
        circleReachedTarget = false;
        gameObject.SetActive(false);
        // Stopping by name works because Run started the coroutine by the same name.
        StopCoroutine("RunCoroutine");
    }

    public void SetQTE(QTEHulk qte)
    {
        this.qte = qte;
    }

    public void SetTolerance(float tolerance)
    {
        this.tolerance = tolerance;
    }

    public void SetTargetScale(float targetScale)
    {
        this.targetScale = targetScale;
    }

    private void OnDestroy()
    {
        qte = null;
        combatHud = null;
        StopCoroutine("RunCoroutine");
    }
}
