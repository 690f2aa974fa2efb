// Stand-in for TextMesh Pro's TMPro.TMP_Text: keeps its text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	/// <summary>
	/// Setting text only stores it; nothing is rendered.
	/// </summary>
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_text = string.Empty;

		public virtual string text { get { return m_text; } set { m_text = value; } }

		public float alpha
		{
			get { return color.a; }
			set
			{
				Color c = color;
				c.a = value;
				color = c;
			}
		}
	}
}
