/*
 * Runs a language picker whose buttons act as a radio group: a press turns off the previous
 * toggle, turns on the new one and records its language, and confirming reports the choice through
 * OnConfirm. SetStartingLanguage must copy the active language in before the end of the first
 * frame, because that is when the coroutine looks for the matching button and marks it.
 */
using Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class LanguageSelect : MonoBehaviour
{
	[SerializeField]
	private GameObject backButton;

	[SerializeField]
	private List<GameObject> languageButtons;

	/// <summary>
	/// Index into languageButtons of the toggled button; it starts at 0, so the first press
	/// switches off button 0 if no other button was marked.
	/// </summary>
	private int currentSelected;

	private string currentLanguage;

	public event Action<string> OnConfirm;

	private void Start()
	{
		backButton.SetActive(false);
		StartCoroutine(ShowStartingLanguage());
	}

	private IEnumerator ShowStartingLanguage()
	{
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < languageButtons.Count; i++)
		{
			LanguageButton laBtnInfo = languageButtons[i].GetComponent<LanguageButton>();
			if (laBtnInfo != null && laBtnInfo.Language == currentLanguage)
			{
				currentSelected = i;
				languageButtons[i].GetComponent<UToggleButton>().ToggleState = true;
				break;
			}
		}
	}

	public void SetStartingLanguage()
	{
		currentLanguage = LocalizationManager.Language;
	}

	public void ConfirmPressed()
	{
		// Analytics fires only for a real change, as "default" when the pick equals the device
		// language and "changed" otherwise, while OnConfirm is raised either way.
		if (currentLanguage != LocalizationManager.Language)
		{
			if (currentLanguage == LocalizationManager.GetDeviceLanguage())
			{
				Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent("locale", "default", currentLanguage, string.Empty);
			}
			else
			{
				Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent("locale", "changed", currentLanguage, string.Empty);
			}
		}
		if (this.OnConfirm != null)
		{
			this.OnConfirm(currentLanguage);
		}
	}

	public void ButtonsPressed(LanguageButton buttonPressed)
	{
		languageButtons[currentSelected].GetComponent<UToggleButton>().ToggleState = false;
		currentSelected = languageButtons.IndexOf(buttonPressed.gameObject);
		languageButtons[currentSelected].GetComponent<UToggleButton>().ToggleState = true;
		currentLanguage = languageButtons[currentSelected].GetComponent<LanguageButton>().Language;
	}
}
