/*
 * Completes on a win while the static playerHasAttacked flag is still false, then unhooks both
 * handlers.
 */
using Social;

public class WinNoAttackAchievement : AchievementBase
{
    public static bool playerHasAttacked;

    public override void Start()
    {
        CombatManager.OnCombatLost += OnCombatLost;
        CombatManager.OnCombatWon += OnCombatWon;
        base.Start();
    }

    private void OnCombatLost()
    {
        playerHasAttacked = false;
    }

    private void OnCombatWon()
    {
        if (!playerHasAttacked)
        {
            Progress = 100;
            CombatManager.OnCombatLost -= OnCombatLost;
            CombatManager.OnCombatWon -= OnCombatWon;
        }
        // Cleared after every battle, so each battle starts unflagged.
        playerHasAttacked = false;
    }
}
