/*
 * Start sets the analytics page, and Website opens a modal leaving-app prompt that carries the
 * configured website link.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

public class AdPrompt : View
{
	// UI callbacks

	private void Start()
	{
        Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "settings_more";
    }

	private void OnDestroy()
	{

	}

    public void Website()
    {
        UIManager.ShowView<LeavingAppPrompt>(ViewLayers.Modal, new LeavingAppPromptInfo( Manager<LinkManager>.Instance.websiteLink ));
    }
}
