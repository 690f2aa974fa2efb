using Social;
using Inspector;

public class BuyHeroAchievement : AchievementBase {

    [Inspect]
    public int heroCountGoal;

    private int heroCount;

    public override void Start()
    {
        StoreManager.OnPurchaseCompleted += Purchase;
    }

    public override void Update()
    {
        // Recomputed every frame. For example, 2 heroes with a goal of 4 gives 50.
        Progress = (float)heroCount / heroCountGoal * 100;
    }

    void Purchase(string id, int transactionStateId)
    {
        // id must parse as an int or int.Parse throws. Only purchases whose id is now an unlocked
        // hero count.
        if (Manager<CharacterManager>.Instance.IsIdUnlocked(int.Parse(id)))
            heroCount++;
    }
}
