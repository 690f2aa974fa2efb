using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Localization
{
	/// <summary>
	/// The game's texts in one language, from Resources/Localization/LANGUAGE.json: an object of
	/// bundles, each an object of texts by id. Until a language is loaded, the one loaded last
	/// (kept in PlayerPrefs) is, or else the device's.
	/// </summary>
	public static class LocalizationManager
	{
		private const string PATH = "Localization/";
		private const string DEFAULT_LANGUAGE = "en";
		private const string LANGUAGE_KEY = "Language";

		private static string language;
		private static Dictionary<string, Dictionary<string, string>> texts;

		public static event Action OnLocalizationLoaded;

		public static string Language
		{
			get
			{
				EnsureLoaded();
				return language;
			}
		}

		/// <summary>
		/// A language without texts falls back to English, and Language then reports English.
		/// </summary>
		public static void Load(string language)
		{
			TextAsset file = Resources.Load<TextAsset>(PATH + language);
			if (file == null)
			{
				language = DEFAULT_LANGUAGE;
				file = Resources.Load<TextAsset>(PATH + language);
			}

			LocalizationManager.language = language;
			PlayerPrefs.SetString(LANGUAGE_KEY, language);
			texts = file == null ? new Dictionary<string, Dictionary<string, string>>() : JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(file.text);

			if (OnLocalizationLoaded != null)
			{
				OnLocalizationLoaded();
			}
		}

		/// <summary>
		/// The text, or its id when the language has none for it.
		/// </summary>
		public static string GetText(string bundleID, string id)
		{
			EnsureLoaded();

			Dictionary<string, string> bundle;
			string text;
			if (texts.TryGetValue(bundleID, out bundle) && bundle.TryGetValue(id, out text))
			{
				return text;
			}
			return id;
		}

		public static string GetDeviceLanguage()
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.German:
					return "de";
				case SystemLanguage.Spanish:
					return "es";
				case SystemLanguage.French:
					return "fr";
				case SystemLanguage.Italian:
					return "it";
				case SystemLanguage.Dutch:
					return "nl";
				case SystemLanguage.Portuguese:
					return "pt_BR";
				case SystemLanguage.Russian:
					return "ru";
				default:
					return DEFAULT_LANGUAGE;
			}
		}

		private static void EnsureLoaded()
		{
			if (texts == null)
			{
				Load(PlayerPrefs.GetString(LANGUAGE_KEY, GetDeviceLanguage()));
			}
		}
	}
}
