/*
 * Counts consecutive wins, resets on a loss, and each frame sets Progress to 100 or 0 depending on
 * whether the streak reaches winCountGoal.
 */
using Social;
using Inspector;

public class WinInARowAchievement : AchievementBase {

    [Inspect]
    public int winCountGoal;

    private int winCount;

    public override void Start()
    {
        CombatManager.OnCombatWon += AddWin;
        CombatManager.OnCombatLost += ResetWinCount;
        base.Start();
    }

    public override void Update()
    {
        // With a goal of 3, the sequence win, win, loss, win leaves a streak of 1 and Progress 0.
        if (winCount >= winCountGoal)
        {
            Progress = 100;
        }
        else
        {
            Progress = 0;
        }
        base.Update();
    }

    public void AddWin()
    {
        winCount++;
    }

    public void ResetWinCount()
    {
        winCount = 0;
    }

}
