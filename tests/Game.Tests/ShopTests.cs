using System.Linq;
using Prime31;
using UnityEngine;
using UI;
using Xunit;

public class ShopTests
{
	static StoreProduct Product(string name)
	{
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

	/// <summary>The shop opened on that online game, once it has started.</summary>
	static ShopScreen OpenShop()
	{
		Online();
		UIManager.ShowView<ShopScreen>(ViewLayers.Main);
		ShopScreen shop = GameStart.WaitFor<ShopScreen>(2f);
		EngineHost.Advance(0.5f);
		return shop;
	}

	/// <summary>Answers the age gate that a money purchase opens, then runs the billing answer.</summary>
	static void AnswerAgeGate(string birthYear)
	{
		AgeGatePrompt gate = GameStart.WaitFor<AgeGatePrompt>(2f);
		gate.GetComponentInChildren<UInputField>().text = birthYear;
		gate.Submit();
		EngineHost.Advance(1f);
	}

	[Fact]
	public void ShopBrowsesTheThreeTabs()
	{
		ShopScreen shop = OpenShop();
		Assert.Single(shop.GetComponentsInChildren<ShopPack>());
		GameStart.Tap(shop, "characterTabButton");
		EngineHost.Advance(0.5f);
		Assert.Equal(4, shop.GetComponentsInChildren<ShopCharacter>().Length);
		GameStart.Tap(shop, "itemTabButton");
		Assert.Single(shop.GetComponentsInChildren<ShopItem>());
	}

	[Fact]
	public void ThePizzaPackIsBoughtThroughTheStore()
	{
		ShopScreen shop = OpenShop();
		GoogleIAB.TestPurchaseSucceeds = true;
		GameStart.Tap(shop, "itemTabButton");
		InventoryManager inventory = Manager<InventoryManager>.Instance;
		int coins = inventory.Currency;
		int pizzas = inventory.GetItemAmount(SubItemType.Pizza3);

		GameStart.Tap(shop.GetComponentInChildren<ShopItem>(), "buyButton");
		AnswerAgeGate("1990");

		Assert.Equal(coins, inventory.Currency);
		Assert.Equal(pizzas + 10, inventory.GetItemAmount(SubItemType.Pizza3));
	}

	[Fact]
	public void HeroBoughtWithMoneyIsRefusedUnpaid()
	{
		ShopScreen shop = OpenShop();
		int failed = 0;
		StoreManager.OnPurchaseFailed += (id, state) => failed++;

		shop.PurchaseProduct(Product("Hero_7"));
		AnswerAgeGate("1990");

		Assert.Equal(1, failed);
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
		Assert.Equal(100f, AchievementTests.Tracker("new_hero").Progress);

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
		AnswerAgeGate("2020");

		Assert.Equal(1, cancelled);
		Assert.False(Manager<CharacterManager>.Instance.IsIdUnlocked(7));
	}

	[Fact]
	public void FuseOfferAcceptedBuysThroughTheStore()
	{
		Online();
		GoogleIAB.TestPurchaseSucceeds = true;
		FuseSDK.SetAdAvailable("zone_PromoOfferZone", new FuseMisc.IAPOfferInfo { ProductId = Product("Hero_7").StoreID });

		Manager<FuseManager>.Instance.ShowZone(FuseManager.Zone.PromoOfferZone);
		AnswerAgeGate("1990");

		Assert.True(Manager<CharacterManager>.Instance.IsIdUnlocked(7));
		Assert.Contains(ELVOFEN.Analytics.Events, e => e.Data.ContainsValue("upsell_ad"));
	}
}
