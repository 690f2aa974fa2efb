/*
 * Shows a text prompt in one of two layouts, confirmation or default. Pop closes any open prompt
 * of this type and asks the UI manager for a new one. It then stores the title, description and
 * layout in static fields, which Start reads to fill and reveal the matching panel and which
 * OnDestroy resets. The buttons either raise the instance's confirmation event or invoke, then
 * clear, the static close and continue handlers.
 */
using UnityEngine;
using TMPro;

public class GenericTextPrompt : UI.View
{
	#region Fields & Properties

	public enum PromptType
	{
		Undefined,
		Confirmation,
		Default
	}

	public event BoolEventHandler OnConfirmationAnswer = null;

	/// <summary>
	/// Static so that Pop can set it before the new view's Start reads it. While it is Undefined,
	/// Start reveals neither panel.
	/// </summary>
	static PromptType promptType = PromptType.Undefined;
	
	/// <summary>
	/// Static and cleared after each press, so handlers attached for one prompt are dropped once
	/// they have run.
	/// </summary>
	public static UEventHandler OnClosePressed = new UEventHandler();
	
	public static UEventHandler OnContinuePressed = new UEventHandler();
	
	private static Localization.TextID descriptionTextID;
	
	private static Localization.TextID titleTextID;
	
	[SerializeField]
	private RectTransform confirmationPopup;
	
	[SerializeField]
	private RectTransform defaultPopup;
	
	[SerializeField]
	private TMPro.TextMeshProUGUI confirmationDescriptionText;
	
	[SerializeField]
	private TMPro.TextMeshProUGUI confirmationTitleText;
	
	[SerializeField]
	private TMPro.TextMeshProUGUI defaultDescriptionText;
	
	[SerializeField]
	private TMPro.TextMeshProUGUI defaultTitleText;

	#endregion

	#region Monobehaviours

	void Start()
	{
		switch( promptType )
		{
		case PromptType.Confirmation:
			ShowConfirmationPopup( titleTextID , descriptionTextID );
			break;
		case PromptType.Default:
			ShowDefaultPopup( titleTextID , descriptionTextID );
			break;
		}
	}
	
	void OnDestroy()
	{
		descriptionTextID = null;
		titleTextID = null;
		promptType = PromptType.Undefined;
	}

	#endregion

	#region Static methods

	public static void Pop( Localization.TextID titleText , Localization.TextID descriptionText , PromptType promptType )
	{
		// Make sure we don't have a duplicate.
		UI.UIManager.CloseAllViewOfType<GenericTextPrompt>();
		
		// Pop-up a prompt to the player.
		UI.UIManager.ShowView<GenericTextPrompt>( UI.ViewLayers.Prompt , null );
		
		// We have to store the ID because the Init method is called way too soon.
		titleTextID = titleText;
		descriptionTextID = descriptionText;

		// Qualified with the class name because the parameter of the same name hides the static
		// field.
		GenericTextPrompt.promptType = promptType;
	}

	#endregion

	#region UI Callback

	public void PressedClose()
	{
		// Invoke comes before Clear because clearing first would drop the handlers before they
		// run.
		OnClosePressed.Invoke();
		OnClosePressed.Clear();
	}

	public void PressedContinue()
	{
		OnContinuePressed.Invoke();
		OnContinuePressed.Clear();
	}

	public void PressedNo()
	{
		SendAnswer( false );
	}

	public void PressedYes()
	{
		SendAnswer( true );
	}

	#endregion

	#region Private methods

	private void SendAnswer( bool answer )
	{
		// Skips the call when nobody has subscribed, since invoking a null delegate throws.
		if( OnConfirmationAnswer != null )
		{
			OnConfirmationAnswer( this , answer );
		}
	}

	public void ShowConfirmationPopup( Localization.TextID titleText , Localization.TextID descriptionText )
	{
		// Show the popup and take care of the text.
		confirmationPopup.gameObject.SetActive( true );
		// The assignment compiles only because TextID converts to string, so the text comes from
		// that conversion.
		confirmationTitleText.text = titleText;
		confirmationDescriptionText.text = descriptionText;
	}

	public void ShowDefaultPopup( Localization.TextID titleText , Localization.TextID descriptionText )
	{
		// Show the popup and take care of the text.
		defaultPopup.gameObject.SetActive( true );
		defaultTitleText.text = titleText;
		defaultDescriptionText.text = descriptionText;
	}

	#endregion
}
