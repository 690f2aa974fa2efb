/*
 * Counts special activations of any id during one battle and completes when a battle ends with at
 * least numberOfSpecialMoves of them.
 */
using Social;
using Inspector;

/// <summary>
/// Record the given number of special moves in the same battle to complete achievment
/// </summary>
public class SpecialMovePerBattleAchievement : AchievementBase
{
    [Inspect]
    public int numberOfSpecialMoves;

    private int specialCount;

    public override void Start()
    {
        CombatManager.OnCombatStart += BattleStart;
        CombatManager.OnCombatLost += OnBattleEnd;
        CombatManager.OnCombatWon += OnBattleEnd;
    }

    public void BattleStart()
    {
        Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated += OnSpecialMove;
    }

    public void OnSpecialMove(int specialMoveID)
    {
        specialCount++;
    }

    public void OnBattleEnd()
    {
        // Unhooks before checking. A short battle resets the count to zero, so with a goal of 3,
        // two specials in each of two battles never complete it.
        Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated -= OnSpecialMove;
        if (specialCount >= numberOfSpecialMoves)
        {
            Progress = 100;
        }
        else
        {
            specialCount = 0;
        }

    }

}
