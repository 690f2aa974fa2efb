using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
	/// <summary>
	/// Horizontal pager over the children of its content. Dragging moves the content; on release it
	/// glides until the item nearest its centre is centred, and that item becomes the current one.
	/// An item is centred when content and item anchored x positions add up to 0.
	/// </summary>
	public class Carrousel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private const float SNAP_SPEED = 10f;

		[SerializeField]
		private RectTransform content;

		[SerializeField]
		private List<CarrouselEffect> effects;

		private List<RectTransform> items = new List<RectTransform>();
		private RectTransform currentItem;
		private RectTransform tempCurrentItem;
		private bool settling;

		/// <summary>
		/// Raised with the current item and the item nearest the centre when that one changes while
		/// moving, and with no temporary item once the carrousel settles.
		/// </summary>
		public event Action<RectTransform, RectTransform> OnCurrentItemChanged;

		public void OnBeginDrag(PointerEventData eventData)
		{
			settling = false;
		}

		/// <summary>
		/// The content stops where the first or the last item is centred.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
			if(items.Count == 0)
			{
				return;
			}
			float min = float.MaxValue;
			float max = float.MinValue;
			for(int i = 0; i < items.Count; i++)
			{
				min = Mathf.Min(min, items[i].anchoredPosition.x);
				max = Mathf.Max(max, items[i].anchoredPosition.x);
			}
			Vector2 position = content.anchoredPosition;
			position.x = Mathf.Clamp(position.x + eventData.delta.x, -max, -min);
			content.anchoredPosition = position;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			settling = true;
		}

		void Update()
		{
			if(content.childCount != items.Count)
			{
				RefreshItems();
			}
			if(items.Count == 0)
			{
				return;
			}

			RectTransform nearest = FindNearestItem();
			if(nearest != tempCurrentItem)
			{
				tempCurrentItem = nearest;
				if(OnCurrentItemChanged != null)
				{
					OnCurrentItemChanged(currentItem, tempCurrentItem);
				}
			}

			if(settling)
			{
				Settle();
			}

			for(int i = 0; i < items.Count; i++)
			{
				float offset = (content.anchoredPosition.x + items[i].anchoredPosition.x) / items[i].rect.width;
				for(int j = 0; j < effects.Count; j++)
				{
					effects[j].UpdateItem(items[i], offset);
				}
			}
		}

		private void Settle()
		{
			Vector2 position = content.anchoredPosition;
			float target = -tempCurrentItem.anchoredPosition.x;
			position.x = Mathf.Lerp(position.x, target, Mathf.Clamp01(Time.unscaledDeltaTime * SNAP_SPEED));
			if(Mathf.Abs(position.x - target) < 0.5f)
			{
				position.x = target;
				settling = false;
				currentItem = tempCurrentItem;
				if(OnCurrentItemChanged != null)
				{
					OnCurrentItemChanged(currentItem, null);
				}
			}
			content.anchoredPosition = position;
		}

		private RectTransform FindNearestItem()
		{
			RectTransform nearest = null;
			float distance = float.MaxValue;
			for(int i = 0; i < items.Count; i++)
			{
				float itemDistance = Mathf.Abs(content.anchoredPosition.x + items[i].anchoredPosition.x);
				if(itemDistance < distance)
				{
					distance = itemDistance;
					nearest = items[i];
				}
			}
			return nearest;
		}

		private void RefreshItems()
		{
			items.Clear();
			for(int i = 0; i < content.childCount; i++)
			{
				items.Add(content.GetChild(i).GetComponent<RectTransform>());
			}
			for(int i = 0; i < effects.Count; i++)
			{
				effects[i].RefreshItems(items);
			}
			if(!items.Contains(currentItem))
			{
				currentItem = items.Count > 0 ? FindNearestItem() : null;
			}
		}
	}
}
