/*
 * Copies the static hasWin flag into Progress as 100 or 0 each frame, before the base update.
 */
using UnityEngine;
using Social;

public class WinAchievement : AchievementBase {
    public static bool hasWin = false;

    public override void Update()
    {
        if (hasWin)
        {
            Progress = 100;
        }
        else
        {
            Progress = 0;
        }
        base.Update();
    }
}
