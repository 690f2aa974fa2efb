/// <summary>
/// Menu view that tracks analytics page changes and opens the achievements, settings, how-to,
/// theater and more prompts on the prompt layer. Start saves the current analytics page and marks
/// the page as menu, and Close logs the back navigation and restores the saved page. The
/// achievements and theater buttons subscribe OnLoadingView, which closes this menu when either
/// view loads and then unsubscribes. The more button goes through an age gate, and ValidateAge
/// opens MorePrompt only on success.
/// </summary>
public class MenuPrompt : UI.View
{
	private string previousPage;

	#region MonoBehaviour

	void Start()
	{
		// Saved before CurrentPage is overwritten below, so Close can log the back navigation to
		// it and restore it.
		previousPage = Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage;
		
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "menu";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
	}
	
	void OnDestroy()
	{
	}
	
	#endregion
	
	/// <summary>
	/// Open AchievementsScreen
	/// </summary>
	public void AchievementPressed()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "achievements_button", "achievements");
		
		UI.UIManager.ShowView<AchievementsScreen>(UI.ViewLayers.Prompt);
		// Subscribed after ShowView, so OnLoadingView can close the menu once the achievements
		// view loads.
		UI.UIManager.OnLoadingView += this.OnLoadingView;
	}
	
	/// <summary>
	/// Shared by the achievements and theater buttons. Other views loading leave the subscription
	/// in place, so it keeps listening until one of those two loads.
	/// </summary>
	private void OnLoadingView(UI.IView screen, UI.IViewInfo viewInfo)
	{
		// Close Menu when opening AchievementScreen or TheaterPrompt
		if (screen is AchievementsScreen || screen is TheaterPrompt)
		{
			UI.UIManager.OnLoadingView -= this.OnLoadingView;
			UI.UIManager.CloseView(this);
		}	
	}
	
	/// <summary>
	/// Open SettingsPrompt
	/// </summary>
	public void ButtonSettingsPressed()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "settings_button", "settings_general");
		
		UI.UIManager.ShowView<SettingsPrompt>(UI.ViewLayers.Prompt);
	}
	
	/// <summary>
	/// Open the age gate, then MorePrompt if it is passed
	/// </summary>
	public void MorePressed()
	{
		// Set before the gate is shown, together with the ValidateAge subscription that reacts to
		// its result.
		AgeGatePrompt.fromPage = "menu";
		AgeGatePrompt.onAgeGate += ValidateAge;
		
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("menu", "more_button", "age_gate");

		UI.UIManager.ShowView<AgeGatePrompt>(UI.ViewLayers.Prompt,new UI.AgeGateInfo(13));
	}
	
	/// <summary>
	/// Open HowToPrompt
	/// </summary>
	public void HowToPressed()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "how_to_button", "how_to");
		
		UI.UIManager.ShowView<HowToPrompt>(UI.ViewLayers.Prompt);
	}
	
	/// <summary>
	/// Open TheaterPrompt
	/// </summary>
	public void TheaterPressed()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "theater_button", "theater");
		
		UI.UIManager.ShowView<TheaterPrompt>(UI.ViewLayers.Prompt);
		UI.UIManager.OnLoadingView += this.OnLoadingView;
	}
	
	/// <summary>
	/// Log the navigation back to the previous page
	/// </summary>
	public void Close()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "back_button", previousPage);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = previousPage;
	}
	
	private void ValidateAge(object sender, AgeGatePrompt.Result result)
	{
		// Any result other than SUCCESS leaves the menu as it is and opens no further view.
		if (result == AgeGatePrompt.Result.SUCCESS)
		{
			UI.UIManager.ShowView<MorePrompt>(UI.ViewLayers.Prompt);
		}
	}
}
