using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item slot of the combat HUD, showing the loadout item it holds.
/// </summary>
public class CombatHudItem : MonoBehaviour
{
	public RawImage icon;

	[HideInInspector]
	public StoreProduct Product;

	public void SetItem(StoreProduct product)
	{
		Product = product;
		icon.texture = product.icon256;
	}
}
