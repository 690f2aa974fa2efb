/*
 * Shows a comic strip for the cinematic held in the static field, which must be set before Start
 * runs. Start begins the lab music only if it is not already playing, then places the strip's
 * prefab inside the container. Continue moves through the pages. After the last page it invokes
 * OnComicStripEnd once and clears it; if nobody is subscribed and automaticNavigation is on, it
 * moves to the level screen instead.
 */
using System;
using Audio;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class ComicStripScreen : View
{
	public static Cinematic cinematic;

	public GameObject nextButton;

	[SerializeField] private RectTransform comicStripContainer;

	public static event Action OnComicStripEnd;

	private ComicStrip comicStrip;

	[HideInInspector] public bool automaticNavigation = true;

	void Start()
	{
		if (AudioManager.GetCurrentMusic() == null || AudioManager.GetCurrentMusic().AudioItem != Manager<MashLabManager>.Instance.music)
		{
			AudioManager.PlayMusic(Manager<MashLabManager>.Instance.music);
		}

		GameObject comicStripObject = Instantiate(cinematic.storyPrefab.Object);
		comicStripObject.GetComponent<RectTransform>().SetParent(this.comicStripContainer, false);

		comicStrip = comicStripObject.GetComponent<ComicStrip>();
	}

	private void OnDestroy()
	{
		LevelManager.CinematicToPlay = null;
	}

	public void Continue()
	{
		GameAction.DispatchEvent("NextPageClicked");

		if (comicStrip.HasNextPage())
		{
			comicStrip.NextPage();
		}
		else if (OnComicStripEnd != null)
		{
			OnComicStripEnd();
			// Clearing the static event makes its subscribers run once, and a later strip with no
			// new subscribers falls through to automatic navigation.
			OnComicStripEnd = null;
		}
		else if (automaticNavigation)
		{
			TransitionModal.TransitionTo(ReferenceManager.MASHLAB_SCENE, typeof(LevelScreen));
		}
	}

	public void ShowNextButton()
	{
		nextButton.SetActive(true);
	}

	public void HideNextButton()
	{
		nextButton.SetActive(false);
	}
}
