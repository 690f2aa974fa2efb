using Social;

public class NoDamageAchievement : AchievementBase {
    private bool wasHit;

    public override void Start()
    {
        CombatManager.OnCombatStart += BattleStart;
        CombatManager.OnCombatWon += CheckIfWasHit;
    }

    public void BattleStart()
    {
        // wasHit is cleared only on a win with a hit. After a loss it keeps its old value.
        Manager<CombatManager>.Instance.playerHero.OnReceiveHit += Hit;
    }

    public void Hit(object player, float damage)
    {
        wasHit = true;
    }

    public void CheckIfWasHit()
    {
        if (!wasHit)
        {
            Progress = 100;
        }
        else
        {
            Progress = 0;
            wasHit = false;
        }
        // Detaches from the player hero, since the next battle has a new instance.
        Manager<CombatManager>.Instance.playerHero.OnReceiveHit -= Hit;
    }
}
