/*
 * Builds the achievements screen. Start empties the display container, hands every achievement
 * from SocialManager to the carrousel with the most progress first, and logs an analytics page
 * view. Close logs a back navigation and swaps this view for the menu prompt.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using System.Linq;
using Social;
using System;

public class AchievementsScreen : View
{
	[SerializeField]
	private GameObject achievementDisplayPrefab;

	[SerializeField]
	private RectTransform achievementDisplayContainer;

	[SerializeField]
	private BufferCarrousel carrousel;

	private List<AchievementDisplay> achievementDisplays;
	private List<AchievementBase> achievements;


	// UI callbacks

	private void Start()
	{
		ClearAchievements();
		InitializeAchievements();
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent (string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "achievements";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent (Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
	}

	private void OnDestroy()
	{

	}

    private void ClearAchievements()
    {
		for(int i 
            = achievementDisplayContainer.childCount;
            i > 0;
            --i)
        {
            // Destroy only takes effect at the end of the frame, so DetachChildren below is what
            // empties the container right away.
            Destroy(achievementDisplayContainer.GetChild(i-1).gameObject);
        }
        achievementDisplayContainer.DetachChildren();
    }

	public void Close()
	{
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent (Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "back_button", "menu");
		UIManager.CloseView(this);
		UIManager.ShowView<MenuPrompt>(ViewLayers.Prompt);
    }


	// private methods

	private void InitializeAchievements()
	{
		// OrderBy is stable, so after Reverse the highest progress comes first, and achievements
		// with equal progress appear in the opposite of their source order.
		achievements = new List<AchievementBase>(
		    SocialManager.Achievements
            .OrderBy(x => x.Progress)
            .Reverse()
            );

		achievementDisplays = new List<AchievementDisplay>();

		for(int i = 0; i < achievements.Count; i++)
		{
			carrousel.AddItem(achievements[i]);
		}
	}
}
