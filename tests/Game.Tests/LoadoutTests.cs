/*
 * Exercises the level loadout. ToLoadout goes from a new game through the Mash Lab and the first
 * story map to the first level's ItemLoadoutPrompt, and Selector finds the item selector for one
 * item type. The tests buy through a selector's button and read coins, owned amounts and the
 * basket from the InventoryManager and the prompt. They then check that Next starts a fight on the
 * easy setting, that a hero-locked item leads to the purchase prompt and the shop, that too few
 * coins buy nothing, and that a medal opens the higher difficulties.
 */
using System.Linq;
using UnityEngine;
using UI;
using Xunit;

/// <summary>
/// The loadout (difficulty, items bought with coins, the basket) and loading the fight.
/// </summary>
public class LoadoutTests
{
	/// <summary>From a new game, the loadout of the story's first level.</summary>
	public static ItemLoadoutPrompt ToLoadout()
	{
		StoryTests.ToMashLab();
		GameStart.Tap(StoryTests.ToMap(1)[0], "levelButton");
		ItemLoadoutPrompt loadout = GameStart.WaitFor<ItemLoadoutPrompt>(3f);
		EngineHost.Advance(0.5f);
		return loadout;
	}

	internal static ItemSelector Selector(ItemLoadoutPrompt loadout, SubItemType type)
	{
		// First throws when no selector holds that type, which fails the test at once.
		return loadout.GetComponentsInChildren<ItemSelector>().First(s => s.Item.itemType == type);
	}

	[Fact]
	public void AnItemBoughtWithCoinsGoesInTheBasketAndTheFightBegins()
	{
		ItemLoadoutPrompt loadout = ToLoadout();
		InventoryManager inventory = Manager<InventoryManager>.Instance;
		int coins = inventory.Currency;
		int owned = inventory.GetItemAmount(SubItemType.Damage1);

		GameStart.Tap(Selector(loadout, SubItemType.Damage1), "buyButton");

		// Damage1 costs 50 coins here; one purchase also moves buy_all_items to 100/11, about
		// 9.091, checked to three places.
		Assert.Equal(coins - 50, inventory.Currency);
		Assert.Equal(owned + 1, inventory.GetItemAmount(SubItemType.Damage1));
		Assert.Equal(1, loadout.GetCountFromBasket(SubItemType.Damage1));
		Assert.Equal(100f / 11, AchievementTests.Tracker("buy_all_items").Progress, 3);

		GameStart.Tap(loadout, "BtnNext");
		CombatManager combat = Manager<CombatManager>.Instance;
		CombatTests.Until(() => combat.isInCombat, 20f);
		Assert.True(combat.isInCombat);
		Assert.NotNull(Object.FindObjectOfType<AnchorDef>());
		Assert.NotNull(combat.playerHero);
		Assert.NotNull(combat.enemyHero);
		// The saved loadout has one filled slot followed by two -1 entries.
		Assert.Equal(new[] { 101, -1, -1 }, inventory.GetLoadoutItems());
		// Assert.Same requires the very object the level's easy setting returns, since no medal
		// has opened another difficulty.
		Assert.Same(Manager<LevelManager>.Instance.GetStory(1).levels[0].GetEasySetting(), combat.CombatSettings);
	}

	/// <summary>
	/// Giga Punch is locked behind a hero a new player does not own: its prompt's Cancel closes it,
	/// its Buy opens the shop's heroes.
	/// </summary>
	[Fact]
	public void AnItemLockedBehindAHeroPromptsItsPurchase()
	{
		ItemLoadoutPrompt loadout = ToLoadout();
		GameStart.Tap(Selector(loadout, SubItemType.Damage3), "buyButton");
		// continueButton works as Cancel here: the prompt closes and nothing is bought.
		GameStart.Tap(GameStart.WaitFor<CharacterBuyPrompt>(3f), "continueButton");
		EngineHost.Advance(1f);
		Assert.Null(UIManager.GetInstance<CharacterBuyPrompt>());

		GameStart.Tap(Selector(loadout, SubItemType.Damage3), "buyButton");
		CharacterBuyPrompt prompt = GameStart.WaitFor<CharacterBuyPrompt>(3f);
		EngineHost.Advance(0.5f);
		// The hero named by heroID is still locked when the action button is tapped.
		Assert.False(Manager<CharacterManager>.Instance.IsIdUnlocked(CharacterBuyPrompt.heroID));
		GameStart.Tap(prompt, "actionButton");
		ShopScreen shop = GameStart.WaitFor<ShopScreen>(3f);
		Assert.Equal(ShopScreen.ShopCategory.Character, ShopScreen.InitialCategory);
		Assert.Null(UIManager.GetInstance<CharacterBuyPrompt>());

		// The heroes' row is at hero 7 once the shop has added all its heroes.
		EngineHost.Advance(1f);
		BufferCarrousel row = CombatTests.Get<BufferCarrousel>(shop, "characterTopRow");
		RectTransform hero = row.GetComponentsInChildren<ShopCharacter>().Single(c => c.Product.heroID == 7).GetComponent<RectTransform>();
		// The hero's left edge in the row is the container offset plus its own position; it must
		// lie between 0 and the row width less the hero width, so the hero is fully in view.
		Assert.InRange(row.itemContainer.anchoredPosition.x + hero.anchoredPosition.x, 0f, row.GetComponent<RectTransform>().rect.width - hero.rect.width);
	}

	[Fact]
	public void TooFewCoinsBuyNothing()
	{
		ItemLoadoutPrompt loadout = ToLoadout();
		InventoryManager inventory = Manager<InventoryManager>.Instance;
		// Leaves exactly 40 coins, ten short of the 50 the item costs.
		inventory.removeCurrency(inventory.Currency - 40);
		int owned = inventory.GetItemAmount(SubItemType.Damage1);

		GameStart.Tap(Selector(loadout, SubItemType.Damage1), "buyButton");

		Assert.Equal(40, inventory.Currency);
		Assert.Equal(owned, inventory.GetItemAmount(SubItemType.Damage1));
		Assert.Equal(0, loadout.GetCountFromBasket(SubItemType.Damage1));
	}

	[Fact]
	public void TheLevelsMedalOpensTheHigherDifficulties()
	{
		ItemLoadoutPrompt loadout = ToLoadout();
		LevelManager levels = Manager<LevelManager>.Instance;

		// No medal yet: Easy only.
		Assert.Equal(LevelManager.Difficulty.Easy, levels.selectedDifficulty);
		// Tapping a difficulty that is not open leaves the selection unchanged.
		GameStart.Tap(loadout, "normalButton");
		Assert.Equal(LevelManager.Difficulty.Easy, levels.selectedDifficulty);

		// Bronze: Normal is picked and open, Hard stays shut.
		GameStart.Tap(loadout, "BtnBack");
		EngineHost.Advance(1f);
		// The medal is set before the level is reopened, so the new loadout reads it.
		levels.GetStory(1).levels[0].CurrentMedal = LevelManager.Medal.Bronze;
		GameStart.Tap(UIManager.GetInstance<LevelScreen>().GetComponentsInChildren<LevelNode>()[0], "levelButton");
		loadout = GameStart.WaitFor<ItemLoadoutPrompt>(3f);
		EngineHost.Advance(0.5f);
		Assert.Equal(LevelManager.Difficulty.Normal, levels.selectedDifficulty);
		GameStart.Tap(loadout, "hardButton");
		Assert.Equal(LevelManager.Difficulty.Normal, levels.selectedDifficulty);
		GameStart.Tap(loadout, "easyButton");
		Assert.Equal(LevelManager.Difficulty.Easy, levels.selectedDifficulty);
	}
}
