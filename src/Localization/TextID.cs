using System;

namespace Localization
{
	/// <summary>
	/// A text by its bundle and id, read as a string in the current language.
	/// </summary>
	[Serializable]
	public class TextID
	{
		public string bundleID = string.Empty;
		public string id = string.Empty;

		/// <summary>
		/// Shown instead of the localized text while set.
		/// </summary>
		public string temporary = string.Empty;

		public static implicit operator string(TextID textID)
		{
			if (textID == null)
			{
				return null;
			}
			return string.IsNullOrEmpty(textID.temporary) ? LocalizationManager.GetText(textID.bundleID, textID.id) : textID.temporary;
		}
	}
}
