/*
 * Runs a settings view with three sections (general, language and credits), switched by hiding all
 * of them in HideScreens and then activating one. Event handlers are added when a section is shown
 * and removed in HideScreens: the general section's language and credits events, and the language
 * section's confirm event. That pairing keeps repeated visits from stacking handlers. Calling
 * CloseOnSectionClose before Start skips the general screen and makes a confirmed language close
 * the whole view; if that view closes before any language was saved, English is saved. The sound
 * and music toggles are set from the active profile a tenth of a second after Start.
 */
using Audio;
using UI;
using UnityEngine;
using System.Collections;
using Localization;

public class SettingsPrompt : View
{
	[SerializeField] private GameObject closeButton;
	[SerializeField] private GameObject credits;
	[SerializeField] private GameObject general;
	[SerializeField] private GameObject language;
	[SerializeField] private UToggleButton soundButton;
	[SerializeField] private UToggleButton musicButton;
	[SerializeField] private TextID appVersionTextID;
	[SerializeField] private TextID unityVersionTextID;
	[SerializeField] private TMPro.TextMeshProUGUI appVersion;
	[SerializeField] private TMPro.TextMeshProUGUI unityVersion;

	/// <summary>
	/// When true, Start shows no section, and confirming a language closes the view instead of
	/// returning to the general section.
	/// </summary>
	private bool closeOnSectionClose;
	/// <summary>
	/// Set by ShowLanguageScreen and read by HideScreens, which removes the confirm handler from
	/// it.
	/// </summary>
	private LanguageSelect languageScript;

	public override void Init(IViewInfo viewInfo)
	{
		SettingsInfo settingsInfo = (SettingsInfo) viewInfo;
	}

	/// <summary>
	/// The close listener is added in both modes, so OnClosedView can apply the default language
	/// when the view closes.
	/// </summary>
	public void Start()
	{
		UIManager.OnClosedView += OnClosedView;
		if(!closeOnSectionClose)		
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "settings_general";
			Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
			ShowGeneralScreen();
		}

		StartCoroutine("SetSoundState");
	}

	/// <summary>
	/// A missing profile value turns the toggle on. A stored value must be a boxed float or the
	/// cast throws; for example, 0 turns the toggle off and 0.8 turns it on.
	/// </summary>
	private IEnumerator SetSoundState()
	{
		yield return new WaitForSeconds(0.1f);

		AudioCategory music = AudioManager.GetCategory("Music");

		if (Preference.ActiveProfile.GetValue("music") != null)
		{
			if ((float)Preference.ActiveProfile.GetValue("music") > 0f)
			{
				musicButton.ToggleState = true;
			}
			else
			{
				musicButton.ToggleState = false;
			}
		}
		else
		{
			musicButton.ToggleState = true;
		}

		AudioCategory sfx = AudioManager.GetCategory("SFX");

		if (Preference.ActiveProfile.GetValue("sound") != null)
		{
			if ((float)Preference.ActiveProfile.GetValue("sound") > 0f)
			{
				soundButton.ToggleState = true;
			}
			else
			{
				soundButton.ToggleState = false;
			}
		}
		else
		{
			soundButton.ToggleState = true;
		}
	}

	/// <summary>
	/// Loads the locale for this session only; unlike SaveLanguage, nothing is written to the
	/// profile.
	/// </summary>
	public void ChangeLanguage( string locale )
	{
		LocalizationManager.Load( locale );
	}

	/// <summary>
	/// On the general section this logs navigation back to the menu and closes the view; on the
	/// language or credits section it returns to the general section instead.
	/// </summary>
	public void CloseButton()
	{
		if (general.activeSelf)
		{
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "settings_general";
			Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "back_button", "menu");
			Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "menu";
		}

		if(general.activeSelf == true)
		{
			UIManager.CloseView(this);
		}
		else
		{
			ShowGeneralScreen();
		}
	}

	/// <summary>
	/// Only takes effect on Start if it is called before Start runs.
	/// </summary>
	public void CloseOnSectionClose()
	{
		closeOnSectionClose = true;
	}

	private void CreditsPressed()
	{
		ShowCreditsScreen();
	}

	/// <summary>
	/// Handlers are removed only from sections that are active, matching the subscriptions made
	/// when they were shown. Credits has no handlers, so it is only hidden.
	/// </summary>
	private void HideScreens()
	{
		if(general != null && general.activeSelf == true)
		{
			general.GetComponent<GeneralSettings>().OnLanguagePressed -= LanguagePressed;
			general.GetComponent<GeneralSettings>().OnCreditsPressed -= CreditsPressed;

			general.SetActive(false);
		}

		if(language != null && language.activeSelf == true)
		{
			languageScript.OnConfirm -= OnLanguageConfirm;
			language.SetActive(false);
		}

		if(credits != null)
		{
			credits.SetActive(false);
		}
	}

	private void LanguagePressed()
	{
		ShowLanguageScreen();
	}

	/// <summary>
	/// The close event fires for every view, so any other view is ignored before the listener
	/// removes itself.
	/// </summary>
	private void OnClosedView(IView view, IViewInfo viewInfo)
	{
		if ( view != this )
		{
			return;
		}

		UIManager.OnClosedView -= OnClosedView;

		SettingsInfo settingsInfo = (SettingsInfo) viewInfo;

		// The presence of the INITIAL_LOC_SET key marks that a language was saved; without it,
		// closing in section-close mode falls back to English.
		if(closeOnSectionClose == true && Preference.ActiveProfile.HasKey("INITIAL_LOC_SET") == false)
		{
			SaveLanguage("en");
		}
	}

	private void OnLanguageConfirm(string language)
	{
		SaveLanguage(language);

		if(closeOnSectionClose == true)
		{
			UIManager.CloseView(this);
		}
		else
		{
			ShowGeneralScreen();
		}
	}

	/// <summary>
	/// Stores the language the manager reports after loading, not the argument itself, and saves
	/// preferences right away.
	/// </summary>
	private void SaveLanguage(string language)
	{
		LocalizationManager.Load(language);
		Preference.ActiveProfile.SetValue("INITIAL_LOC_SET", LocalizationManager.Language);
		Preference.Save();
	}

	/// <summary>
	/// The credits texts are localized format templates, filled with the app version and a fixed
	/// string.
	/// </summary>
	private void ShowCreditsScreen()
	{
		HideScreens();

		appVersion.text = string.Format((string)appVersionTextID, MiscWrapper.GetAppVersion());
		unityVersion.text = string.Format((string)unityVersionTextID, "5.3.4");
		credits.SetActive(true);
	}

	private void ShowGeneralScreen()
	{
		HideScreens();
		general.SetActive(true);
		general.GetComponent<GeneralSettings>().OnLanguagePressed += LanguagePressed;
		general.GetComponent<GeneralSettings>().OnCreditsPressed += CreditsPressed;
	}

	/// <summary>
	/// With initializingLanguage true the close button is hidden, so the section can only be left
	/// by confirming a language.
	/// </summary>
	public void ShowLanguageScreen(bool initializingLanguage = false)
	{
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "settings_general";
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "language_button", "language_select");
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "language_select";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		HideScreens();
		language.SetActive(true);
		languageScript = language.GetComponent<LanguageSelect>();

		if(initializingLanguage == true)
		{
			closeButton.SetActive(false);
		}

		// The confirm handler is added only when the section has a LanguageSelect component;
		// HideScreens later removes it from the same reference.
		if(languageScript != null)
		{
			languageScript.SetStartingLanguage();
			languageScript.OnConfirm += OnLanguageConfirm;
		}
	}
}
