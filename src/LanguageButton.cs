/*
 * Holds one inspector-set language code and, when pressed, hands itself to its LanguageSelect,
 * which reads that code.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
	[SerializeField]
	private string language;

	[SerializeField]
	private LanguageSelect languageSelectScript;

	public string Language
	{
		get
		{
			return language;
		}
	}

	public void ButtonPress(bool pressed)
	{
		languageSelectScript.ButtonsPressed(this);
	}
}
