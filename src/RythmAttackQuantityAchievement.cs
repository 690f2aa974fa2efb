/*
 * Sums the rythm attacks reported through the static AddRythmAttack and completes when a battle
 * ends with the sum at or above the goal; otherwise the sum resets to zero.
 */
using Social;
using Inspector;

public class RythmAttackQuantityAchievement : AchievementBase {

    [Inspect]
    public int numberOfRythmAttacks;

    private static int attackCount;

    public override void Start()
    {
        CombatManager.OnCombatLost += OnBattleEnd;
        CombatManager.OnCombatWon += OnBattleEnd;
    }

    public static void AddRythmAttack(int count)
    {
        attackCount += count;
    }

    public void OnBattleEnd()
    {
        if (attackCount >= numberOfRythmAttacks)
        {
            Progress = 100;
        }
        else
        {
            attackCount = 0;
        }
    }
}
