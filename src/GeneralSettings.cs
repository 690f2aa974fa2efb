/*
 * Drives a settings panel: it shows a flag for the current localization language, flips music and
 * sound volume between off and on and saves each change to the active profile, and passes credits
 * and language presses on to listeners through events.
 */
using Audio;
using Localization;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class FlagsDef
{
	public string language;

	public TextureReference flag;
}

public class GeneralSettings : MonoBehaviour
{
	[SerializeField]
	private List<FlagsDef> flagsTexture;

	[SerializeField]
	private RawImage iconFlagTexture;

	public event GenericEventHandler OnLanguagePressed;

	public event GenericEventHandler OnCreditsPressed;

	private void Start()
	{
		// The flag is set once now and again on each OnLocalizationLoaded; OnDestroy removes the
		// handler so the static event no longer reaches a destroyed panel.
		LocalizationUpdated();
		LocalizationManager.OnLocalizationLoaded += LocalizationUpdated;
	}

	private void OnDestroy()
	{
		LocalizationManager.OnLocalizationLoaded -= LocalizationUpdated;
	}

	public void CreditsPressed()
	{
		if (this.OnCreditsPressed != null)
		{
			this.OnCreditsPressed();
		}
	}

	public void FlagsPressed()
	{
		if (this.OnLanguagePressed != null)
		{
			this.OnLanguagePressed();
		}
	}

	private void LocalizationUpdated()
	{
		string newLanguage = LocalizationManager.Language;
		FlagsDef flagsDef = flagsTexture.Find((FlagsDef flagElement) => flagElement.language == newLanguage);
		iconFlagTexture.texture = flagsDef.flag;
	}

	public void MusicPressed()
	{
		AudioCategory category = AudioManager.GetCategory("Music");
		// Any volume below 0.5 turns music on at 0.9 and anything else turns it off, so 0.3
		// becomes 0.9 and 0.9 becomes 0.
		category.Volume = ((!(category.Volume < 0.5f)) ? 0f : 0.9f);
		Preference.ActiveProfile.SetValue("music", category.Volume);
	}

	public void SoundsPressed()
	{
		AudioCategory category = AudioManager.GetCategory("SFX");
		// SFX flips between 0 and 1, and the button sound plays only after sound has just been
		// switched on.
		category.Volume = ((!(category.Volume < 0.5f)) ? 0 : 1);
		if (category.Volume >= 0.5f)
		{
			AudioManager.Play(Manager<ReferenceManager>.Instance.sfxBtnGeneric);
		}
		Preference.ActiveProfile.SetValue("sound", category.Volume);
	}
}
