using Social;
using Inspector;

public class DefeatVillainAchievement : AchievementBase {

    [Inspect]
    public int vilainId;

    [Inspect]
    public int battleToWin;

    private int win;

    public override void Start()
    {
        CombatManager.OnCombatWon += OnCombatWon;
    }

    public void OnCombatWon()
    {
        // Matches the villain by the enemy's head part id.
        if (Manager<CombatManager>.Instance.enemyHero.MashDef.headId == vilainId)
        {
            win++;
            // For example, 1 win with battleToWin set to 3 gives about 33.3.
            Progress = (float)win / (float)battleToWin * 100;
        }
    }
}
