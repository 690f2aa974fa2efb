using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's coins, item stock and fight loadout. Coins are saved in the profile; item stock lives
/// in each item product's ItemState. Items used in a fight stay reserved until the fight's outcome
/// consumes or clears them.
/// </summary>
public class InventoryManager : Manager<InventoryManager>
{
	public const string CURRENCY_KEY = "CURRENCY";
	private const string PHOTO_BG_PATH = "PhotoBooth/Backgrounds";
	private const string PHOTO_POSE_PATH = "PhotoBooth/Poses";

	/// <summary>
	/// Coins a new profile starts with.
	/// </summary>
	[SerializeField]
	private int startingCurrency;

	private int currency;
	private int[] loadoutItems = new int[0];
	private List<SubItemType> usedItems = new List<SubItemType>();
	private PhotoBoothBGData[] photoBackgrounds;
	private PhotoBoothPoseData[] photoPoses;

	public Action onCurrencyChanged;

	/// <summary>
	/// Raised with the StoreProduct whose stock a purchase raised.
	/// </summary>
	public Action<object> OnItemBought;

	public int Currency
	{
		get { return currency; }
	}

	void Start()
	{
		photoBackgrounds = Resources.LoadAll<PhotoBoothBGData>(PHOTO_BG_PATH);
		photoPoses = Resources.LoadAll<PhotoBoothPoseData>(PHOTO_POSE_PATH);

		if (Preference.ActiveProfile == null)
		{
			Preference.OnProfileLoaded += OnProfileLoaded;
		}
		else
		{
			OnProfileLoaded();
		}
	}

	private void OnProfileLoaded()
	{
		Preference.OnProfileLoaded -= OnProfileLoaded;

		currency = Preference.ActiveProfile.HasKey(CURRENCY_KEY) ? Preference.ActiveProfile.GetValue<int>(CURRENCY_KEY) : startingCurrency;

		if (onCurrencyChanged != null)
		{
			onCurrencyChanged();
		}
	}

	public void addCurrency(int amount)
	{
		SetCurrency(currency + amount);
	}

	public void removeCurrency(int amount)
	{
		SetCurrency(currency - amount);
	}

	private void SetCurrency(int value)
	{
		currency = value;
		Preference.ActiveProfile.SetValue(CURRENCY_KEY, currency);

		if (onCurrencyChanged != null)
		{
			onCurrencyChanged();
		}
	}

	/// <summary>
	/// Adds one to the stock of the item type; bought tells a purchase from a gift.
	/// </summary>
	public void AddItemAmount(SubItemType type, bool bought)
	{
		StoreProduct product = GetItemProduct(type);
		product.state.amount++;
		product.SaveItemState();

		if (bought && OnItemBought != null)
		{
			OnItemBought(product);
		}
	}

	public int GetItemAmount(SubItemType type)
	{
		return GetItemProduct(type).state.amount;
	}

	/// <summary>
	/// The item product ids chosen for the next fight, -1 for an empty slot.
	/// </summary>
	public void SetLoadoutItems(int[] productIds)
	{
		loadoutItems = productIds;
	}

	public int[] GetLoadoutItems()
	{
		return loadoutItems;
	}

	/// <summary>
	/// Reserves one item of the type and applies it to the player's fighter: HP and special energy by
	/// its ratios, its damage boost, its combat effect and its character switch.
	/// </summary>
	public void UseItem(SubItemType type)
	{
		usedItems.Add(type);

		StoreProduct item = GetItemProduct(type);
		CombatManager combat = Manager<CombatManager>.Instance;
		Character player = combat.playerHero;
		player.Hp += player.MaxHP * item.healthRatioRecover;
		player.SpecialMoveEnergy += player.MaxSpecialMoveEnergy * item.powerRatioRecover;
		player.GiveDamageBoost(item.multiplierDuration, item.damageMultiplier);
		player.PlayFX(item.FeedbackFX);
		if (item.IsItemWithEffect())
		{
			combat.ActivateCombatEffect(item.combatEffect);
		}
		if (item.IsItemWithSwitch())
		{
			combat.SwitchCharacter(item.characterSwitch);
		}
	}

	/// <summary>
	/// Takes the items reserved in the fight out of the stock.
	/// </summary>
	public void UseReservedItem()
	{
		for (int i = 0; i < usedItems.Count; i++)
		{
			StoreProduct product = GetItemProduct(usedItems[i]);
			product.state.amount = Mathf.Max(0, product.state.amount - 1);
			product.SaveItemState();
		}

		usedItems.Clear();
	}

	/// <summary>
	/// Gives back the items reserved in the fight.
	/// </summary>
	public void ClearUsedItems()
	{
		usedItems.Clear();
	}

	public PhotoBoothBGData GetRandomPhotoBG()
	{
		return PickRandom(photoBackgrounds.Where(x => !x.locked).ToArray());
	}

	public PhotoBoothPoseData GetRandomPose()
	{
		return PickRandom(photoPoses.Where(x => !x.locked).ToArray());
	}

	private static T PickRandom<T>(T[] choices)
	{
		return choices[UnityEngine.Random.Range(0, choices.Length)];
	}

	private StoreProduct GetItemProduct(SubItemType type)
	{
		return Manager<StoreManager>.Instance.GetProductsBySubType(type)[0];
	}
}
