using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Text field of the game's prompts.
	/// </summary>
	public class UInputField : InputField
	{
		public string CurrentText
		{
			get { return text; }
		}
	}
}
