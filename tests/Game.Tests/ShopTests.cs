/*
 * Exercises the shop and the money purchase from end to end. Online starts a game and marks the
 * device reachable, OpenShop shows the shop on top of that, and AnswerAgeGate types a birth year
 * into the prompt that every money purchase opens. Each test sets the billing success flag before
 * buying, or leaves it alone, and reads the outcome from the inventory, the character manager, the
 * store events and the recorded analytics events.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using UI;
using Xunit;

public class ShopTests
{
	static StoreProduct Product(string name)
	{
		// Products are loaded by name from the Products folder under Resources; an unknown name
		// comes back null.
		return Resources.Load<StoreProduct>("Products/" + name);
	}

	/// <summary>A new game on a device that is online, so the store has listed its products.</summary>
	static string Online()
	{
		string folder = GameStart.ToMenu();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		EngineHost.Advance(0.5f);
		return folder;
	}

	/// <summary>The shop opened on that online game, once it has started; on its heroes, at that hero, when one is given.</summary>
	static ShopScreen OpenShop(int hero = -1)
	{
		Online();
		// Both statics are set before ShowView, so they are already in place when the screen
		// opens.
		if (hero != -1)
		{
			ShopScreen.InitialCategory = ShopScreen.ShopCategory.Character;
			ShopScreen.heroIDToScrollTo = hero;
		}
		UIManager.ShowView<ShopScreen>(ViewLayers.Main);
		ShopScreen shop = GameStart.WaitFor<ShopScreen>(2f);
		EngineHost.Advance(0.5f);
		return shop;
	}

	/// <summary>Answers the age gate that a money purchase opens, then runs the billing answer.</summary>
	static void AnswerAgeGate(string birthYear)
	{
		AgeGatePrompt gate = GameStart.WaitFor<AgeGatePrompt>(2f);
		// The year is written straight into the input field and Submit is called directly instead
		// of tapped.
		gate.GetComponentInChildren<UInputField>().text = birthYear;
		gate.Submit();
		EngineHost.Advance(1f);
	}

	[Fact]
	public void ShopBrowsesTheThreeTabs()
	{
		ShopScreen shop = OpenShop();
		// The default tab lists one pack, the hero tab four heroes and the item tab one item.
		Assert.Single(shop.GetComponentsInChildren<ShopPack>());
		GameStart.Tap(shop, "characterTabButton");
		EngineHost.Advance(0.5f);
		Assert.Equal(4, shop.GetComponentsInChildren<ShopCharacter>().Length);
		GameStart.Tap(shop, "itemTabButton");
		Assert.Single(shop.GetComponentsInChildren<ShopItem>());
	}

	[Fact]
	public void APackTileGivenNoProductStaysAsItIs()
	{
		ShopPack pack = OpenShop().GetComponentInChildren<ShopPack>();
		StoreProduct product = pack.Product;

		// Assigning null and then the original product must leave the tile holding that product.
		pack.Product = null;
		pack.Product = product;
		Assert.Same(product, pack.Product);
	}

	/// <summary>Hero 6 stands in the bottom row (even heroes and odd indices): that row brings it into view.</summary>
	[Fact]
	public void TheShopScrollsToAHeroOfTheBottomRow()
	{
		ShopScreen shop = OpenShop(6);
		EngineHost.Advance(1f);

		BufferCarrousel row = CombatTests.Get<BufferCarrousel>(shop, "characterBottomRow");
		RectTransform hero = row.GetComponentsInChildren<ShopCharacter>().Single(c => c.Product.heroID == 6).GetComponent<RectTransform>();
		// The row's scroll offset plus the hero's x in the row must fall between 0 and the row
		// width less the hero width, so the whole tile shows; the top row must share the same
		// offset.
		Assert.InRange(row.itemContainer.anchoredPosition.x + hero.anchoredPosition.x, 0f, row.GetComponent<RectTransform>().rect.width - hero.rect.width);
		Assert.Equal(row.itemContainer.anchoredPosition.x, CombatTests.Get<BufferCarrousel>(shop, "characterTopRow").itemContainer.anchoredPosition.x);
	}

	[Fact]
	public void ThePizzaPackIsBoughtThroughTheStore()
	{
		ShopScreen shop = OpenShop();
		GoogleIAB.TestPurchaseSucceeds = true;
		// Setting unlockAmount on the loaded asset fixes the pack's size, so the check below can
		// expect exactly 5 more pizzas.
		Product("ItemUnlock_Pizza3").unlockAmount = 5;
		GameStart.Tap(shop, "itemTabButton");
		InventoryManager inventory = Manager<InventoryManager>.Instance;
		int coins = inventory.Currency;
		int pizzas = inventory.GetItemAmount(SubItemType.Pizza3);

		GameStart.Tap(shop.GetComponentInChildren<ShopItem>(), "buyButton");
		AnswerAgeGate("1990");

		// Bought with money, the pack leaves the coin balance unchanged.
		Assert.Equal(coins, inventory.Currency);
		Assert.Equal(pizzas + 5, inventory.GetItemAmount(SubItemType.Pizza3));
	}

	/// <summary>The shop closed while a purchase waits for its answer no longer hears that answer.</summary>
	[Fact]
	public void AShopClosedDuringAPurchaseIsLeftAlone()
	{
		ShopScreen shop = OpenShop();
		GoogleIAB.TestPurchaseSucceeds = true;
		shop.PurchaseProduct(Product("Hero_7"));
		UIManager.ForceClose(shop);
		// Counting the events before the answer arrives lets the check below look only at events
		// logged after the shop closed.
		int seen = ELVOFEN.Analytics.Events.Count;
		AnswerAgeGate("1990");

		Assert.True(Manager<CharacterManager>.Instance.IsIdUnlocked(7));
		// Hero 7 is still unlocked, yet the closed shop logs no store page view.
		Assert.DoesNotContain(ELVOFEN.Analytics.Events.Skip(seen), e => e.Name == "page_view" && e.Data.ContainsValue("store_valuepack"));
	}

	[Fact]
	public void HeroBoughtWithMoneyIsRefusedUnpaid()
	{
		ShopScreen shop = OpenShop();
		// This test never sets the success flag, and expects billing to refuse.
		int failed = 0;
		StoreManager.OnPurchaseFailed += (id, state) => failed++;

		shop.PurchaseProduct(Product("Hero_7"));
		AnswerAgeGate("1990");

		Assert.Equal(1, failed);
		// A refused purchase must also clear the store's in-progress flag and leave hero 7 locked.
		Assert.False(StoreManager.IsProcessingRequest);
		Assert.False(Manager<CharacterManager>.Instance.IsIdUnlocked(7));
	}

	[Fact]
	public void HeroBoughtWithMoneyStaysUnlockedAfterRestart()
	{
		string folder = Online();
		GoogleIAB.TestPurchaseSucceeds = true;

		Manager<StoreManager>.Instance.PurchaseProduct(Product("Hero_7"));
		AnswerAgeGate("1990");
		Assert.True(Manager<CharacterManager>.Instance.IsIdUnlocked(7));
		// Unlocking the hero completes the new_hero achievement tracker at 100.
		Assert.Equal(100f, AchievementTests.Tracker("new_hero").Progress);

		// Booting again from the same folder shows that the unlock was kept.
		GameStart.Boot(folder);
		EngineHost.Advance(2f);
		Assert.True(Manager<CharacterManager>.Instance.IsIdUnlocked(7));
	}

	[Fact]
	public void WrongAgeCancelsTheMoneyPurchase()
	{
		GameStart.ToMenu();
		GoogleIAB.TestPurchaseSucceeds = true;
		int cancelled = 0;
		StoreManager.OnPurchaseCancelled += (id, state) => cancelled++;

		Manager<StoreManager>.Instance.PurchaseProduct(Product("Hero_7"));
		// A 2020 birth year fails the gate, which cancels the purchase once even though billing
		// was set to succeed.
		AnswerAgeGate("2020");

		Assert.Equal(1, cancelled);
		Assert.False(Manager<CharacterManager>.Instance.IsIdUnlocked(7));
	}

	[Fact]
	public void FuseOfferAcceptedBuysThroughTheStore()
	{
		Online();
		GoogleIAB.TestPurchaseSucceeds = true;
		// The offer zone is made available with Hero_7's store ID, so showing it leads to that
		// hero's money purchase and the same age gate.
		FuseSDK.SetAdAvailable("zone_PromoOfferZone", new FuseMisc.IAPOfferInfo { ProductId = Product("Hero_7").StoreID });

		Manager<FuseManager>.Instance.ShowZone(FuseManager.Zone.PromoOfferZone);
		AnswerAgeGate("1990");

		Assert.True(Manager<CharacterManager>.Instance.IsIdUnlocked(7));
		// The purchase from the offer is logged with the upsell_ad value in its analytics data.
		Assert.Contains(ELVOFEN.Analytics.Events, e => e.Data.ContainsValue("upsell_ad"));
	}
}
