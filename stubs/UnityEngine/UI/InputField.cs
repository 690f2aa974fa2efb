// Stand-in for Unity's UnityEngine.UI.InputField: keeps its text (typed by code, no keyboard).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		string m_Text = string.Empty;
		[SerializeField]
		OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary>A change invokes onValueChanged with the new text.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? string.Empty;
				if (m_Text != value)
				{
					m_Text = value;
					m_OnValueChanged.Invoke(value);
				}
			}
		}
	}
}
