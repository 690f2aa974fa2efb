/*
 * Interstitial view that logs its own page view on start and a navigation event for each of its
 * two buttons; the shop button also opens a leaving-app modal built from the link that LinkManager
 * holds.
 */
using UnityEngine;
using UI;

public class BelriVexPrompt : View 
{
	void Start () 
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
        Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "BelriVex_interstitial";
        Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
	}

	void OnDestroy()
	{
	}

	public void Close()
	{
		// Only records the navigation event; the view is not closed here.
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("BelriVex_interstitial", "exit_button", "settings_more");
	}

	public void Shop()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("BelriVex_interstitial", "shop_now_button", "BelriVex_leaving_app_screen");
		UIManager.ShowView<LeavingAppPrompt>(ViewLayers.Modal, new LeavingAppPromptInfo(Manager<LinkManager>.Instance.belriVexLink));
	}
}
