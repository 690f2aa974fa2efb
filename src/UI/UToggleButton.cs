using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
	/// <summary>
	/// A button with an on/off state, flipped by each click of the interactable button, that shows the
	/// graphic of its state.
	/// </summary>
	public class UToggleButton : UButton
	{
		[SerializeField]
		private GameObject onGraphic;

		[SerializeField]
		private GameObject offGraphic;

		private bool toggleState;

		public bool ToggleState
		{
			get { return toggleState; }
			set
			{
				toggleState = value;
				onGraphic.SetActive(value);
				offGraphic.SetActive(!value);
			}
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			base.OnPointerClick(eventData);

			if (Interactable)
			{
				ToggleState = !ToggleState;
			}
		}
	}
}
