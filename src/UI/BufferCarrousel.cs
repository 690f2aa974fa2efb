using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
	/// <summary>
	/// Horizontal row over a list of entries that keeps only the item views its width can show,
	/// moving them and filling them with other entries as the container scrolls. Entry i spans
	/// [i, i + 1) item widths from the container's left edge.
	/// </summary>
	public class BufferCarrousel : MonoBehaviour, IDragHandler
	{
		public RectTransform itemContainer;

		/// <summary>
		/// The item view; a component of it implements ICarouselItem.
		/// </summary>
		[SerializeField]
		private GameObject itemPrefab;

		private List<object> entries = new List<object>();
		private List<ICarouselItem> views = new List<ICarouselItem>();
		private List<int> viewEntries = new List<int>();
		private float lastPosition;
		private object centeredEntry;

		/// <summary>
		/// Raised on each drag of the row by the player.
		/// </summary>
		public event Action onDrag;

		/// <summary>
		/// Raised once a frame in which the container moved, whatever moved it.
		/// </summary>
		public event Action onMove;

		private float ItemWidth
		{
			get { return itemPrefab.GetComponent<RectTransform>().rect.width; }
		}

		private float ViewportWidth
		{
			get { return GetComponent<RectTransform>().rect.width; }
		}

		public int Count()
		{
			return entries.Count;
		}

		public void AddItem(object entry)
		{
			entries.Add(entry);
			if(centeredEntry != null)
			{
				CenterItem(centeredEntry);
			}
			UpdateViews();
		}

		/// <summary>
		/// Fills every view again, for entries whose state changed.
		/// </summary>
		public void RefreshItemsData()
		{
			for(int i = 0; i < views.Count; i++)
			{
				views[i].SetData(entries[viewEntries[i]]);
			}
		}

		/// <summary>
		/// Scrolls so the entry sits in the middle of the row, as far as the row's ends allow, and
		/// again as AddItem brings more entries; an entry the row does not hold yet is centred when
		/// AddItem brings it.
		/// </summary>
		public void CenterItem(object entry)
		{
			centeredEntry = entry;
			int index = entries.IndexOf(entry);
			if(index == -1)
			{
				return;
			}
			SetPosition(ViewportWidth * 0.5f - (index + 0.5f) * ItemWidth);
		}

		public void OnDrag(PointerEventData eventData)
		{
			SetPosition(itemContainer.anchoredPosition.x + eventData.delta.x);
			if(onDrag != null)
			{
				onDrag();
			}
		}

		void Update()
		{
			if(itemContainer.anchoredPosition.x != lastPosition)
			{
				lastPosition = itemContainer.anchoredPosition.x;
				UpdateViews();
				if(onMove != null)
				{
					onMove();
				}
			}
		}

		private void SetPosition(float x)
		{
			float min = Mathf.Min(0f, ViewportWidth - entries.Count * ItemWidth);
			Vector2 position = itemContainer.anchoredPosition;
			position.x = Mathf.Clamp(x, min, 0f);
			itemContainer.anchoredPosition = position;
		}

		/// <summary>
		/// Makes as many views as the row shows at once (one more for the partly shown ones), then
		/// gives them the entries from the first one in sight.
		/// </summary>
		private void UpdateViews()
		{
			float itemWidth = ItemWidth;
			int needed = Mathf.Min(entries.Count, Mathf.CeilToInt(ViewportWidth / itemWidth) + 1);
			while(views.Count < needed)
			{
				GameObject view = Instantiate(itemPrefab);
				view.GetComponent<RectTransform>().SetParent(itemContainer, false);
				views.Add(view.GetComponent<ICarouselItem>());
				viewEntries.Add(-1);
			}

			int first = Mathf.Clamp(Mathf.FloorToInt(-itemContainer.anchoredPosition.x / itemWidth), 0, entries.Count - views.Count);
			for(int i = 0; i < views.Count; i++)
			{
				int entry = first + i;
				if(viewEntries[i] != entry)
				{
					viewEntries[i] = entry;
					views[i].SetData(entries[entry]);
				}
				RectTransform viewTransform = views[i].GetTransform();
				viewTransform.anchorMin = new Vector2(0f, 0.5f);
				viewTransform.anchorMax = new Vector2(0f, 0.5f);
				viewTransform.pivot = new Vector2(0f, 0.5f);
				viewTransform.anchoredPosition = new Vector2(entry * itemWidth, 0f);
			}
		}
	}
}
