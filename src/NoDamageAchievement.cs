/*
 * Completes on a win in which the player hero took no hit. Its hit event is hooked at combat start
 * and unhooked at the win.
 */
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
        // Each battle starts unhit, also after a loss.
        wasHit = false;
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
            // A win with a hit sets Progress back to 0 and clears the flag.
            Progress = 0;
            wasHit = false;
        }
        Manager<CombatManager>.Instance.playerHero.OnReceiveHit -= Hit;
    }
}
