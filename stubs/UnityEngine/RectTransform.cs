// Stand-in for Unity's UnityEngine.RectTransform: a transform placed by anchors, pivot and size inside its parent's rect.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 anchored, min = new Vector2(0.5f, 0.5f), max = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);

		public Vector2 anchoredPosition { get { return anchored; } set { anchored = value; } }
		public Vector2 anchorMin { get { return min; } set { min = value; } }
		public Vector2 anchorMax { get { return max; } set { max = value; } }
		public Vector2 pivot { get { return piv; } set { piv = value; } }
		public Vector2 sizeDelta { get { return size; } set { size = value; } }

		/// <summary>The parent's rect, or the screen's (centred) for a root.</summary>
		Rect ParentRect
		{
			get
			{
				RectTransform pr = p as RectTransform;
				return pr != null ? pr.rect : new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 s = size + Vector2.Scale(max - min, ParentRect.size);
				return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y);
			}
		}

		/// <summary>The point of the parent's rect that anchoredPosition is measured from.</summary>
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				return pr.min + Vector2.Scale(min + Vector2.Scale(max - min, piv), pr.size);
			}
		}

		public override Vector3 localPosition
		{
			get
			{
				Vector2 at = AnchorReference + anchored;
				return new Vector3(at.x, at.y, lp.z);
			}
			set
			{
				anchored = new Vector2(value.x, value.y) - AnchorReference;
				lp.z = value.z;
			}
		}

		internal override void CopyValues(Transform other)
		{
			base.CopyValues(other);
			RectTransform r = other as RectTransform;
			if (r == null)
			{
				anchored = new Vector2(other.lp.x, other.lp.y);
				return;
			}
			anchored = r.anchored;
			min = r.min;
			max = r.max;
			piv = r.piv;
			size = r.size;
		}
	}
}
