/*
 * Builds the chapter selection list. On wake it empties the container, adds one selector per story
 * in storyOrderId order, appends a more-to-come entry, decides whether to show the end-game prompt
 * and logs the page view. The storySelectors list holds only the selectors actually created, and
 * the tutorial methods AddHandOnStory and DisableAllStoriesExceptOne search it by story id. On
 * destroy it logs a navigation to the mix lab, and isFromPopup decides which page is named as the
 * source.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using System.Linq;

public class StorySelectorScreen : View
{
	/// <summary>
	/// When true, OnDestroy logs the exit under the hero's bonus_reminder page instead of the
	/// current page.
	/// </summary>
	public bool isFromPopup;
	[SerializeField]
	private GameObject storySelectorPrefab;

	[SerializeField]
	private GameObject moreToComePrefab;

	[SerializeField]
	private RectTransform storySelectorContainer;

	private List<StorySelector> storySelectors;
	private List<HeroStory> stories;

	public Carrousel carrousel;

	void Awake()
	{
		ClearStories();
		InitializeStories();
		// Runs after InitializeStories, so the more-to-come entry becomes the container's last
		// child.
		InitializeMoreToCome ();
		CheckForEndGame();
		string heroAnalyticsTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		// The page name is the hero's analytics tag plus a suffix, so tag X gives
		// X_chapter_select.
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = heroAnalyticsTag + "_chapter_select";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
	}

	void Start()
	{
		GameAction.DispatchEvent ("StoryScreenInitDone");
	}

	void OnDestroy()
	{
		if (isFromPopup) {
			string heroAnalyticsTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(heroAnalyticsTag + "_bonus_reminder", "mixlab_button", "mix_lab");
		} else {
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent (Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "back_button", "mix_lab");
		}
	}

	public void AddHandOnStory(int storyId, int visualId)
	{
		// Only selectors that were created are searched, so a hidden event story or an unknown id
		// adds no visual.
		for (int i = 0; i < storySelectors.Count; i++) {
			if (storySelectors[i].Story.id == storyId) {
				UIManager.GetInstance<TutorialModal>().AddVisualOnUI (storySelectors [i].transform, Manager<TutorialManager>.Instance.handTap, visualId);
				break;
			}
		}
	}

	public void OnClickShop()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent (Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "store_button", "store");
		UIManager.ShowView<ShopScreen> (ViewLayers.Main);
	}

	private void CheckForEndGame()
	{
		// A stored true flag is rewritten with the current HasCompletedEveryLevel result, so it
		// stays true only while every level is complete.
		if (Preference.ActiveProfile.HasKey(ReferenceManager.END_GAME_SHOWN_KEY) && (bool)Preference.ActiveProfile.GetValue(ReferenceManager.END_GAME_SHOWN_KEY))
		{
			Preference.ActiveProfile.SetValue(ReferenceManager.END_GAME_SHOWN_KEY, Manager<LevelManager>.Instance.HasCompletedEveryLevel());
		}
		if (Manager<LevelManager>.Instance.showEndGame)
		{
			UIManager.ShowView<EndGamePrompt>(ViewLayers.Prompt);
		}
	}

	private void ClearStories()
	{
		int childCount = storySelectorContainer.childCount;
		while (childCount > 0)
		{
			// Destroy takes effect at the end of the frame. With 3 children this destroys indices
			// 2, 1 and 0, and DetachChildren then empties the container at once, so the new
			// entries are not mixed with the dying ones.
			Destroy(storySelectorContainer.GetChild(--childCount).gameObject);
		}
		storySelectorContainer.DetachChildren();
	}

	public void DisableAllStoriesExceptOne(int storyId)
	{
		for (int i = 0; i < storySelectors.Count; i++)
		{
			if (storySelectors[i].Story.id != storyId)
			{
				storySelectors[i].GetComponent<UI.UButton>().interactable = false;
			}
		}	
	}

	public void DisableCarrousel()
	{
		carrousel.enabled = false;
	}

	private void InitializeMoreToCome()
	{
		GameObject instance = (GameObject)Instantiate(moreToComePrefab);
		instance.GetComponent<RectTransform>().SetParent(storySelectorContainer, false);
	}

	private void InitializeStories()
	{
		stories = new List<HeroStory>(Manager<LevelManager>.Instance.GetAllStories().OrderBy(x => x.storyOrderId).ToList());
		storySelectors = new List<StorySelector>();

		for (int i=0; i<stories.Count; i++)
		{
			// Event stories are skipped unless SpecialEventManager reports them active.
			if (stories[i].eventStory && !Manager<SpecialEventManager>.Instance.IsEventStoryActive(stories[i].id))
				continue;
			
			GameObject instance = (GameObject)Instantiate(storySelectorPrefab);
			instance.GetComponent<RectTransform>().SetParent(storySelectorContainer, false);
			StorySelector storySelector = instance.GetComponent<StorySelector>();
			storySelector.Story = stories[i];
			storySelectors.Add(storySelector);
		}
	}
}
