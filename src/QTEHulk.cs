/*
 * Runs a rhythm tap sequence. Begin hides the pooled circles, picks random RhythmQTEData, and
 * starts SpawnCircles, which pulls a circle from the pool after each wait. Clicks go to the oldest
 * active circle, which reports back through OnCircleResult; that method returns the circle to the
 * pool and, once all circles have spawned and resolved, starts WaitAndEndInput. The end shows the
 * percentage, waits two seconds, passes the success fraction to the callback and destroys Parent.
 */
using System.Collections.Generic;
using UnityEngine;


public class QTEHulk : QTE {
    public List<GameObject> timingCirclePool;

    public  float targetScale = 0.1103f;
    private const float INITIAL_SCALE = 0.25f;

    public Camera QTECam;
    public GameObject visual;
    public GameObject cueOutline;
    public GameObject Parent;

    private bool Paused;
    List<TimingCircle> currentCircleList = new List<TimingCircle>();
    private CombatHUDScreen combatHud;
    private int successCount;

    public Audio.AudioItem successSFX;
    public Audio.AudioItem failSFX;
    private bool inputLocked;
    private bool allInputsDone;
    public float tolerance = 0.01124f;

    RhythmQTEData qteData;
    int nbInput;
    int nextInputIndex;

    /// <summary>
    /// Counts ShowCueOutline calls not yet matched by a HideCueOutline, so overlapping circles keep
    /// the outline shown until the last one hides it.
    /// </summary>
    private float showCueOutlineCount;
    
    float TimeMultiplier = 1.0f;


    public override void Begin()
    {
        for(int i = 0; i < timingCirclePool.Count; i++)
        {
            timingCirclePool[i].gameObject.SetActive(false);
        }

        qteData = Manager<CombatManager>.Instance.GetRandomRhythmQTEData();
        nbInput = qteData.InputTime.Count;
        combatHud = Manager<CombatManager>.Instance.CombatHud;
        cueOutline.SetActive(false);

        StartCoroutine("SpawnCircles");
    }

    /// <summary>
    /// Each InputTime entry is waited after the previous spawn, so entries are gaps, not absolute
    /// times: entries 1 and 0.5 spawn circles at 1 s and 1.5 s. Under Slow, a 1 s gap takes about
    /// 13.3 s.
    /// </summary>
    System.Collections.IEnumerator SpawnCircles()
    {
        while(nextInputIndex < nbInput)
        {
            float delay = qteData.InputTime[nextInputIndex];
            while (delay > 0)
            {
                if(!Paused)
                    delay -= Time.deltaTime * TimeMultiplier;

                yield return null;
            }
            //SpawnCircle
            SpawnCircle();
            nextInputIndex++;
        }
    }

    public void ShowCueOutline()
    {
        showCueOutlineCount++;
        cueOutline.SetActive(true);
    }
    public void HideCueOutline()
    {
        showCueOutlineCount--;
        // Clamped at zero so that an extra hide cannot cancel out a later show.
        showCueOutlineCount = showCueOutlineCount < 0 ? 0 : showCueOutlineCount;
        if (showCueOutlineCount == 0)
        {
            cueOutline.SetActive(false);
        }
    }

    void SpawnCircle()
    {
        // Takes the front of the pool, so the pool needs as many circles as can be active at once.
        GameObject newObject = timingCirclePool[0];
        timingCirclePool.RemoveAt(0);

        newObject.transform.localScale = new Vector3(INITIAL_SCALE, INITIAL_SCALE, INITIAL_SCALE);
        TimingCircle newCircle = newObject.GetComponent<TimingCircle>();
        newCircle.SetQTE(this);
        newCircle.SetTolerance(tolerance);
        newCircle.SetTargetScale(targetScale);
        newCircle.Run();
        currentCircleList.Add(newCircle);


    }

    // Update is called once per frame
    public void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            OnInput();
        }
    }

    public void Pause()
    {
        Paused = true;
    }

    public void Resume()
    {
        Paused = false;
        // Also undoes any Slow, since the multiplier goes back to 1.
        TimeMultiplier = 1.0f;
    }

    public float GetTimeMultiplier()
    {
        return TimeMultiplier;
    }

    public bool IsPaused()
    {
        return Paused;
    }

    public void Slow()
    {
        TimeMultiplier = .075f;
    }

    void OnInput()
    {
        if (inputLocked||allInputsDone)
            return;

        if(currentCircleList.Count!=0)
        {
            // Only the front circle gets the click, matching OnCircleResult, which always removes
            // the front circle.
            var currentCircle = currentCircleList[0]; 
            currentCircle.OnInput();
        }
    }

    public void OnCircleResult(bool success)
    {
        GameAction.DispatchEvent("HulkInputDone");

        //Play animation
        if (success)
        {
            successCount++;
            Audio.AudioManager.Play(successSFX);
            visual.GetComponent<Animator>().SetTrigger("Success");
        }
        else
        {
            Audio.AudioManager.Play(failSFX);
           visual.GetComponent<Animator>().SetTrigger("Fail");
        }

        // Assumes the result belongs to the front circle; it is reset and added to the end of the
        // pool for reuse.
        TimingCircle currentCircle = currentCircleList[0];
        currentCircle.reset();
        timingCirclePool.Add(currentCircle.gameObject);
        currentCircleList.RemoveAt(0);

        //On to the next

        if (currentCircleList.Count == 0 && nbInput == nextInputIndex)
        {
            // Also checks that every input has spawned, so an empty list between spawns does not
            // end the sequence early.
            StartCoroutine(WaitAndEndInput());
        }
    }

    System.Collections.IEnumerator WaitAndEndInput()
    {
        // Example: 3 of 4 hits shows 75 on the HUD and passes 0.75 to the callback.
        int result = Mathf.RoundToInt(100f * (successCount / (float)nbInput));
        combatHud.PlaySpecialInputResult(result, new Vector2(.5f,.5f));

        cueOutline.SetActive(false);

        yield return new WaitForSeconds(2f);

        if (callback != null)
            callback((successCount / (float)nbInput));

        Destroy(Parent);
    }

    public Camera GetCamera()
    {
        return QTECam;
    }

    Vector2 GetFeedbackPosition(Transform transform)
    {
        Vector3 circlesScreenPos = Camera.main.WorldToScreenPoint(transform.position);
        Vector2 result = new Vector2();

        result.x = ((int)circlesScreenPos.x);
        // Moves the origin to the top left and shifts down by 10% of the screen height: at height
        // 1080 and screen y 800, y becomes 1080 - 800 + 108 = 388.
        result.y = Screen.height - (int)circlesScreenPos.y + (int)(Screen.height * 0.1f);

        return result;
    }

    public void LockInputs()
    {
        inputLocked = true;
    }

    public void ResumeInput()
    {
        inputLocked = false;
    }

    void OnDestroy()
    {
        timingCirclePool.Clear();
        currentCircleList.Clear();
    }
}
