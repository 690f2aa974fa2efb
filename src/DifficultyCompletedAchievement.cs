/*
 * Completes when every level of the level manager's current story holds a medal at or above the
 * chosen difficulty, checked on each level progress update.
 */
using UnityEngine;
using Social;
using Inspector;

public class DifficultyCompletedAchievement: AchievementBase {

    [Inspect]
    public LevelManager.Medal difficulty;

    private int index;

    public override void Start()
    {
        index = (int)difficulty;
        Manager<LevelManager>.Instance.OnLevelProgressUpdated += OnLevelProgressUpdate;
    }

    void OnLevelProgressUpdate()
    {
        bool isAchieved = true;
        HeroStory story = Manager<LevelManager>.Instance.story;
        for (int i = 0; i < story.levels.Length; i++ )
        {
            // Relies on the order of the Medal enum: None never passes, and any medal lower than
            // difficulty fails the check.
            if (story.levels[i].CurrentMedal == LevelManager.Medal.None 
                || story.levels[i].CurrentMedal < difficulty)
            {
                isAchieved = false;
                break;
            }
        }

        if (isAchieved)
            Progress = 100;
    }
}
