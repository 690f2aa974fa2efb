/*
 * Shows one hero product from the store: its image, title and description, an item ribbon and icon
 * when the hero has an unlockable item, and three stat displays. The product arrives through the
 * static HeroProduct setter, which must be set before Start and is cleared on destroy.
 * InitializeHero must run before InitializeStats, because the stats read the hero it looks up.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopItemPrompt : View
{
	private const float DEFAULT_PERCENT = 0.5f;

	[SerializeField] private GameObject itemRibbon;
	[SerializeField] private RawImage itemImage;
	[SerializeField] private RawImage heroImage;
	[SerializeField] private StatDisplay damageStatDisplay;
	[SerializeField] private StatDisplay healthStatDisplay;
	[SerializeField] private StatDisplay powerStatDisplay;
	[SerializeField] private TextMeshProUGUI description;
	[SerializeField] private TextMeshProUGUI title;

	private static StoreProduct heroProduct;
	private CharacterDefinition hero;

	[HideInInspector]
	public static StoreProduct HeroProduct
	{
		set
		{
			heroProduct = value;
		}
	}

	private void Start()
	{
		InitializeHero();
		InitializeStats();
	}

	private void OnDestroy()
	{
		// Clearing the static keeps a later prompt from reusing this product if the setter is not
		// called again.
		heroProduct = null;
	}

	private void InitializeHero()
	{
		hero = Manager<CharacterManager>.Instance.GetCharacterDefinitionById( heroProduct.heroID );

		bool hasUnlockableItem = hero.UnlockableItem != null;

		heroImage.texture = Manager<TextureManager>.Instance.GetFullPersoImage(heroProduct.heroID);
		title.text = (string)heroProduct.title;
		description.text = (string)heroProduct.description;

		itemRibbon.SetActive( hasUnlockableItem );

		itemImage.texture = hasUnlockableItem ? (Texture2D)hero.UnlockableItem.icon256 : null;
	}

	private void InitializeStats()
	{
		damageStatDisplay.FreezePercentChange( DEFAULT_PERCENT, hero.GetDamagePercentage() );
		healthStatDisplay.FreezePercentChange( DEFAULT_PERCENT, hero.GetHealthPercentage() );
		powerStatDisplay.FreezePercentChange( DEFAULT_PERCENT, hero.GetPowerPercentage() );
	}

	/// <summary>
	/// Copies the hero's percentages into StatsPrompt's static fields, which that prompt reads when
	/// it starts.
	/// </summary>
	public void OnInfo()
	{
		StatsPrompt.damagePercentage = hero.GetDamagePercentage();
		StatsPrompt.healthPercentage = hero.GetHealthPercentage();
		StatsPrompt.powerPercentage = hero.GetPowerPercentage();
	}
}
