/*
 * Completes on the first character unlock event after Start, then unhooks itself so later unlocks
 * are ignored.
 */
using Social;

public class NewHeroInTownAchievement : AchievementBase {

    public override void Start()
    {
        CharacterManager.OnCharacterUnlocked += OnCharacterUnlocked;
    }

    void OnCharacterUnlocked()
    {
        CharacterManager.OnCharacterUnlocked -= OnCharacterUnlocked;
        Progress = 100;
    }
}
