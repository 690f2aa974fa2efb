/*
 * Moves one hammer part back and forth along X between minPosX and maxPosX, tweened with
 * TweenFunctions.easeInOutQuad, and scores where it is stopped. The score is highest at x = 0 and
 * falls linearly to 0 at either bound, out of 33.
 */
using System.Collections;
using UnityEngine;

public class QTEThorHammerPart : MonoBehaviour
{
    public float minPosX;
    public float maxPosX;
    public int dir; // 1 = right -1 = left
    public GameObject successFX;
    public Renderer hammerRenderer;

    private float speedMultiplier;
    private float offset = 0.2f;
    private Vector3 finalPos;

    public Vector3 FinalPos
    {
        get { return finalPos; }
    }

    private int finalScore;

    public int FinalScore
    {
        get { return finalScore; }
    }

    void Awake()
    {
        // Hidden until Move starts it.
        hammerRenderer.enabled = false;
    }

    public void SetInitialPosX(float posX, int direction)
    {
        transform.position = new Vector3(posX, transform.position.y, transform.position.z);
        dir = direction;
    }

    public void Move()
    {
        hammerRenderer.enabled = true;
        speedMultiplier = Manager<CombatManager>.Instance.CombatSettings.ThorHammerSpeedMultiplier;

        // A dir of 0 counts as rightward.
        if (dir >= 0)
        {
            StartCoroutine(MoveToRight());
        }
        else
        {
            StartCoroutine(MoveToLeft());
        }
    }

    public void MoveToOrigin()
    {
        transform.position = new Vector3(0, transform.position.y, transform.position.z);
    }

    public void Stop()
    {
        StopAllCoroutines();
        successFX.SetActive(true);
        finalPos = transform.position;
        // Fraction of the distance from the bound back to 0: with maxPosX 2 and x 1, (2 - 1) / 2 *
        // 33 = 16.5, which rounds up to 17; at x = 0 the result is 33.
        float ratio = finalPos.x > 0 ? ((maxPosX - finalPos.x)/maxPosX)*33 : (((finalPos.x - minPosX)/minPosX)*33);
        float resultFloat = Mathf.Abs(ratio);
        finalScore = Mathf.CeilToInt(resultFloat);

        // Keeps each part's score at 33 or less.
        if (finalScore > 33)
        {
            finalScore = 33;
        }
    }

    private IEnumerator MoveToLeft()
    {
        Vector3 initialPos = transform.position;
        float t = 0.0f;

        // Turns around 0.2 units short of the bound and starts the opposite tween from the current
        // position, so the part keeps bouncing until Stop ends all coroutines.
        while (transform.position.x > minPosX + offset)
        {
            // Tween time advances by speedMultiplier per second.
            t += Time.deltaTime*speedMultiplier;
            float posX = TweenFunctions.easeInOutQuad(initialPos.x, minPosX, t);
            transform.position = new Vector3(posX, transform.position.y, transform.position.z);
            yield return null;
        }

        StartCoroutine(MoveToRight());
    }

    private IEnumerator MoveToRight()
    {
        Vector3 initialPos = transform.position;
        float t = 0.0f;

        while (transform.position.x < maxPosX - offset)
        {
            t += Time.deltaTime*speedMultiplier;
            float posX = TweenFunctions.easeInOutQuad(initialPos.x, maxPosX, t);
            transform.position = new Vector3(posX, transform.position.y, transform.position.z);
            yield return null;
        }

        StartCoroutine(MoveToLeft());
    }
}
