using System;
using Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// Settings "more" page showing the app version, a hidden Fuse experience readout and links that
/// leave the app.
/// </summary>
public class MorePrompt : UI.View
{
	#region MonoBehaviour

	void Start()
	{
		// Its own closing and the closing of other views both come through this handler. Only its
		// own close unsubscribes it.
		UI.UIManager.OnClosedView += this.OnClosedView;
		
		this.InitializeAppVersion();
		
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "more_button", "settings_more");
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "settings_more";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		
		// Preload leaving section zone
		Manager<FuseManager>.Instance.PreloadZone(FuseManager.Zone.LeavingParentSection);
		
		// BelriVexPrompt is shown on top only when the language is "en".
		if (LocalizationManager.Language == "en")
			UI.UIManager.ShowView<BelriVexPrompt>(UI.ViewLayers.Prompt);
	}
	
	void OnClosedView(UI.IView view, UI.IViewInfo viewInfo)
	{
		// This prompt closing counts as going back to the menu, so the analytics page is reset and
		// the preloaded leaving zone is shown.
		if (view is MorePrompt)
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("settings_more", "back_button", "menu");
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "menu";
			
			UI.UIManager.OnClosedView -= this.OnClosedView;
			
			// Show leaving section zone
			Manager<FuseManager>.Instance.ShowZone(FuseManager.Zone.LeavingParentSection);
		}
		else
		{
			// Any other view closing while this one is open counts as a return to
			// "settings_general".
			Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "settings_general";
			Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		}
	}

	void OnDestroy()
	{
	}
	
	#endregion
	
	#region My methods
	
	private const int FUSE_CLICK_AMOUNT = 10;
	
	[SerializeField]
	private Localization.TextID appVersionTextID;
	[SerializeField]
	private TextMeshProUGUI appVersionText;
	[SerializeField]
	private TextID fuseExperienceTextID;
	[SerializeField]
	private TextMeshProUGUI fuseExperienceText;
	
	private int fuseClickAmount;
	
	public void InitializeAppVersion()
	{
		
		// appVersionTextID is used as the format string, so it must contain a {0} placeholder for
		// the version.
		appVersionText.text = string.Format(appVersionTextID, MiscWrapper.GetAppVersion());

		fuseExperienceText.text = string.Empty;
	}
	
	/// <summary>
	/// Show the Fuse experience once the text has been clicked enough times
	/// </summary>
	public void OnFuseExperienceClick()
	{
		fuseClickAmount ++;
		
		// Strictly greater, so the text appears on the 11th click and is set again on every later
		// click.
		if (fuseClickAmount > FUSE_CLICK_AMOUNT)
			SetFuseExperience();
	}
	private void SetFuseExperience()
	{
		string displayText = fuseExperienceTextID;
		// When the store has no experience value, a fixed label is used in place of the localized
		// template.
		if (Manager<StoreManager>.Instance.FuseExperience == string.Empty)
		{
			displayText = "Fuse Experience";
		}
		else
		{
			// The localized template must contain the literal token "[EXPERIENCE]".
			displayText = displayText.Replace("[EXPERIENCE]",Manager<StoreManager>.Instance.FuseExperience);
		}
		
		fuseExperienceText.text = displayText;
	}
	#endregion
	
	/// <summary>
	/// Open the popup leaving the app and open the privacy policy page if user confirm
	/// </summary>
	public void PrivacyPolicy()
	{
		UI.UIManager.ShowView<LeavingAppPrompt>(UI.ViewLayers.Modal,new LeavingAppPromptInfo(Manager<LinkManager>.Instance.privacyPolicyLink));
	}
	
	/// <summary>
	/// Open the popup leaving the app and open the related store page if user confirm
	/// </summary>
	public void Rate()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "rate_app", "leaving_app_screen");
		
		UI.UIManager.ShowView<LeavingAppPrompt>(UI.ViewLayers.Modal,new LeavingAppPromptInfo(Manager<LinkManager>.Instance.storeLink));
	}
	
	public void RestorePurchase()
	{
		Manager<StoreManager>.Instance.RestorePurchase(true);
	}

	/// <summary>
	/// Open the popup leaving the app and open the term of use page if user confirm
	/// </summary>
	public void TermsOfUse()
	{
		UI.UIManager.ShowView<LeavingAppPrompt>(UI.ViewLayers.Modal,new LeavingAppPromptInfo(Manager<LinkManager>.Instance.termsOfUseLink));
	}
	
	/// <summary>
	/// Open the popup leaving the app and open the video channel page if user confirm
	/// </summary>
	public void VideoChannel()
	{
		UI.UIManager.ShowView<LeavingAppPrompt>(UI.ViewLayers.Modal,new LeavingAppPromptInfo(Manager<LinkManager>.Instance.videoChannelLink));
	}
}
