/*
 * Counts, across battles, the special moves whose id equals heroID, and sets Progress to that
 * count over numberOfSpecialMoves.
 */
using Social;
using Inspector;
using UnityEngine;

public class HeroSpecialMoveTotalAchievement : AchievementBase
{
    [Inspect]
    public int heroID;

    [Inspect]
    public int numberOfSpecialMoves;

    private int specialCount;

    public override void Start()
    {
        // Rebuilds the count from saved Progress and rounds. For example, 33.3% of 3 gives 0.99,
        // which becomes 1.
        specialCount = Mathf.RoundToInt((Progress / 100f) * numberOfSpecialMoves);
        // The HUD handler is added at each combat start and removed at each end, so only specials
        // made during combat count.
        CombatManager.OnCombatStart += BattleStart;
        CombatManager.OnCombatLost += OnBattleEnd;
        CombatManager.OnCombatWon += OnBattleEnd;
    }

    private void OnBattleEnd()
    {
        Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated -= OnSpecialMove;
    }

    public void BattleStart()
    {
        Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated += OnSpecialMove;
    }

    public void OnSpecialMove(int specialMoveID)
    {
        if (specialMoveID == heroID)
        {
            specialCount++;
            // For example 2 of 4 gives 50. At exactly 100 the handler is removed early.
            Progress = ((float)specialCount / (float)numberOfSpecialMoves) * 100;
            if (Progress == 100)
                Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated -= OnSpecialMove;
        }
    }
}
