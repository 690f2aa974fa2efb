using UnityEngine;

public class PausePrompt : UI.View
{
	/// <summary>
	/// Raised for the owner to resume play. Close does not close this view itself.
	/// </summary>
	public static event GenericEventHandler OnClose;
	public static event GenericEventHandler OnLeaveCombat;
	
	[SerializeField]
	private Localization.TextID leaveCombatTitle;
	[SerializeField]
	private Localization.TextID leaveCombatText;
	
	#region MonoBehaviour

	void Start()
	{
		string story = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId).AnalyticsTag;
		string head = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		string level = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;
		
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		// Page name format: story_head_level_<level>_pause_menu.
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = string.Concat(story, "_", head, "_level_", level, "_pause_menu");
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
	}
	
	/// <summary>
	/// Destruction is logged as returning to combat through "play_button", even when the prompt
	/// closes because combat was left.
	/// </summary>
	void OnDestroy()
	{
		string story = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId).AnalyticsTag;
		string head = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		string level = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;
		
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage,
			"play_button", 
			string.Concat(story, "_", head, "_level_", level, "_combat"));
	}

	#endregion

	void OnLoadingView(UI.IView screen, UI.IViewInfo viewInfo)
	{
		// Ask for confirmation when the GenericTextPrompt is loading
		if (screen is GenericTextPrompt)
		{
			// One-shot: unsubscribe on the first GenericTextPrompt so later prompts are not turned
			// into leave confirmations.
			UI.UIManager.OnLoadingView -= this.OnLoadingView;
			GenericTextPrompt prompt = screen as GenericTextPrompt;
			prompt.ShowConfirmationPopup(leaveCombatTitle, leaveCombatText);
			prompt.OnConfirmationAnswer += this.ConfirmAnswer;
		}	
	}
	
	void ConfirmAnswer(object sender, bool value)
	{
		(sender as GenericTextPrompt).OnConfirmationAnswer -= this.ConfirmAnswer;
		UI.UIManager.CloseView(sender as GenericTextPrompt);
		
		if (value)
		{
			LeaveCombat();
		}
	}
	private void LeaveCombat()
	{
		string story = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId).AnalyticsTag;
		string head = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage,
			"quit_combat_button",
		    string.Concat(story, "_", head, "_smash_map"));
		
		// Use the reserved item
		Manager<InventoryManager>.Instance.UseReservedItem();
		
		
		// The view is closed before OnLeaveCombat is raised, so subscribers run with the pause
		// prompt already closing.
		UI.UIManager.CloseView(this);
		if (OnLeaveCombat != null)
			OnLeaveCombat();
	}
	
	/// <summary>
	/// Close the Pause Prompt
	/// </summary>
	public void Close()
	{
		if (OnClose != null)
			OnClose();
	}
	
	/// <summary>
	/// Toggle the music between volume of 0.9f and volume at 0
	/// </summary>
	public void ToggleMusic()
	{
		// If the music is low, set it loud, otherwise mute it
		Audio.AudioCategory audioCategory = Audio.AudioManager.GetCategory("Music");
		// A threshold of 0.5 rather than a zero check, so any low volume toggles back to loud
		// (music 0.9, SFX 1).
		audioCategory.Volume = (audioCategory.Volume < 0.5f) ? 0.9f : 0.0f;
	}

	/// <summary>
	/// Toggle the sound between full volume and volume at 0
	/// </summary>
	public void ToggleSound()
	{
		// If the sound is low, set it loud, otherwise mute it
		Audio.AudioCategory audioCategory = Audio.AudioManager.GetCategory("SFX");
		audioCategory.Volume = (audioCategory.Volume < 0.5f) ? 1 : 0;
	}
	
	/// <summary>
	/// Ask to leave the combat and return to the smash map
	/// </summary>
	public void Leave()
	{
		UI.UIManager.ShowView<GenericTextPrompt>(UI.ViewLayers.Prompt);
		UI.UIManager.OnLoadingView += this.OnLoadingView;
	}
}
