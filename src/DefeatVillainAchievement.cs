/*
 * Counts wins against an enemy whose head id equals vilainId, with Progress as the share of
 * battleToWin; for example 2 of 4 gives 50.
 */
using Social;
using Inspector;
using UnityEngine;

public class DefeatVillainAchievement : AchievementBase {

    [Inspect]
    public int vilainId;

    [Inspect]
    public int battleToWin;

    private int win;

    public override void Start()
    {
        // Restores the wins from saved Progress. For example, 33.3% of 3 gives 1.
        win = Mathf.RoundToInt(Progress / 100f * battleToWin);
        CombatManager.OnCombatWon += OnCombatWon;
    }

    /// <summary>
    /// Wins against any other enemy leave the count unchanged.
    /// </summary>
    public void OnCombatWon()
    {
        if (Manager<CombatManager>.Instance.enemyHero.MashDef.headId == vilainId)
        {
            win++;
            Progress = (float)win / (float)battleToWin * 100;
        }
    }
}
