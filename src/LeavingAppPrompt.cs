/*
 * Asks the user to confirm leaving the app, either to open a link or to quit. Init copies the url
 * from the view info, Start picks the text and logs the page view, and Close or Leave log the
 * button press and raise the static onLeavingApp event with false or true. Both clear the event's
 * handlers after raising it, so each subscriber hears only one answer.
 */
using UI;
using UnityEngine;

public class LeavingAppPrompt : View
{
	public static UEventHandler<object, bool> onLeavingApp = new UEventHandler<object, bool>();

	[HideInInspector]
	private string url;

	[SerializeField]
	private Localization.TextID linkDescription;

	[SerializeField]
	private Localization.TextID quitDescription;

	[SerializeField]
	private TMPro.TextMeshProUGUI description;

	public override void Init(IViewInfo viewInfo)
	{
		base.Init(viewInfo);
		// Init expects a LeavingAppPromptInfo; any other info type makes the as-cast null, and
		// this access throws.
		url = (viewInfo as LeavingAppPromptInfo).url;
	}

	private void Start()
	{
		// A null or empty url means the prompt is for quitting, not for a link.
		description.text = !string.IsNullOrEmpty(url) ? linkDescription : quitDescription;
		if (url == Manager<LinkManager>.Instance.belriVexLink)
		{
			// CurrentPage is set to the interstitial name before the timing event is logged, then
			// switched to the leaving screen name for the page view.
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "BelriVex_interstitial";
			Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "BelriVex_leaving_app_screen";
			Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		}
		else
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "leaving_app_screen";
			Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		}
	}

	public void Close()
	{
		if (url == Manager<LinkManager>.Instance.belriVexLink)
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "cancel_button", "BelriVex_interstitial");
		}
		else
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "cancel_button", "settings_more");
		}
		if (onLeavingApp != null)
		{
			onLeavingApp.Invoke(this, false);
			onLeavingApp.Clear();
		}
	}

	public void Leave()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "confirm_button", string.Empty);
		// True reports a confirm; handlers are cleared before the app quits or hands off to the
		// browser.
		onLeavingApp.Invoke(this, true);
		onLeavingApp.Clear();
		if (string.IsNullOrEmpty(url))
		{
			Application.Quit();
		}
		else
		{
			Application.OpenURL(url);
		}
	}
}
