using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

/// <summary>
/// Represents a StorySelector (basically a pair of button and labels) to choose between one of the stories
/// of the current level display.
/// </summary>
[System.Serializable]
public class StorySelector : MonoBehaviour
{
    /// <summary>
    /// The wrapper when the story is locked.
    /// </summary>
    [SerializeField]
    private GameObject lockedWrapper;

    /// <summary>
    /// The unlock animation.
    /// </summary>
    [SerializeField]
    private GameObject unlockAnim;

    /// <summary>
    /// The wrapper when the story is unlocked.
    /// </summary>
    [SerializeField]
    private GameObject unlockedWrapper;

    /// <summary>
    /// The story to represent in the StorySelector.
    /// </summary>
    [HideInInspector]
    HeroStory story;

    /// <summary>
    /// The bronze medal display
    /// </summary>
    [SerializeField]
    private MedalDisplay bronzeMedal;

    /// <summary>
    /// The silver medal display
    /// </summary>
    [SerializeField]
    private MedalDisplay silverMedal;

    /// <summary>
    /// The gold medal display
    /// </summary>
    [SerializeField]
    private MedalDisplay goldMedal;

    /// <summary>
    /// The background image component.
    /// </summary>
    [SerializeField]
    private RawImage background;

    /// <summary>
    /// The character image component.
    /// </summary>
    [SerializeField]
    private RawImage characterImage;

    /// <summary>
    /// Head bonus TextField Background
    /// </summary>
    [SerializeField]
    private RawImage headBonusBackground;

    /// <summary>
    /// Head bonus TextField Icon
    /// </summary>
    [SerializeField]
    private RawImage headBonusIcon;

    /// <summary>
    /// The story title component.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI storyTitle;

    /// <summary>
    /// The unlock title component.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI unlockTitle;

    /// <summary>
    /// The bonus text component.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI bonusText;

    /// <summary>
    /// Shown only while the story can still be unlocked outside progression; RefreshState drives it
    /// from unlockedThroughProgressionOnly.
    /// </summary>
    [SerializeField]
    private GameObject UnlockNowButton;

    [SerializeField]
    private Localization.TextID bonusTextId;

    /// <summary>
    /// Sets the story.
    /// </summary>
    /// <value>The story.</value>
    public HeroStory Story
    {
        // Order matters: InitializeStory fills the visuals before RefreshState picks the wrapper
        // and may start the unlock animation.
        set
        {
            story = value;
            InitializeStory();
            RefreshState();
        }
        get
        {
            return story;
        }
    }

    /// <summary>
    /// Initializes the story.
    /// </summary>
    public void InitializeStory()
    {
        // Get the number of medals for each medal pur to the story
        int storyBronze = story.GetMedals(LevelManager.Medal.Bronze);
        // Each count is compared against the level count below, so a tier counts as complete only
        // when every level holds that medal.
        int storySilver = story.GetMedals(LevelManager.Medal.Silver);
        int storyGold = story.GetMedals(LevelManager.Medal.Gold);
        int storyMaxMedals = story.levels.Length;

        // Set the medals
        bronzeMedal.SetMedal(storyBronze);
        silverMedal.SetMedal(storySilver);
        goldMedal.SetMedal(storyGold);

        background.texture = story.storySelectorBackground;

        headBonusBackground.texture = story.storySelectorLabel;

        headBonusIcon.texture = story.characterToBuy.headIconDefault;

        // The percentage is fixed here; only the trailing word comes from the localized text.
        bonusText.text = "+25% " + (string)bonusTextId;


        // Display the right progress image;
        if (storyGold == storyMaxMedals)
        {
            // Checked from gold down so the highest fully completed tier wins; with 4 levels and
            // gold 4, image D shows even though bronze is also 4.
            characterImage.texture = story.storyProgressD;
        }
        else if (storySilver == storyMaxMedals)
        {
            characterImage.texture = story.storyProgressC;
        }
        else if (storyBronze == storyMaxMedals)
        {
            characterImage.texture = story.storyProgressB;
        }
        else
        {
            characterImage.texture = story.storyProgressA;
        }
        
        storyTitle.text = story.storyName;

        string unlockText = story.unlockStoryText;

        // The placeholder is replaced literally; a text without it is shown unchanged.
        unlockTitle.text = unlockText.Replace("[CHARACTER_NAME]", story.previousStoryName);

        // disable heros
        Manager<MashLabManager>.Instance.ToggleHeroes(false);
    }

    /// <summary>
    /// Exactly one of the two wrappers is active, both keyed on the same IsUnlocked result.
    /// </summary>
    public void RefreshState( )
    {
        unlockedWrapper.SetActive(story.IsUnlocked());
        lockedWrapper.SetActive(!story.IsUnlocked());

        UnlockNowButton.SetActive(!story.unlockedThroughProgressionOnly);

        if (story.MustPlayUnlockAnim)
        {
            // Started by name, so the string must match the coroutine method name exactly.
            StartCoroutine("PlayUnlockAnim");
        }
    }

    /// <summary>
    /// Waits 1 second, shows the animation for 2 seconds, then clears the flag before refreshing so
    /// the refresh does not start the animation again.
    /// </summary>
    IEnumerator PlayUnlockAnim()
    {
        yield return new WaitForSeconds(1);

        unlockAnim.SetActive(true);

        yield return new WaitForSeconds(2);

        unlockAnim.SetActive(false);

        story.MustPlayUnlockAnim = false;
        RefreshState();
    }

    /// <summary>
    /// Selects the story.
    /// </summary>
    public void SelectStory()
    {
        if (story.IsUnlocked())
        {
            Manager<LevelManager>.Instance.story = story;
            ReportHeadBonus();

            // During the main tutorial at step 1 the head bonus reminder is skipped so the flow
            // goes straight to the level screen.
            if (!Manager<TutorialManager>.Instance.tutorialEnabled || Manager<TutorialManager>.Instance.GetTutorial(ETutorials.MAIN).GetCurrentStepID() != 1)
            {
                // Reached only when the equipped head differs from the story's bonus head; the
                // prompt replaces entering the story and the method returns early.
                if (Manager<CombatManager>.Instance.playerMashData.headId != story.BonusHeadId )
                {
                    CharacterBuyPrompt.heroID = story.characterToBuy.Id;
                    Manager<CombatManager>.Instance.mCurrentStoryHeroId = story.id;

                    // Display the character buy prompt from Level Screen
                    CharacterBuyPrompt.occurrenceType = CharacterBuyPrompt.OccurrenceType.EquipHeadForBonus;

                    string heroTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
                    // This reads the story just stored on LevelManager, which at this point is the
                    // same story.
                    if (!Manager<CharacterManager>.Instance.IsIdUnlocked(Manager<LevelManager>.Instance.story.BonusHeadId))
                    {
                        Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage + "_" + story.AnalyticsTag + "_" + heroTag + "_bonus_reminder_locked");
                    }
                    else
                    {
                        Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage + "_" + story.AnalyticsTag + "_" + heroTag + "_bonus_reminder");
                    }

                    UI.UIManager.ShowView<CharacterBuyPrompt>(UI.ViewLayers.Prompt);

                    return;
                }
            }

            string heroAnalyticsTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
            Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, story.AnalyticsTag, story.AnalyticsTag + "_" + heroAnalyticsTag + "_smash_map");

            // Set again here because the prompt branch above returns before reaching this line.
            Manager<CombatManager>.Instance.mCurrentStoryHeroId = story.id;

            // Close all prompt.
            UI.UIManager.CloseAllViewOfLayer(UI.ViewLayers.Prompt);

            // If Intro for the story has never been played, play it
            if (!story.introPlayed && story.intro != null)
            {
                // Played only once per story and only if an intro is assigned; otherwise the level
                // screen opens directly.
                LevelManager.CinematicToPlay = story.intro;
                story.introPlayed = true;
                Manager<LevelManager>.Instance.Save();

                Manager<LevelManager>.Instance.PlayCinematic();
            }
            else
            {
                // Display the level screen.
                UI.UIManager.ShowView<LevelScreen>(UI.ViewLayers.Main);
            }
        }
        else
        {
            // Open the buy character prompt
            if (!story.unlockedThroughProgressionOnly)
            {
                string heroAnalyticsTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
                Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, story.AnalyticsTag + "_locked", story.AnalyticsTag + "_" + heroAnalyticsTag + "_unlock_story_now");

                CharacterBuyPrompt.heroID = story.characterToBuy.Id;

                CharacterBuyPrompt.occurrenceType = CharacterBuyPrompt.OccurrenceType.UnlockForStory;

                UI.UIManager.ShowView<CharacterBuyPrompt>(UI.ViewLayers.Prompt);
            }
        }
    }

    /// <summary>
    /// Logs only when the equipped head is not the bonus head, split by whether the bonus head is
    /// already unlocked.
    /// </summary>
    private void ReportHeadBonus()
    {
        if (Manager<CombatManager>.Instance.playerMashData.headId != Manager<LevelManager>.Instance.story.BonusHeadId )
        {
            if (!Manager<CharacterManager>.Instance.IsIdUnlocked(Manager<LevelManager>.Instance.story.BonusHeadId))
            {
                string heroAnalyticsTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
                Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, story.AnalyticsTag + "_no_bonus_locked", story.AnalyticsTag + "_" + heroAnalyticsTag + "_bonus_reminder_locked");
            }
            else
            {
                string heroAnalyticsTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
                Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, story.AnalyticsTag + "_no_bonus", story.AnalyticsTag + "_" + heroAnalyticsTag + "_bonus_reminder");
            }
        }
    }
}
