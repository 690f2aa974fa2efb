// Stand-in for Unity's UnityEngine.UI.Graphic: holds its colour, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

		/// <summary>Nothing is animated: the canvas renderer takes the target colour at once.</summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			// This version calls canvasRenderer without checking it for null, unlike Unity, which
			// returns at once when there is no canvas renderer.
			if (!useRGB && !useAlpha)
			{
				return;
			}
			Color current = canvasRenderer.GetColor();
			if (!useRGB)
			{
				targetColor = new Color(current.r, current.g, current.b, targetColor.a);
			}
			if (!useAlpha)
			{
				targetColor.a = current.a;
			}
			canvasRenderer.SetColor(targetColor);
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
		}
	}
}
