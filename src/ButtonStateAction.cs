using System;
using UI;
using UnityEngine.UI;

/// <summary>
/// Turns buttons of an open screen (children by path) on or off. A visible change makes the button
/// interactable or not, which shows; otherwise its Button component is enabled or disabled, which
/// blocks clicks and leaves its look alone.
/// </summary>
public abstract class ButtonStateAction : GameAction
{
	private Type screenType;
	private string[] buttonPaths;
	private bool visible;

	protected ButtonStateAction(Type screenType, string[] buttonPaths, bool visible)
	{
		this.screenType = screenType;
		this.buttonPaths = buttonPaths;
		this.visible = visible;
	}

	protected void SetButtons(bool enable)
	{
		View screen = UIManager.GetInstance(screenType) as View;
		for(int i = 0; i < buttonPaths.Length; i++)
		{
			Button button = screen.transform.Find(buttonPaths[i]).GetComponent<Button>();
			UButton uButton = button as UButton;
			if(!visible)
				button.enabled = enable;
			else if(uButton != null)
				uButton.Interactable = enable;
			else
				button.interactable = enable;
		}
	}
}
