/*
 * Describes one store entry as a ScriptableObject. Its type decides what Award grants: a hero
 * unlock, an item, extra amount on another product, or every product of a value pack. The type
 * also decides how IsUnlocked answers. ParseFuseParams can override the title, description, price,
 * discount and store ID at runtime from a key=value string, and StoreID then prefers that runtime
 * ID. Per-product state is kept in the active profile under KEY plus the product ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using Inspector;
using Localization;
using FX;

/// <summary>
/// This object is the visible items from the store
/// </summary>
[System.Serializable]
public class StoreProduct : ScriptableObject
{
	/// <summary>
	/// Prefix of the profile key that SaveItemState writes, so productID 42 gives "ITEM_42".
	/// </summary>
	[HideInInspector]
	public const string KEY = "ITEM_";

	/// <summary>
	/// The fuse ID fields are not serialized. They start empty and are set only by the "id" entry
	/// in ParseFuseParams.
	/// </summary>
	[System.NonSerialized][Inspect][ReadOnly]
	private string fuseAmazonID = string.Empty;

	[SerializeField]
	private string amazonID;

	[SerializeField]
	private string androidID;

	[SerializeField]
	private string editorID;

	[SerializeField]
	private string iphoneID;

    [System.NonSerialized][ReadOnly][Inspect]
    private string fuseAndroidID = string.Empty;

    [System.NonSerialized][Inspect][ReadOnly]
    private string fuseIphoneID = string.Empty;

    /// <summary>
    /// Each Inspect argument names one of the Is... predicates defined below, which test the type
    /// and, for some, a flag.
    /// </summary>
    [Inspect("IsItemWithSwitch", true)]
	public CharacterSwitch characterSwitch;

	[Inspect("IsItemWithEffect", true)]
	public CombatEffect combatEffect;

	/// <summary>
	/// The FX that play when you select this item
	/// </summary>
	[Inspect("IsItem",true)]
	public FXDefinition FeedbackFX;

    [System.NonSerialized][Inspect][ReadOnly]
    public string fuseDescription = string.Empty;

    [System.NonSerialized][Inspect][ReadOnly]
    public string fuseTitle = string.Empty;

	/// <summary>
	/// Saved by SaveItemState. ItemUnlock awards add to another product's amount here.
	/// </summary>
	[HideInInspector]
	public ItemState state;

	/// <summary>
	/// A value pack awards each of these, and IsUnlocked checks all of them for value packs and
	/// item unlocks.
	/// </summary>
	[Inspect("IsValuePack")]
	public StoreProduct[] products;

	public StoreProductType type;

	[Inspect("IsItemUnlock", true)]
	public SubItemType itemToUnlock;

	[Inspect("IsItem", true)]
	public SubItemType itemType;

    [System.NonSerialized]
    public string ribbonHeader1 = string.Empty;

	[Inspect]
	public TextID description;

	[Inspect]
	public TextID title;

    [SerializeField]
    public TextureReference icon256;

    [SerializeField]
    public TextureReference icon512;

    public List<string> AmazonProductIDList;

    public List<string> AndroidProductIDList;

    public List<string> IOSProductIDList;

    [SerializeField]
    public string AnalyticsTag;

    [SerializeField]
    public string fuseKey;

    [Inspect("IsValuePack", true)]
    [SerializeField]
    public string smallImgFuseKey;

    [Inspect("IsValuePack", true)]
    [SerializeField]
    public string mediumImgFuseKey;

    [Inspect("IsValuePack", true)]
    [SerializeField]
    public string largeImgFuseKey;

    [Inspect("IsItem",true)]
    public bool allowSwitchCharacter;

    public bool buyWithSoftCurrency;

    [Inspect("IsItem", true)]
    public bool enemyCanUseItem;

    [Inspect("IsItem",true)]
    public bool hasCombatEffect;

    [System.NonSerialized]
    public bool isNew;

    [System.NonSerialized]
    public bool showRibbon;

    public bool unlockable;

    public int flashFrame;

    public int heroID;

    public int levelNeeded;

    [Inspect("IsItem", true)]
    public int multiplierDuration;

    public int productID;

    public int productOrderID;

    [System.NonSerialized]
    public int fuseSortOrder;

    [Inspect("IsItem", true)]
    public int softCost;

    [Inspect("IsItemUnlock", true)]
    public int unlockAmount;

    [Inspect("IsHero", true)]
    public int mashLabPackID;

    [Inspect("IsItem", true)]
    public float damageMultiplier;

    [System.NonSerialized]
    public float discountPercentage;

    [Inspect("IsItem", true)]
    public float healthRatioRecover;

    [Inspect("IsItem", true)]
    public float powerRatioRecover;

    public void Award()
	{
		// A type with no case here awards nothing.
		switch(type)
		{
			case StoreProductType.Hero:
				Manager<CharacterManager>.Instance.AddUnlockedId(heroID);
				break;
			case StoreProductType.Item:
				Manager<InventoryManager>.Instance.AddItemAmount(itemType,true);
				break;
			case StoreProductType.ItemUnlock:

				// The grant goes to the first product returned for the itemToUnlock sub-type, and
				// that product's state is saved at once under its own key.
				var unlockedProduct=Manager<StoreManager>.Instance.GetProductsBySubType(itemToUnlock)[0];

				// The grant is the unlockAmount that the shop's tile shows.
				unlockedProduct.state.amount+= unlockAmount;

				unlockedProduct.SaveItemState();

				break;

			case StoreProductType.ValuePack:
			
				// Entries are awarded in order, and an entry that is itself a value pack recurses
				// into its own products.
				for(int i=0;i<this.products.Length;i++)
				{
					products[i].Award();
				}

				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Returns only the serialized Android ID and ignores any runtime override that StoreID would
	/// prefer.
	/// </summary>
	public string DefaultStoreID
	{
		get
		{
			return androidID;
		}
	}

	public bool IsItem()
	{
		return type == StoreProductType.Item;
	}

	public bool IsItemUnlock()
	{
		return type == StoreProductType.ItemUnlock;
	}

	public bool IsValuePack()
	{
		return type == StoreProductType.ValuePack;
	}

	public bool IsHero()
	{
		return type == StoreProductType.Hero;
	}

	public bool IsItemWithEffect()
	{
		return type == StoreProductType.Item && hasCombatEffect;
	}

	public bool IsItemWithSwitch()
	{
		return type == StoreProductType.Item && allowSwitchCharacter;
	}

	public bool IsUnlocked()
	{
		switch(type)
		{
			case StoreProductType.Hero:
				return Manager<CharacterManager>.Instance.IsIdUnlocked(heroID);
			case StoreProductType.Item:
				// An item with heroID -1 counts as unlocked without asking CharacterManager.
				return heroID == -1 ||  Manager<CharacterManager>.Instance.IsIdUnlocked(heroID);
			case StoreProductType.ValuePack:
			case StoreProductType.ItemUnlock:
				// True only when every sub-product is unlocked, and true for an empty products
				// array.
				bool result = true;

				for(int i=0;i<products.Length;i++)
				{
					if(!products[i].IsUnlocked())
					{
						result = false;
					}
				}
				return result;
			default:
				return false;
		}
	}

    public void ParseFuseParams(string value)
    {
        Debug.Log("Parsing Fuse Params");
        if (value != null && value != string.Empty)
        {
            // The first and last characters are dropped as enclosing brackets, and the rest is
            // split on ", " or "; ". For example, {name="Pack", price="50"} yields name="Pack" and
            // price="50".
            string[] split = value.Substring(1, value.Length - 2).Split(new string[2] { ", ", "; " }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < split.Length; i++)
            {
                // Values arrive quoted, so Substring(1, Length - 2) strips the quotes; for price,
                // "50" becomes 50.
                string[] subValues = split[i].Split('=');
                switch (subValues[0])
                {
                    case "name":
                        fuseTitle = subValues[1].Substring(1, subValues[1].Length - 2);
                        break;
                    case "id":
                        fuseIphoneID = subValues[1].Substring(1, subValues[1].Length - 2);
                        fuseAndroidID = subValues[1].Substring(1, subValues[1].Length - 2);
                        // The single runtime ID is copied to all three platform fields.
                        fuseAmazonID = subValues[1].Substring(1, subValues[1].Length - 2);
                        Debug.LogWarning("Fuse has sent an updated product ID for " + (string)title + ", verify this is correct: " + fuseAmazonID);
                        break;
                    case "isNew":
                        // The two flags just look for "true" in the lowercased raw value, quotes
                        // included.
                        isNew = subValues[1].ToLower().Contains("true");
                        break;
                    case "showDiscount":
                        showRibbon = subValues[1].ToLower().Contains("true");
                        break;
                    case "discountPercentage":
                        // Parsed with the invariant culture, so the decimal separator must be a
                        // dot.
                        discountPercentage = float.Parse(subValues[1].Substring(1, subValues[1].Length - 2), CultureInfo.InvariantCulture);
                        break;
                    case "imagePath":
                        break;
                    case "ribbonHeader1":
                        ribbonHeader1 = subValues[1].Substring(1, subValues[1].Length - 2);
                        break;
                    case "descHeader1":
                        fuseDescription = subValues[1].Substring(1, subValues[1].Length - 2);
                        break;
                    case "price":
                        softCost = int.Parse(subValues[1].Substring(1, subValues[1].Length - 2));
                        break;
                    // Both spellings of this key set mashLabPackID, and any other key is ignored.
                    case "MixDisplay":
                    case "mixDisplay":
                        mashLabPackID = int.Parse(subValues[1].Substring(1, subValues[1].Length - 2));
                        break;
                    default:
                        break;
                }
            }
        }
    }

	public void SaveItemState()
	{
        // Award calls this after changing an ItemUnlock target's amount, so the new amount reaches
        // the active profile.
        Preference.ActiveProfile.SetValue(KEY + productID, state);
	}

    public string StoreID
    {
        get
        {
            // Any non-empty ID set by ParseFuseParams wins over the serialized Android ID.
            if (fuseAndroidID != string.Empty)
            {
                return fuseAndroidID;
            }
            else
            {
                return androidID;
            }
        }
    }
}
