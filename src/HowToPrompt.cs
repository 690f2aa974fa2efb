/*
 * Pages through help pages shown inside an animated container. Next and Previous play the
 * container's outro and move a page index that wraps around. The OnContainerIntro callback
 * destroys the old page, spawns the page at the current index, sets its title and plays the intro.
 * Start and Close log page-view, timing and navigation analytics, and the static Instance refers
 * to the live view between Start and OnDestroy.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class HowToPrompt : UI.View
{
	#region Fields & Properties

	private static HowToPrompt instance;

	[SerializeField]
	private Animator helpContainerAnimator;
	
	[SerializeField]
	private List<GameObjectRef> helpPages;

	[SerializeField]
	private Localization.TextID[] titleHelpPages;
	
	[SerializeField]
	private RectTransform helpContainer;

	[SerializeField]
	private TextMeshProUGUI titleText;
	
	private int currentIndex;
	
	public static HowToPrompt Instance { get { return instance; } }
	
	/// <summary>
	/// Wraps out-of-range values. With 3 pages, setting -1 gives 2 and setting 3 gives 0, so Next
	/// and Previous cycle without end.
	/// </summary>
	private int CurrentIndex 
	{ 
		get { return currentIndex; }
		set 
		{
			// Checkpoints on the value.
			if( value < 0 )
			{
				currentIndex = helpPages.Count - 1;
			}
			else if( value >= helpPages.Count )
			{
				currentIndex = 0;
			}
			else
			{
				currentIndex = value;
			}
		}
	}

	#endregion
	
	#region Monobehaviours

	void Start()
	{
		// Initialize static reference.
		instance = this;

		// Log the event.
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent( string.Empty );

		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "how_to";

		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent( Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage );
	}

	void OnDestroy()
	{
		instance = null;
	}
	
	#endregion
	
	#region Private methods
	
	private void ClearContainer()
	{
		// Counts down from the child count and pre-decrements inside GetChild, so with 3 children
		// it destroys indices 2, 1 and 0.
		for( int i = helpContainer.childCount ; i > 0 ; )
		{
			Destroy(helpContainer.GetChild( --i ).gameObject);
		}
		
		// Destroy takes effect at the end of the frame, so the children are detached now to leave
		// the container empty before SpawnHelp parents the new page.
		helpContainer.DetachChildren();
	}
	
	#endregion

	#region UI Callbacks

	/// <summary>
	/// UI Callback
	/// </summary>
	public void Close()
	{
		// Log the event.
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent( string.Empty );
		
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent( Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage , "back_button" , "menu" );
		
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "menu";
	}

	/// <summary>
	/// UI Callback
	/// </summary>
	public void Next()
	{
		helpContainerAnimator.SetTrigger( "Outro" );
		// The index changes at once, but the new page appears only when OnContainerIntro runs.
		CurrentIndex++;
	}

	/// <summary>
	/// UI Callback
	/// </summary>
	public void Previous()
	{
		helpContainerAnimator.SetTrigger( "Outro" );
		CurrentIndex--;
	}
	
	/// <summary>
	/// UI Callback
	/// </summary>
	public void OnContainerIntro()
	{
		ClearContainer();
		
		SpawnHelp();
	}
	
	private void SpawnHelp()
	{
		// titleHelpPages is read with the same index, so it needs at least as many entries as
		// helpPages.
		GameObject helpObject = Instantiate( helpPages[ CurrentIndex ].Object );
		// Passing false to SetParent keeps the prefab's local layout instead of preserving its
		// world position.
		helpObject.GetComponent< RectTransform >().SetParent( helpContainer , false );
		titleText.text = titleHelpPages[ CurrentIndex ];
		helpContainerAnimator.SetTrigger( "Intro" );
	}
	#endregion
}
