/*
 * Polls a static list of QTE results each frame. When every entry succeeded it counts one perfect
 * block, then clears the list so each result set counts only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Social;

public class PerfectBlockAchievement : AchievementBase
{
    [HideInInspector]
    public static List<AttackQteFXResult> qteResult = null;
    public static bool isAchieved = false;
    int perfectBlockCount;
    public int perfectBlockToPerform = 50;

    public override void Start()
    {
        // Restores the count from saved Progress, so 40% of 50 gives 20.
        perfectBlockCount = Mathf.RoundToInt(perfectBlockToPerform * (Progress / 100));
    }

    public override void Update()
    {
        if (qteResult != null)
        {
            bool isPerfectBlock = true;
            for (int i = 0; i < qteResult.Count; i++)
            {
                if (!qteResult[i].success)
                {
                    isPerfectBlock = false;
                    break;
                }
            }
            if (isPerfectBlock)
            {
                perfectBlockCount++;
                // The division is done on integers before rounding; 7 of 50 gives 14.
                Progress = Mathf.RoundToInt((100 * perfectBlockCount) / perfectBlockToPerform);
                if (Progress >= 100)
                    isAchieved = true;
            }

            qteResult = null;
        }
    }
}
