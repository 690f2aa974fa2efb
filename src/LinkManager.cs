/*
 * Supplies outbound link strings for menus as read-only properties. The privacy policy and terms
 * of use links follow LocalizationManager.Language, so the result changes when the language
 * changes, and any code not listed falls back to the English link. The store link always returns
 * the Android market constant, and the remaining properties return fixed constants.
 */
using Localization;
using UnityEngine;

public class LinkManager : Manager<LinkManager>
{
	#region Constants

	const string PRIVACY_DE =    "https://privacy.example/privacy-policy-translations/german/";
	const string PRIVACY_EN =    "https://privacy.example/";
	const string PRIVACY_ES =    "https://privacy.example/privacy-policy-translations/spanish-latin-american/";
	const string PRIVACY_ES_ES = "https://privacy.example/privacy-policy-translations/spanish/";
	const string PRIVACY_FR =    "https://privacy.example/privacy-policy-translations/french/";
	const string PRIVACY_IT =    "https://privacy.example/privacy-policy-translations/italian/";
	const string PRIVACY_NL =    "https://privacy.example/privacy-policy-translations/dutch/";
	const string PRIVACY_PT_BR = "https://privacy.example/privacy-policy-translations/brazilian-portuguese/";
	const string PRIVACY_RU =    "https://privacy.example/privacy-policy-translations/russian/";

	/// <summary>
	/// The store URIs hold PACKAGE_ID and APP_ID placeholders that nothing here replaces.
	/// </summary>
	const string STORE_AMAZON =  "amzn://apps/android?p=PACKAGE_ID";
	const string STORE_ANDROID = "market://details?id=PACKAGE_ID";
	const string STORE_IOS =     "itms-apps://itunes.apple.com/app/idAPP_ID";
	const string STORE_KINDLE =  "http://www.amazon.com/gp/mas/dl/android?p=PACKAGE_ID";

	const string TERMS_OF_USE_DE =    "https://terms.example/german/";
	const string TERMS_OF_USE_EN =    "https://terms.example/";
	const string TERMS_OF_USE_ES =    "https://terms.example/spanish-latin-american/";
	const string TERMS_OF_USE_ES_ES = "https://terms.example/spanish/";
	const string TERMS_OF_USE_FR =    "https://terms.example/french/";
	const string TERMS_OF_USE_IT =    "https://terms.example/italian/";
	const string TERMS_OF_USE_NL =    "https://terms.example/dutch/";
	const string TERMS_OF_USE_PT_BR = "https://terms.example/brazilian-portuguese/";
	const string TERMS_OF_USE_RU =    "https://terms.example/russian/";

	const string TOYS_R_US = "http://toystore.example/search/index.jsp?kw=mashers";

	const string VIDEO_CHANNEL = "https://www.youtube.com/channel/CHANNEL_ID";

	const string WEBSITE = "http://toyshop.example/super-hero-mashers";

	#endregion

	public string privacyPolicyLink
	{
		get
		{
			// Codes are matched exactly, so "es" and "es_ES" pick different regional pages; casing
			// or separators other than these, such as "es-ES", fall to the default.
			switch( LocalizationManager.Language )
			{
				case "de":    return PRIVACY_DE;
				case "en":    return PRIVACY_EN;
				case "es":    return PRIVACY_ES;
				case "es_ES": return PRIVACY_ES_ES;
				case "fr":    return PRIVACY_FR;
				case "it":    return PRIVACY_IT;
				case "nl":    return PRIVACY_NL;
				case "pt_BR": return PRIVACY_PT_BR;
				case "ru":    return PRIVACY_RU;

				default:      return PRIVACY_EN;
			}
		}
	}

	public string storeLink
	{
		get
		{
			// Returns the Android market URI on every platform.
			return STORE_ANDROID;
		}
	}

	public string termsOfUseLink
	{
		get
		{
			// Uses the same code mapping and English fallback as privacyPolicyLink.
			switch( LocalizationManager.Language )
			{
				case "de":    return TERMS_OF_USE_DE;
				case "en":    return TERMS_OF_USE_EN;
				case "es":    return TERMS_OF_USE_ES;
				case "es_ES": return TERMS_OF_USE_ES_ES;
				case "fr":    return TERMS_OF_USE_FR;
				case "it":    return TERMS_OF_USE_IT;
				case "nl":    return TERMS_OF_USE_NL;
				case "pt_BR": return TERMS_OF_USE_PT_BR;
				case "ru":    return TERMS_OF_USE_RU;

				default:      return TERMS_OF_USE_EN;
			}
		}
	}

	public string belriVexLink
	{
		get { return TOYS_R_US; }
	}

	public string videoChannelLink
	{
		get { return VIDEO_CHANNEL; }
	}

	public string websiteLink
	{
		get { return WEBSITE; }
	}
}
