// Stand-in for Unity's UnityEngine.UI.AnimationTriggers.
using System;

namespace UnityEngine.UI
{
	[Serializable]
	public class AnimationTriggers
	{
		[SerializeField]
		string m_NormalTrigger = "Normal";
		[SerializeField]
		string m_HighlightedTrigger = "Highlighted";
		[SerializeField]
		string m_PressedTrigger = "Pressed";
		[SerializeField]
		string m_DisabledTrigger = "Disabled";

		public string normalTrigger { get { return m_NormalTrigger; } set { m_NormalTrigger = value; } }
		public string highlightedTrigger { get { return m_HighlightedTrigger; } set { m_HighlightedTrigger = value; } }
		public string pressedTrigger { get { return m_PressedTrigger; } set { m_PressedTrigger = value; } }
		public string disabledTrigger { get { return m_DisabledTrigger; } set { m_DisabledTrigger = value; } }
	}
}
