/*
 * Runs a timing minigame of up to three turns. In each turn one group of hammer parts moves back
 * and forth, and a tap or a 3-second timeout stops the group and starts the next one. When all
 * groups are stopped, the parts' scores are summed and capped, shown on the HUD and passed to the
 * callback as a fraction. The parent is destroyed once the result has been shown for two seconds.
 * Update relies on the groups that Begin builds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Thor QTE, where there are points that bounces from one side of the other and player has to press when it's the best timing. Different number of points in each turn.

public class QTEThor : QTE
{
    public GameObject parent;
    public List<QTEThorHammerPart> hammerParts = new List<QTEThorHammerPart>();
    public List<List<QTEThorHammerPart>> partsGroups = new List<List<QTEThorHammerPart>>();
    public Audio.AudioItem successSFX;
    public GameObject successFX;
    public Animator backgroundFX;

    private float initialTime = 3.0f;
    private int[] partPerTurn;
    private int turnCount;
    private float targetPosX;
    private int groupCount;
    private int finalResult;
    private CombatHUDScreen combatHud;
    private bool paused;
    private bool ended;
    private float timer;
    private int[] ThorPartCountPerTurn;

    public override void Begin()
    {
        // Three turns of one part each; turnCount below caps this at the number of hammer parts.
        ThorPartCountPerTurn = new int[3];
        ThorPartCountPerTurn[0] = 1;
        ThorPartCountPerTurn[1] = 1;
        ThorPartCountPerTurn[2] = 1;

        backgroundFX.Play(0);
        timer = initialTime;
        ended = false;
        partPerTurn = ThorPartCountPerTurn;
        // The lesser of turns and parts, e.g. 3 turns with 2 parts gives 2 turns.
        turnCount = partPerTurn.Length <= hammerParts.Count ? partPerTurn.Length : hammerParts.Count;
        combatHud = Manager<CombatManager>.Instance.CombatHud;
        SetPartByTurn();

        // Needs at least one hammer part, or there is no group to start.
        foreach (QTEThorHammerPart part in partsGroups[0])
        {
            part.Move();
        }
    }

    public void Update()
    {
        timer -= Time.deltaTime;
        // A tap, or the 3 s timer running out, stops the current group, until the end.
        if ((Input.GetMouseButtonDown(0) || timer <= 0) && !ended)
        {
            // Reset on every stop, so each group gets its own 3 seconds.
            timer = initialTime;
            OnInput();
        }
    }

    void OnInput()
    {
        Audio.AudioManager.Play(successSFX);
        foreach (QTEThorHammerPart part in partsGroups[groupCount])
        {
            part.Stop();
        }

        // Advances to the next group; once past the last group the game ends instead.
        groupCount++;

        if (groupCount < partsGroups.Count)
        {
            foreach (QTEThorHammerPart part in partsGroups[groupCount])
            {
                part.Move();
            }
        }
        else
        {
            EndGame();
        }
    }

    void EndGame()
    {
        ended = true;
        CalculateResult();
        successFX.SetActive(true);

        foreach (QTEThorHammerPart part in hammerParts)
        {
            part.MoveToOrigin();
        }

        StartCoroutine(WaitAndEndInput());
    }

    void CalculateResult()
    {
        foreach (QTEThorHammerPart part in hammerParts)
        {
            finalResult += part.FinalScore;

            // Checked after each addition, so three parts scoring 33 each give 99, which becomes
            // 100.
            if (finalResult > 98)
            {
                finalResult = 100;
            }
        }
    }

    IEnumerator WaitAndEndInput()
    {
        combatHud.PlaySpecialInputResult(finalResult, new Vector2(0.5f, 0.5f));
        yield return new WaitForSeconds(2.0f);
        // Object.Destroy takes effect at the end of the frame, so the callback below still runs.
        Destroy(parent);

        if (callback != null)
        {
            // E.g. a result of 67 becomes 0.67.
            callback(finalResult / 100.0);
        }
    }

    void SetPartByTurn()
    {
        List<QTEThorHammerPart> tempParts = new List<QTEThorHammerPart>(hammerParts);

        for (int i = 0; i < turnCount; i++)
        {
            List<QTEThorHammerPart> group = new List<QTEThorHammerPart>();

            if (tempParts.Count > 0)
            {
                // Each group shares one random start X taken from its first part's range, and
                // moves toward the other side: a start left of 0 moves right.
                float posX = Random.Range(tempParts[0].minPosX, tempParts[0].maxPosX);
                int direction = posX < 0 ? 1 : -1;

                // Takes up to partPerTurn[i] parts in list order; a group is smaller when the
                // parts run out.
                for (int j = 0; j < partPerTurn[i]; j++)
                {
                    if (tempParts.Count > 0)
                    {
                        tempParts[0].SetInitialPosX(posX, direction);
                        group.Add(tempParts[0]);
                        tempParts.RemoveAt(0);
                    }
                    else
                    {
                        break;
                    }
                }

                partsGroups.Add(group);
            }
        }
    }
}
