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
        // id is the product's store id. Only purchases whose product's hero is now unlocked count.
        if (Manager<CharacterManager>.Instance.IsIdUnlocked(Manager<StoreManager>.Instance.GetProductByStoreID(id).heroID))
            heroCount++;
    }
}
