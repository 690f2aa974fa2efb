/*
 * On each win, completes when the player hero's remaining health as a share of MaxHP is below
 * lifePercentRemainingGoal, a percentage that is divided by 100 here.
 */
using Social;
using Inspector;

public class LifeRemainingAchievement : AchievementBase {
   
    [Inspect]
    public float lifePercentRemainingGoal;

    public override void Start()
    {
        CombatManager.OnCombatWon += CheckLifeRemaining;
        base.Start();
    }

    public void CheckLifeRemaining()
    {
        if (Manager<CombatManager>.Instance.playerHero.Hp / Manager<GameManager>.Instance.MaxHP < lifePercentRemainingGoal / 100)
        {
            Progress = 100;
        }
    }
}
