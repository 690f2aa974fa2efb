/*
 * Drives one level entry on the level map: it shows the level's medal and number, and opens the
 * item loadout prompt when picked. Start wires the spotlight button to the same OnSelect as the
 * node button and sets the medal once. OnSelect logs a navigation event, stores the level in
 * LevelManager, then shows the prompt. ToggleSpotlightState sets animator triggers. In the
 * animated case it locks the node and waits in WaitForTransitionToEnd until no TransitionModal
 * remains; a queued handler then unlocks the node and plays the spotlight animation.
 */
using Inspector;
using UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static LevelManager;
using System.Collections.Generic;
using System.Collections;

public class LevelNode : Node
{
    /// <summary>
    /// The level this node stands for; both its medal and the level stored on selection come from
    /// here.
    /// </summary>
    public LevelDefinition level;

    [SerializeField] GameObject medalObject;
    [SerializeField] TextureReference medalBronze;
    [SerializeField] TextureReference medalSilver;
    [SerializeField] TextureReference medalGold;

    [SerializeField] List<TextMeshProUGUI> numberText;
    [SerializeField] RawImage medalImage;
    [SerializeField] UButton spotlightButton;

    /// <summary>
    /// Set only by SetNumber and used in the analytics labels, so it stays 0 until SetNumber is
    /// called.
    /// </summary>
    private int levelID;

    /// <summary>
    /// Handlers queued for the end of the transition wait; WaitForTransitionToEnd runs them once
    /// and then clears them.
    /// </summary>
    private UEventHandler onTransitionDone = new UEventHandler();

    public enum SpotlightState
    {
        Default_Idle,
        Spotlight_Idle,
        Spotlight_Animation
    }

    private void Start()
    {
        base.Start();
        spotlightButton.onClick.AddListener(OnSelect);
        InitMedal();
    }

    private void OnDestroy()
    {
        // Removes every listener on the spotlight button, including the OnSelect added in Start.
        spotlightButton.onClick.RemoveAllListeners();
    }

    void InitMedal()
    {
        // Picks one of the three medal textures and shows the medal object, or hides it when there
        // is no medal.
        switch(level.CurrentMedal)
        {
            case Medal.Bronze:
                medalObject.SetActive(true);
                medalImage.texture = medalBronze;
                break;
            case Medal.Silver:
                medalObject.SetActive(true);
                medalImage.texture = medalSilver;
                break;
            case Medal.Gold:
                medalObject.SetActive(true);
                medalImage.texture = medalGold;
                break;
            case Medal.None:
                medalObject.SetActive(false);
                break;
        }
    }

    protected override void OnSelect()
    {
        var selectedStory = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId);

        string storyName = selectedStory.AnalyticsTag;

        string playerHead = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
        // For levelID 3 the second label is "level_3", and the third joins the story and head
        // analytics tags with "_level_3_item_select".
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "level_" + levelID, storyName + "_" + playerHead + "_level_" + levelID + "_item_select");

        // The chosen level is stored in LevelManager before the loadout prompt opens.
        Manager<LevelManager>.Instance.selectedLevel = level;
        UIManager.ShowView<ItemLoadoutPrompt>(ViewLayers.Prompt);
    }

    public void OnSpotlightDone()
    {
        LevelScreen.Instance.OnSpotlightDone();
    }

    public void SetNumber(int number)
    {
        // Kept for the analytics labels that OnSelect builds.
        levelID = number;
        // Every label in the list gets the same number, so each copy of the text shows the same
        // level.
        for(int i = 0; i < numberText.Count; i++)
        {
            numberText[i].text = number.ToString();
        }
    }

    /// <summary>
    /// Off gives Default_Idle; on gives Spotlight_Animation when animated, otherwise
    /// Spotlight_Idle. The spotlight button shows only when on.
    /// </summary>
    public void ToggleSpotlightState(bool toggle, bool animated)
    {
        spotlightButton.gameObject.SetActive(toggle);
        SpotlightState state = SpotlightState.Default_Idle;
        if(toggle)
        {
            state = animated ? SpotlightState.Spotlight_Animation : SpotlightState.Spotlight_Idle;
        }

        switch (state)
        {
            case SpotlightState.Default_Idle:
                animator.SetTrigger("Default_Idle");
                break;
            case SpotlightState.Spotlight_Animation:
                // Locks the node while the transition screen is still up; the queued handler
                // unlocks it again.
                IsUnlocked = false;
                // StartCoroutine runs only up to the first yield, so the handler added on the next
                // line is in place before Invoke runs.
                StartCoroutine(WaitForTransitionToEnd());
                onTransitionDone += () =>
                {
                    IsUnlocked = true;
                    animator.SetTrigger("Spotlight_Animation");
                };
                break;
            case SpotlightState.Spotlight_Idle:
                animator.SetTrigger("Spotlight_Idle");
                break;
        }
    }

    public IEnumerator WaitForTransitionToEnd()
    {
        // Waits at least one frame, which also gives a transition opened this frame time to
        // register.
        yield return new WaitForEndOfFrame();

        // Polls once per frame until no TransitionModal instance is left.
        while(UIManager.GetInstance<TransitionModal>() != null)
        {
            yield return new WaitForEndOfFrame();
        }

        onTransitionDone.Invoke();
        // Clearing after Invoke makes each queued handler run only once, even if the spotlight is
        // animated again later.
        onTransitionDone.Clear();
    }
}
