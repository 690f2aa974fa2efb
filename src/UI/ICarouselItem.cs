using UnityEngine;

namespace UI
{
	/// <summary>
	/// An item view that a BufferCarrousel fills with the data of the entry it shows.
	/// </summary>
	public interface ICarouselItem
	{
		void SetData(object carouselItemData);
		RectTransform GetTransform();
	}
}
