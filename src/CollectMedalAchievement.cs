/*
 * Sets Progress to the collected count of one medal type over amountToCollect, refreshed on each
 * medal event, so 3 of 10 gives 30.
 */
using Social;
using Inspector;

public class CollectMedalAchievement : AchievementBase
{
    [Inspect]
    public int amountToCollect;

    [Inspect]
    public LevelManager.Medal typeToCollect;

    public override void Start()
    {
        LevelManager.OnMedalCollected += OnMedalCollected;
        base.Start();
    }

    public void OnMedalCollected()
    {
        Progress = Manager<LevelManager>.Instance.GetMedalCount(typeToCollect) / (float)amountToCollect * 100;
        // At exactly 100 the handler is removed.
        if (Progress == 100)
        {
            LevelManager.OnMedalCollected -= OnMedalCollected;
            Progress = 100;
        }
    }
}
