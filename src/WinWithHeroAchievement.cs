using Social;
using Inspector;

public class WinWithHeroAchievement : AchievementBase{

    [Inspect]
    public int heroId;

    [Inspect]
    public int battleToWin;

    private int win;

    public override void Start()
    {
        CombatManager.OnCombatWon += OnCombatWon;
    }

    public void OnCombatWon()
    {
        // Matches the player's hero by the head part id.
        if (Manager<CombatManager>.Instance.playerHero.MashDef.headId == heroId)
        {
            win++;
            Progress = (float)win / (float)battleToWin * 100;
        }
    }


}
