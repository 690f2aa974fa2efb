using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One basket slot of the item loadout. Tapping an equipped slot takes its item out of the basket.
/// </summary>
public class ItemMiniSelector : MonoBehaviour
{
	[SerializeField]
	private UButton equippedWrapper;

	[SerializeField]
	private RawImage icon;

	private StoreProduct item;

	public UButton EquippedWrapper
	{
		get { return equippedWrapper; }
	}

	/// <summary>
	/// The equipped item, null for an empty slot.
	/// </summary>
	public StoreProduct Item
	{
		get { return item; }
		set
		{
			item = value;
			equippedWrapper.gameObject.SetActive(item != null);
			if (item != null)
			{
				icon.texture = item.icon256;
			}
		}
	}

	void Awake()
	{
		equippedWrapper.onClick.AddListener(Unequip);
		Item = null;
	}

	public void Unequip()
	{
		Item = null;
		ItemLoadoutPrompt.Instance.OnLoadoutChanged();
	}
}
