/*
 * Polls every frame and completes once the last level of heroID's story is cleared; an empty story
 * never completes.
 */
using Social;
using Inspector;

public class CompleteStorylineAchievement : AchievementBase {

    [Inspect]
    public int heroID;

    public override void Update()
    {
        LevelDefinition[] levels = Manager<LevelManager>.Instance.GetStory(heroID).levels;
        if (levels.Length > 0 && levels[levels.Length - 1].IsCleared)
            Progress = 100;
    }
}
