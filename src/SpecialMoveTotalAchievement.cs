/*
 * Counts special activations of any id across battles, hooked at each combat start and unhooked at
 * each end, with Progress as the share of numberOfSpecialMoves.
 */
using Social;
using Inspector;

public class SpecialMoveTotalAchievement : AchievementBase
{
    [Inspect]
    public int numberOfSpecialMoves;

    private int specialCount;

    public override void Start()
    {
        // The cast truncates the restored count; 50% of 4 gives 2.
        specialCount = (int)((Progress / 100f) * numberOfSpecialMoves);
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
        specialCount++;
        Progress = ((float)specialCount / (float)numberOfSpecialMoves) * 100;
        // At exactly 100 the handler is removed before the battle ends.
        if (Progress == 100)
            Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated -= OnSpecialMove;
    }
}
