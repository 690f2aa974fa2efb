using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets an opponent use the items of its EnemySetting, one at most per turn: each turn the next
/// item is used with USE_CHANCE odds. An item restores HP and special energy by its ratios, gives
/// its damage boost for its duration and plays its feedback effect.
/// </summary>
public class EnemyItemUser : MonoBehaviour
{
	private const float USE_CHANCE = 0.3f;

	private Character character;
	private List<SubItemType> items = new List<SubItemType>();

	public void Init(Character character, EnemySetting setting)
	{
		this.character = character;
		if (setting.itemList != null)
		{
			items.AddRange(setting.itemList);
		}
	}

	public void TryToUseItem()
	{
		if (items.Count == 0 || Random.value >= USE_CHANCE)
		{
			return;
		}

		StoreProduct[] products = Manager<StoreManager>.Instance.GetProductsBySubType(items[0]);
		items.RemoveAt(0);
		if (products.Length == 0)
		{
			return;
		}
		StoreProduct item = products[0];

		character.Hp += character.MaxHP * item.healthRatioRecover;
		character.SpecialMoveEnergy += character.MaxSpecialMoveEnergy * item.powerRatioRecover;
		character.GiveDamageBoost(item.multiplierDuration, item.damageMultiplier);
		character.PlayFX(item.FeedbackFX);
	}
}
