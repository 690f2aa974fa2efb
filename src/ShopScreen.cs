/*
 * Drives a shop view with three tabs, plus a promo panel for the first ordered value pack: heroes
 * in two scroll-linked carousel rows, item unlocks and value packs. SwitchCategory is the one path
 * between tabs. It clears every container, builds the chosen tab, swaps the tab texture and logs a
 * page view. Hero rows are filled once and only refreshed on later visits. Purchases go through
 * the store manager, and one handler takes the result, logs payment analytics and forces a rebuild
 * of the current tab. While the view exists the main camera is disabled and a static Instance
 * points at it; OnDestroy restores the camera and resets both statics.
 */
using UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class ShopScreen : View
{
	public enum ShopCategory
	{
		None,
		Character,
		Item,
		Pack
	}

	/// <summary>
	/// Number of heroes placed in each row at once; the rest are added one per frame by
	/// SpawnOtherHeroes.
	/// </summary>
	private const int initialHeroSpawnCount = 3;

	private static ShopScreen instance;
	/// <summary>
	/// Null until set; InitialCategory then reads as Pack. It is reset on destroy, so each new shop
	/// falls back to Pack unless it is set again.
	/// </summary>
	private static ShopCategory? initialCategory;

	[SerializeField] private Animator promoPanelAnimator;
	[SerializeField] private BufferCarrousel characterTopRow;
	[SerializeField] private BufferCarrousel characterBottomRow;
	[SerializeField] private GameObject promoPanelObject;
	[SerializeField] private GameObject promoPanelWrapper;
	[SerializeField] private GameObject shopCharacterPrefab;
	[SerializeField] private GameObject shopCharacterWrapper;
	[SerializeField] private GameObject shopItemPrefab;
	[SerializeField] private GameObject shopItemWrapper;
	[SerializeField] private GameObject shopPackPrefab;
	[SerializeField] private GameObject shopPackWrapper;
	[SerializeField] private GridLayoutGroup characterGridLayout;
	[SerializeField] private PromoPanel promoPanel;
	[SerializeField] private RawImage categoryTab;
	[SerializeField] private RectTransform shopItemContainer;
	[SerializeField] private RectTransform shopPackContainer;

	/// <summary>
	/// Starts as None, the enum default, so the first SwitchCategory call always builds a tab.
	/// </summary>
	private ShopCategory currentCategory;
	[SerializeField] private Texture2D leftTabTexture;
	[SerializeField] private Texture2D middleTabTexture;
	[SerializeField] private Texture2D rightTabTexture;
	[SerializeField] private UButton characterTabButton;
	[SerializeField] private UButton itemTabButton;
	[SerializeField] private UButton packTabButton;

	private List<ShopCharacter> shopCharacters;
	private List<ShopItem> shopItems;
	private List<ShopPack> shopPacks;
	private List<StoreProduct> activeProducts;
	private RectTransform characterBottomRowTransform;
	private RectTransform characterTopRowTransform;
	private bool charactersInitialized;
	[HideInInspector]
	public static int heroIDToScrollTo = -1;
	private Camera mainCamera;
	/// <summary>
	/// The row the user last dragged, or the row ScrollToHero centred. Only that row's moves are
	/// copied to the other row.
	/// </summary>
	private RectTransform lastDrag;

	public static ShopScreen Instance
	{
		get
		{
			return instance;
		}
	}

	public static ShopCategory InitialCategory
	{
		get
		{
			return initialCategory ?? ShopCategory.Pack;
		}
		set
		{
			initialCategory = value;
		}
	}

	private void Start()
	{
		mainCamera = Camera.main;
		mainCamera.enabled = false;

		characterBottomRowTransform = characterBottomRow.itemContainer;
		characterTopRowTransform = characterTopRow.itemContainer;

		// Hides every wrapper before the initial tab is built, so only that tab's wrapper ends up
		// active.
		ClearAllContainers();

		SwitchCategory(
			category: InitialCategory,
			forceRefresh: false,
			firstVisit: true
		);
		characterTabButton.onClick.AddListener(() => SwitchCategory(category: ShopCategory.Character));
		itemTabButton.onClick.AddListener(() => SwitchCategory(category: ShopCategory.Item));
		packTabButton.onClick.AddListener(() => SwitchCategory(category: ShopCategory.Pack));

		InitializePromo();

		// Assigned after the initial tab is built.
		instance = this;

		characterTopRow.onMove += OnCharacterTopRowMove;
		characterBottomRow.onMove += OnCharacterBottomRowMove;

		characterTopRow.onDrag += OnCharacterTopRowDrag;
		characterBottomRow.onDrag += OnCharacterBottomRowDrag;
	}

	private void OnCharacterBottomRowDrag()
	{
		lastDrag = characterBottomRowTransform;
	}

	private void OnCharacterTopRowDrag()
	{
		lastDrag = characterTopRowTransform;
	}

	/// <summary>
	/// Copies only x, keeping the follower's own y. The check skips the move unless the top row was
	/// the one dragged, so the follower's move event cannot echo back.
	/// </summary>
	private void OnCharacterTopRowMove()
	{
		if (lastDrag == characterTopRowTransform)
		{
			Vector2 copy = characterBottomRowTransform.anchoredPosition;
			copy.x = characterTopRowTransform.anchoredPosition.x;

			characterBottomRowTransform.anchoredPosition = copy;
		}
	}

	private void OnCharacterBottomRowMove()
	{
		if (lastDrag == characterBottomRowTransform)
		{
			Vector2 copy = characterTopRowTransform.anchoredPosition;
			copy.x = characterBottomRowTransform.anchoredPosition.x;

			characterTopRowTransform.anchoredPosition = copy;
		}
	}

	/// <summary>
	/// The purchase handlers are removed here as well, in case a purchase result is still pending
	/// when the view goes away.
	/// </summary>
	private void OnDestroy()
	{
		mainCamera.enabled = true;

		characterTopRow.onMove -= OnCharacterTopRowMove;
		characterBottomRow.onMove -= OnCharacterBottomRowMove;

		characterTopRow.onDrag -= OnCharacterTopRowDrag;
		characterBottomRow.onDrag -= OnCharacterBottomRowDrag;

		StoreManager.OnPurchaseCancelled -= PurchaseCompleted;
		StoreManager.OnPurchaseCompleted -= PurchaseCompleted;
		StoreManager.OnPurchaseFailed -= PurchaseCompleted;

		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "back_button", "mix_lab");
		ClearAllContainers();
		instance = null;
		initialCategory = null;
	}

	private void ClearAllContainers()
	{
		ClearContainer(shopItemContainer);
		ClearContainer(shopPackContainer);

		shopCharacterWrapper.SetActive(false);
		shopItemWrapper.SetActive(false);
		shopPackWrapper.SetActive(false);
		promoPanelWrapper.SetActive(false);
	}

	/// <summary>
	/// Destroy is deferred until the end of the frame, so DetachChildren removes the children from
	/// the container at once. Without it, content built in the same call would sit beside the old
	/// children.
	/// </summary>
	private void ClearContainer(RectTransform container)
	{
		int children = container.childCount;
		while (children > 0)
		{
			Destroy(container.GetChild(--children).gameObject);	
		}

		container.DetachChildren();
	}

	/// <summary>
	/// The first call splits the ordered hero list: even indices go to the top row and odd ones to
	/// the bottom, each stopping at three. For example, 0, 2, 4 go on top and 1, 3, 5 below, and
	/// SpawnOtherHeroes adds the rest. Later calls only refresh the data of items already placed.
	/// </summary>
	private void InitializeCharacters()
	{
		if (!charactersInitialized)
		{
			charactersInitialized = true;

			StoreProduct[] products = Manager<StoreManager>.Instance.GetFuseOrderedProducts(StoreProductType.Hero);
			shopCharacters = new List<ShopCharacter>();

			for (int i = 0; i < products.Length; i += 2)
			{
				characterTopRow.AddItem(products[i]);

				if(characterTopRow.Count() >=  initialHeroSpawnCount)
				{
					break;
				}
			}

			for (int i = 1; i < products.Length; i += 2)
			{
				characterBottomRow.AddItem(products[i]);

				if (characterBottomRow.Count() >= initialHeroSpawnCount)
				{
					break;
				}
			}

			StartCoroutine(SpawnOtherHeroes(products));
		}
		else
		{		
			characterTopRow.RefreshItemsData();
			characterBottomRow.RefreshItemsData();
		}
	}
	/// <summary>
	/// Waits one frame, then alternates top and bottom from index 6, with one hero per frame. With
	/// 11 products, 6, 8 and 10 go on top and 7 and 9 below; with 6 or fewer, nothing is added.
	/// </summary>
	private IEnumerator SpawnOtherHeroes(StoreProduct[] products)
	{

		yield return null;
		int currentIndex = initialHeroSpawnCount * 2;//because there will be other one aswell 

		while (currentIndex < products.Length)
		{
			characterTopRow.AddItem(products[currentIndex]);
			currentIndex++;
			yield return null;

			if (currentIndex < products.Length)
			{
				characterBottomRow.AddItem(products[currentIndex]);
				currentIndex++;
				yield return null;
			}
		}
	}

	private void AddCharacterInShop(StoreProduct product)
	{
	}

	private void InitializeItems()
	{
		StoreProduct[] products = Manager<StoreManager>.Instance.GetProductsByType(StoreProductType.ItemUnlock);
		shopItems = new List<ShopItem>();

		for (int i = 0; i < products.Length; i++)
		{
			GameObject itemPack = Instantiate(shopItemPrefab) as GameObject;
			itemPack.GetComponent<RectTransform>().SetParent(shopItemContainer, false);

			ShopItem shopItem = itemPack.GetComponent<ShopItem>();
			shopItem.Product = products[i];

			shopItems.Add(shopItem);
		}
	}

	/// <summary>
	/// The featured id list is walked backwards, so the last id is shown first. Ids that match no
	/// product, or a product that is not a value pack, are skipped, and int.Parse throws on a
	/// non-numeric id. Only a null list falls back to all value packs; an empty list leaves the tab
	/// empty.
	/// </summary>
	private void InitializePacks()
	{
		StoreProduct[] products = null;
		string[] featuredProducts = Manager<StoreManager>.Instance.GetFuseFeaturedTabProducts();
		if (featuredProducts != null)
		{
			List<StoreProduct> featureProductList = new List<StoreProduct>();
			for (int i = featuredProducts.Length - 1; i >= 0; i --)
			{
				StoreProduct product = Manager<StoreManager>.Instance.GetProductByUniqueID(int.Parse(featuredProducts[i]));
				if (product != null && product.IsValuePack())
				{
					featureProductList.Add(product);
				}
			}

			products = featureProductList.ToArray();
		}
		else
		{
			products = Manager<StoreManager>.Instance.GetProductsByType(StoreProductType.ValuePack);
		}
		
		shopPacks = new List<ShopPack>();

		for (int i = 0; i < products.Length; i++)
		{
			GameObject characterPack = Instantiate(shopPackPrefab) as GameObject;
			characterPack.GetComponent<RectTransform>().SetParent(shopPackContainer, false);

			ShopPack shopPack = characterPack.GetComponent<ShopPack>();
			shopPack.Product = products[i];

			shopPacks.Add(shopPack);
		}
	}

	/// <summary>
	/// Shows the first value pack in the ordered list, or hides the panel when there are none.
	/// </summary>
	private void InitializePromo()
	{
		StoreProduct[] products = Manager<StoreManager>.Instance.GetFuseOrderedProducts(StoreProductType.ValuePack);

		if(products == null || products.Length == 0)
		{
			promoPanelObject.SetActive(false);
			return;
		}

		promoPanel.Product = products[0];
		promoPanelObject.SetActive(true);
	}

	/// <summary>
	/// Rebuilds the current tab whenever some network is reachable.
	/// </summary>
	public void InternetRequired()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			SwitchCategory(currentCategory, forceRefresh: true);
		}
	}

	/// <summary>
	/// Item-type products are not purchased from here. One handler listens to cancel, complete and
	/// fail alike, then removes itself from all three; it is removed first here, so a purchase
	/// started before the last one's result leaves it listening once.
	/// </summary>
	public void PurchaseProduct(StoreProduct product)
	{
		if (product.type != StoreProductType.Item)
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "purchase_dur_" + product.AnalyticsTag, "age_gate");

			StoreManager.OnPurchaseCancelled -= PurchaseCompleted;
			StoreManager.OnPurchaseCompleted -= PurchaseCompleted;
			StoreManager.OnPurchaseFailed -= PurchaseCompleted;
			StoreManager.OnPurchaseCancelled += PurchaseCompleted;
			StoreManager.OnPurchaseCompleted += PurchaseCompleted;
			StoreManager.OnPurchaseFailed += PurchaseCompleted;

			// The handler is attached before the call, so a result raised during the call still
			// reaches it.
			Manager<StoreManager>.Instance.PurchaseProduct(product);
		}
	}

	/// <summary>
	/// A state of -2 returns before logging and before the refresh. States -1 and 1 log a payment
	/// for hero, item-unlock or value-pack products. Every state other than -2 rebuilds the current
	/// tab.
	/// </summary>
	private void PurchaseCompleted( string id, int transactionStateId)
	{
		StoreManager.OnPurchaseCompleted -= PurchaseCompleted;
		StoreManager.OnPurchaseFailed -= PurchaseCompleted;
		StoreManager.OnPurchaseCancelled -= PurchaseCompleted;

		if ( transactionStateId == -2 )
		{
			return;
		}

		if ( transactionStateId == -1 || transactionStateId == 1 )
		{
			// First throws if no store product has this id.
			StoreProduct product = Manager<StoreManager>.Instance.storeProducts.First( x=> x.StoreID == id );
			if ( product.type == StoreProductType.Hero )
			{
				// An empty upsell context is logged as "store".
				string upsell = Manager<StoreManager>.Instance.GetUpsellContext() == string.Empty ? "store" : Manager<StoreManager>.Instance.GetUpsellContext();
				Manager<ELVOFENAnalyticsManager>.Instance.LogPaymentAction(id, "1", string.Empty, ELVOFENPaymentActionData.HERO,  ELVOFENPaymentActionData.DURABLE, upsell);
			}
			else if ( product.type == StoreProductType.ItemUnlock )
			{
				string upsell = Manager<StoreManager>.Instance.GetUpsellContext() == string.Empty ? "store" : Manager<StoreManager>.Instance.GetUpsellContext();
				Manager<ELVOFENAnalyticsManager>.Instance.LogPaymentAction(id, "1", string.Empty, "item",  ELVOFENPaymentActionData.DURABLE, upsell);
			}
			else if ( product.type == StoreProductType.ValuePack )
			{
				string upsell = Manager<StoreManager>.Instance.GetUpsellContext() == string.Empty ? "store" : Manager<StoreManager>.Instance.GetUpsellContext();
				Manager<ELVOFENAnalyticsManager>.Instance.LogPaymentAction(id, "1", string.Empty, ELVOFENPaymentActionData.VALUE_BUNDLE, ELVOFENPaymentActionData.DURABLE, upsell);
			}
		}

		SwitchCategory(currentCategory, true, false);
	}

	private void Update()
	{
		if(Input.GetKeyDown("o"))
		{
			// The integer Random.Range excludes its upper bound, so ids 6 to 9 are picked.
			int heroToScroll = UnityEngine.Random.Range(6,10);
			Debug.Log("Scroll to " + Manager<CharacterManager>.Instance.GetCharacterDefinitionById(heroToScroll).HeroName);
			ScrollToHero(heroToScroll);
		}
	}

	private void ScrollToHero(int heroID)
	{
		StoreProduct product = Manager<StoreManager>.Instance.GetProductByUniqueID(heroID);
		// Heroes alternate between the rows, even indices on top: the hero's row centres it and the
		// other row follows, as after a drag of that row.
		BufferCarrousel row = Array.IndexOf(Manager<StoreManager>.Instance.GetFuseOrderedProducts(StoreProductType.Hero), product) % 2 == 0 ? characterTopRow : characterBottomRow;
		row.CenterItem(product);
		lastDrag = row.itemContainer;

		//Reset it for next use so it doesn't go to the same hero if called from elsewhere
		heroIDToScrollTo = -1;
	}

	/// <summary>
	/// Does nothing when the category is unchanged unless forceRefresh is set. The new category is
	/// recorded only after its tab is built.
	/// </summary>
	private void SwitchCategory(ShopCategory category, bool forceRefresh = false, bool firstVisit = false)
	{
		if(category != currentCategory || forceRefresh)
		{
			// Leaving the hero tab while the promo shows plays its outro; a forced refresh of the
			// hero tab also passes here.
			if(currentCategory == ShopCategory.Character && promoPanelWrapper.activeSelf == true)
			{
				promoPanelAnimator.SetTrigger("ShowOutro");
			}

			ClearAllContainers();

			switch(category)
			{
				case ShopCategory.Character:
					InitializeCharacters();
					categoryTab.texture = middleTabTexture;
					InitializePromo();
					promoPanelWrapper.SetActive(true);

					// After a forced refresh the promo is sent to its idle state.
					if (forceRefresh)
					{
						promoPanelAnimator.SetTrigger("ForceIdle");
					}
					// Only the first visit scrolls, so switching tabs later does not jump back to
					// the requested hero.
					if(firstVisit==true && heroIDToScrollTo !=-1)
					{
						ScrollToHero(heroIDToScrollTo);
					}
					shopCharacterWrapper.SetActive(true);
					Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
					Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "store_heroes";
					Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
					break;
				case ShopCategory.Item:
					InitializeItems();
					categoryTab.texture = rightTabTexture;
					shopItemWrapper.SetActive(true);
					Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
					Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "store_items";
					Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
					break;
				case ShopCategory.Pack:
					InitializePacks();
					categoryTab.texture = leftTabTexture;
					shopPackWrapper.SetActive(true);
					Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
					Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "store_valuepack";
					Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
					break;
			}

			currentCategory = category;
		}
	}
}
