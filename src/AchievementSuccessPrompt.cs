/*
 * Shows a popup for an achievement set beforehand through the static Achievement setter. Start
 * copies its icon and title into the view, then a coroutine closes the view after timer seconds.
 */
using System.Collections;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class AchievementSuccessPrompt : View
{
	[SerializeField]
	private static Social.AchievementBase achievement;

	[SerializeField]
	private RawImage icon;

	[SerializeField]
	private TextMeshProUGUI title;

	[SerializeField]
	private float timer;


    public static Social.AchievementBase Achievement
	{
        set { achievement = value; }
    }


    private void Start()
	{
		InitializeAchievement();
		StartCoroutine(ClosePopup());
	}


	private void OnDestroy()
	{
        // Clearing the static value means a later popup keeps its default icon and title unless a
        // new achievement is set first.
        achievement = null;
	}


	private void InitializeAchievement()
	{
		if(achievement != null)
		{
			icon.texture = achievement.Icon;
			
			title.text = achievement.Description.title;
		}
	}

	private IEnumerator ClosePopup()
	{
		yield return new WaitForSeconds(timer);
		UIManager.CloseView(this);
	}
}
