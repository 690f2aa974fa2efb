/*
 * Counts wins in which the player hero's head id equals heroId, with Progress as the share of
 * battleToWin; for example 3 of 4 gives 75.
 */
using Social;
using Inspector;
using UnityEngine;

public class WinWithHeroAchievement : AchievementBase{

    [Inspect]
    public int heroId;

    [Inspect]
    public int battleToWin;

    private int win;

    public override void Start()
    {
        // Restores the wins from saved Progress. For example, 33.3% of 3 gives 1.
        win = Mathf.RoundToInt(Progress / 100f * battleToWin);
        CombatManager.OnCombatWon += OnCombatWon;
    }

    public void OnCombatWon()
    {
        // Wins with any other head leave the count unchanged.
        if (Manager<CombatManager>.Instance.playerHero.MashDef.headId == heroId)
        {
            win++;
            Progress = (float)win / (float)battleToWin * 100;
        }
    }


}
