/*
 * Runs the pre-battle screen where the player picks a difficulty and fills a basket of items.
 * Start clears the item container, enables the difficulties allowed by the selected level's medal,
 * spawns one selector per store item and selects the highest allowed difficulty. It also
 * subscribes RefreshAllItems to currency and loadout changes. Buying or choosing items fills
 * basket slots and raises OnLoadoutChanged. LaunchBattle writes the basket's product IDs to the
 * inventory, starts a transition and loads the level once the transition view is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using UI;

public class ItemLoadoutPrompt : View
{
	#region Fields & Properties
	
	private static ItemLoadoutPrompt instance;

	[SerializeField]
	private GameObject itemSelectorPrefab;
	
	[SerializeField]
	private LoadoutDifficulty easyDifficulty;
	
	[SerializeField]
	private LoadoutDifficulty hardDifficulty;
	
	[SerializeField]
	private LoadoutDifficulty normalDifficulty;
	
	[SerializeField]
	private RectTransform itemSelectorContainer;
	
	[SerializeField]
	private List< ItemMiniSelector > basketItems;
	
	/// <summary>
	/// Built by InitializeItems during Start, so the lookup and tutorial methods below work only
	/// after Start has run.
	/// </summary>
	private List< ItemSelector > itemSelectors;
	
	
	/// <summary>
	/// Fires when the loadout changed, might be used to update UIs
	/// </summary>
	public System.Action OnLoadoutChanged;

	public Carrousel carrousel;

	public RectTransform carrouselContent;

	/// <summary>
	/// characterStory, characterHead and levelTag cache analytics tags. They are current only after
	/// UpdateAnalyticsData runs, which Start does before building the page name.
	/// </summary>
	private string characterStory;

	private string characterHead;

	private string levelTag;

	public static ItemLoadoutPrompt Instance { get { return instance; } }
	
	#endregion
	
	#region Monobehaviours

	void Start()
	{
		// Initialize static reference.
		instance = this;

		ClearItems();
		
		InitializeDifficulties();
		
		InitializeItems();

		SelectHighestDifficulty();

		// Subscribed after InitializeItems has built itemSelectors, which RefreshAllItems
		// iterates.
		Manager< InventoryManager >.Instance.onCurrencyChanged += RefreshAllItems;

		OnLoadoutChanged += RefreshAllItems;

		UpdateAnalyticsData();

		Manager< ELVOFENAnalyticsManager >.Instance.LogTimingEvent( string.Empty );
		
		// With story "s", head "h" and level "3", the page name is "s_h_level_3_item_select".
		Manager< ELVOFENAnalyticsManager >.Instance.CurrentPage = characterStory + "_" + characterHead + "_level_" + levelTag + "_item_select";

		Manager< ELVOFENAnalyticsManager >.Instance.LogPageViewEvent( Manager< ELVOFENAnalyticsManager >.Instance.CurrentPage );

		GameAction.DispatchEvent( "ItemLoadoutPromptInitDone" );

	}
	
	void OnDestroy()
	{
		UpdateAnalyticsData();

		Manager< ELVOFENAnalyticsManager >.Instance.LogNavigationEvent( Manager< ELVOFENAnalyticsManager >.Instance.CurrentPage , "back_button" , characterStory + "_" + characterHead + "_smash_map" );

		Manager< ELVOFENAnalyticsManager >.Instance.CurrentPage = characterStory + "_" + characterHead + "_smash_map";

		instance = null;
		
		// Clears the static selection shared by the difficulty toggles so it no longer points at
		// this screen's toggle.
		LoadoutDifficulty.selectedDifficulty = null;
		
		if( Manager< InventoryManager >.Instance.onCurrencyChanged != null )
		{
			Manager< InventoryManager >.Instance.onCurrencyChanged -= RefreshAllItems;
			OnLoadoutChanged -= RefreshAllItems;
		}
	}
	
	#endregion

	#region Public methods

	/// <summary>
	/// Adds the item to basket.
	/// </summary>
	/// <param name="item">The Item.</param>
	public void AddItemToBasket( StoreProduct item )
	{
		// Log the item selected event.

		Manager< ELVOFENAnalyticsManager >.Instance.LogNavigationEvent( characterStory + "_" + characterHead + "_level_" + levelTag + "_item_select" , item.AnalyticsTag + "_chosen" , characterStory + "_" + characterHead + "_level_" + levelTag + "_item_select"  );

		// Fills the first empty slot. When every slot is taken, the last slot is overwritten: with
		// 3 full slots, the item replaces slot 2.
		for( int i = 0 ; i < basketItems.Count ; i++ )
		{
			if( basketItems[ i ].Item == null || i == basketItems.Count - 1 )
			{
				basketItems[ i ].Item = item;
				break;
			}
		}
		
		// Requires at least one subscriber, which Start adds, so this must run after Start.
		OnLoadoutChanged();
		
		GameAction.DispatchEvent( "OnEquipItem" );

	}

	#endregion
	
	#region Private methods
	
	/// <summary>
	/// Clears the Items Container
	/// </summary>
	private void ClearItems()
	{
		// Counts down from the last child, pre-decrementing inside GetChild.
		for( int i = itemSelectorContainer.childCount ; i > 0 ; )
		{
			Destroy(itemSelectorContainer.GetChild( --i ).gameObject);
		}
	}

	public void ScrollToItem( SubItemType item )
	{
		ItemSelector itemSelector = null;

		// Takes the first selector whose item type matches; the measurement below expects one to
		// be found.
		for( int i = 0 ; i < itemSelectors.Count ; i++ )
		{
			if( itemSelectors[ i ].Item.itemType == item )
			{
				itemSelector = itemSelectors[ i ];
				break;
			}
		}

		RectTransform itemSelectorRT = itemSelector.GetComponent< RectTransform >();
		// Forces layout so the item's position is up to date before it is measured.
		Canvas.ForceUpdateCanvases();
		// Both positions are converted to the carrousel's local space, and their difference moves
		// the content so the item lands where the content origin was. With content at (0,0) and
		// the item at (300,0), anchoredPosition becomes (-300,0).
		carrouselContent.anchoredPosition = (Vector2)carrousel.transform.InverseTransformPoint( carrouselContent.position ) - (Vector2)carrousel.transform.InverseTransformPoint( itemSelectorRT.position );
	}

	public void LockCarrousel()
	{
		carrousel.enabled = false;
	}

	public void AddHandOnItem( SubItemType item , int visualId )
	{
		for( int i = 0 ; i < itemSelectors.Count ; i++ )
		{
			// Only the first selector of the given type gets the tap hand on its buy button;
			// visualId is passed through to the tutorial modal.
			if( itemSelectors[ i ].Item.itemType == item )
			{
				UIManager.GetInstance< TutorialModal >().AddVisualOnUI( itemSelectors[ i ].BuyButtonObject.transform , Manager< TutorialManager >.Instance.handTap , visualId );
				break;
			}
		}
	}

	public void DisableAllItemsExceptOne( SubItemType item )
	{
		for( int i = 0 ; i < itemSelectors.Count ; i++ )
		{
			// Every other selector has its own, buy and add buttons made non-interactive; nothing
			// in this class re-enables them.
			if( itemSelectors[ i ].Item.itemType != item )
			{
				itemSelectors[ i ].GetComponent< UButton >().interactable = false;
				itemSelectors[ i ].BuyButtonObject.GetComponent< UButton >().interactable = false;
				itemSelectors[ i ].AddButtonObject.GetComponent< UButton >().interactable = false;
			}
		}
	}

	public void DisableBaskets()
	{
		for( int i = 0 ; i < basketItems.Count ; i++ )
		{
			basketItems[ i ].EquippedWrapper.GetComponent< UButton >().interactable = false; 
		}
	}

	public int GetCountFromBasket( SubItemType type )
	{
		int countInBasket = 0;

		for( int i = 0 ; i < basketItems.Count ; i++ )
		{
			// Skips null entries and empty slots. With slots [A, A, empty] and type A, the result
			// is 2.
			if( basketItems[ i ] != null && basketItems[ i ].Item != null )
			{
				if( basketItems[ i ].Item.itemType == type )
				{
					countInBasket++;
				}
			}
		}

		return countInBasket;
	}


	/// <summary>
	/// Initializes the Loadout Difficulty
	/// </summary>
	private void InitializeDifficulties()
	{
		LevelManager.Medal medal = Manager< LevelManager >.Instance.selectedLevel.CurrentMedal;
		
		// Hard opens at Silver or above and normal at Bronze or above, based on the Medal enum's
		// ordering; easy is always open.
		hardDifficulty.ToggleAvailability( medal != LevelManager.Medal.None && medal >= LevelManager.Medal.Silver );
		normalDifficulty.ToggleAvailability( medal != LevelManager.Medal.None && medal >= LevelManager.Medal.Bronze );
		easyDifficulty.ToggleAvailability( true );
	}

	/// <summary>
	/// Initializes the items
	/// </summary>
	private void InitializeItems()
	{
		// One selector is spawned per item product, in the order the store returns them.
		StoreProduct[] items = Manager<StoreManager>.Instance.GetProductsByTypeByOrderId( StoreProductType.Item );
		
		itemSelectors = new List< ItemSelector >();
		for( int i = 0 ; i < items.Length ; i++ )
		{
			GameObject itemObject = Instantiate( itemSelectorPrefab );
			// Passing false keeps the prefab's local layout under the container.
			itemObject.GetComponent< RectTransform >().SetParent( itemSelectorContainer , false );
			ItemSelector itemSelector = itemObject.GetComponent< ItemSelector >();
			itemSelector.Item = items[i];
			itemSelectors.Add( itemSelector );
		}
		
	}

	/// <summary>
	/// UI Callback
	/// </summary>
	public void LaunchBattle()
	{
		UpdateAnalyticsData();
		
		string mashAction = string.Empty;
		
		// The action tag records whether the mash was random or custom.
		if( CharacterManager.RandomMash )
		{
			mashAction = "mash_finished_automix";
		}
		else
		{
			mashAction = "mash_finished_custom";
		}

		string combatTag = string.Empty;
		
		// Joins the tags of all six parts. With head a, body b, arms c and d, and legs e and f,
		// the result is "a_head_b_body_c_arm1_d_arm2_e_leg1_f_leg2".
		combatTag += Manager< CharacterManager >.Instance.GetCharacterDefinitionById( Manager< CombatManager >.Instance.playerMashData.headId ).AnalyticsTag + "_head_";
		combatTag += Manager< CharacterManager >.Instance.GetCharacterDefinitionById( Manager< CombatManager >.Instance.playerMashData.chestId ).AnalyticsTag + "_body_";
		combatTag += Manager< CharacterManager >.Instance.GetCharacterDefinitionById( Manager< CombatManager >.Instance.playerMashData.rightArmId ).AnalyticsTag + "_arm1_";
		combatTag += Manager< CharacterManager >.Instance.GetCharacterDefinitionById( Manager< CombatManager >.Instance.playerMashData.leftArmId ).AnalyticsTag + "_arm2_";
		combatTag += Manager< CharacterManager >.Instance.GetCharacterDefinitionById( Manager< CombatManager >.Instance.playerMashData.rightLegId ).AnalyticsTag + "_leg1_";
		combatTag += Manager< CharacterManager >.Instance.GetCharacterDefinitionById( Manager< CombatManager >.Instance.playerMashData.leftLegId ).AnalyticsTag + "_leg2";

		Manager< ELVOFENAnalyticsManager >.Instance.LogNavigationEvent( Manager< ELVOFENAnalyticsManager >.Instance.CurrentPage , "ok_button" , characterStory + "_" + characterHead + "_level_" + levelTag + "_combat" );

		Manager< ELVOFENAnalyticsManager >.Instance.LogGameActionEvent( characterStory + "_" + characterHead + "_level_" + levelTag + "_combat" , mashAction , combatTag , string.Empty );

		// Empty slots become -1, so the array keeps one entry per slot in slot order. Slots
		// holding products 5 and 9 around an empty slot give [5, -1, 9].
		int[] loadout = basketItems.Select( i => i.Item == null ? -1 : i.Item.productID  ).ToArray();
		
		Manager< InventoryManager >.Instance.SetLoadoutItems( loadout );
		
		// Subscribed before the transition is shown so its shown callback is not missed;
		// OnTransitionInDone unsubscribes itself.
		UIManager.OnShowedView += OnTransitionInDone;
		
		TransitionModal.ShowTransition();
	}
	
	private void OnTransitionInDone( IView screen , IViewInfo viewInfo )
	{
		// Other views shown meanwhile are ignored, and only the transition's arrival loads the
		// level.
		if( screen is TransitionModal )
		{
			UIManager.OnShowedView -= OnTransitionInDone;

			Manager< LevelManager >.Instance.LoadSelectedLevel();
		}
	}
	
	/// <summary>
	/// UI Callback
	/// </summary>
	public void PurchaseItem( StoreProduct item )
	{	
		// If it's already unlocked, buy it, otherwise open the unlock pop-up again.
		if( item.IsUnlocked() )
		{
			// The player can afford that item.
			if( Manager< InventoryManager >.Instance.Currency >= item.softCost )
			{
				// Runs only when currency covers softCost; otherwise an unlocked item press does
				// nothing.
				UpdateAnalyticsData();
				Manager< ELVOFENAnalyticsManager >.Instance.LogNavigationEvent( characterStory + "_" + characterHead + "_level_" + levelTag + "_item_select" , item.AnalyticsTag + "_bought" , characterStory + "_" + characterHead + "_level_" + levelTag + "_item_select"  );
				Manager< StoreManager >.Instance.PurchaseProduct( item );
				AddItemToBasket( item );
				OnLoadoutChanged();
			}
		}
		else
		{
			Manager< ELVOFENAnalyticsManager >.Instance.LogNavigationEvent( characterStory + "_" + characterHead + "_level_" + levelTag + "_item_select" , item.AnalyticsTag + "_locked" , characterStory + "_" + characterHead + "_level_" + levelTag + "_locked_popup" );
			
			// The buy prompt is configured through static fields, which are set before its view is
			// shown.
			CharacterBuyPrompt.heroID = item.heroID;
			CharacterBuyPrompt.occurrenceType = CharacterBuyPrompt.OccurrenceType.UnlockForItem;
			UIManager.ShowView< CharacterBuyPrompt >( ViewLayers.Prompt , null );
		}
	}

	/// <summary>
	/// Refreshes all Items
	/// </summary>
	private void RefreshAllItems()
	{
		// Asks every selector to recompute its state; runs on each currency or loadout change.
		for( int itemIndex = 0 ; itemIndex < itemSelectors.Count ; itemIndex++ )
		{
			itemSelectors[ itemIndex ].RefreshState();
		}
	}
	
	/// <summary>
	/// Selects the highest difficulty allowed by the current medal of the selected level.
	/// </summary>
	private void SelectHighestDifficulty()
	{
		// All three toggles are deselected first, so only the one chosen below stays selected.
		easyDifficulty.Select( false );
		hardDifficulty.Select( false );
		normalDifficulty.Select( false );

		UpdateAnalyticsData();
		// The action is the lower-cased medal name, so Silver logs "silver_selected".
		Manager< ELVOFENAnalyticsManager >.Instance.LogNavigationEvent( Manager< ELVOFENAnalyticsManager >.Instance.CurrentPage , Manager< LevelManager >.Instance.selectedLevel.CurrentMedal.ToString().ToLower() + "_selected" , characterStory + "_" + characterHead + "_level_" + levelTag + "_item_select"  );

		switch( Manager< LevelManager >.Instance.selectedLevel.CurrentMedal )
		{
		// Gold and Silver both choose hard, matching the availability rule in
		// InitializeDifficulties.
		case LevelManager.Medal.Gold:
		case LevelManager.Medal.Silver:
			hardDifficulty.Select( true );
			break;
		case LevelManager.Medal.Bronze:
			normalDifficulty.Select( true );
			break;
		case LevelManager.Medal.None:
			easyDifficulty.Select( true );
			break;
		}
	}
	#endregion
	#region ELVOFEN Analytics Helper
	
	private void UpdateAnalyticsData()
	{
		// Reads the current story hero and head part from the combat manager, so the tags follow
		// whatever mash and level are active when this is called.
		characterStory = Manager<LevelManager>.Instance.GetStory( Manager<CombatManager>.Instance.mCurrentStoryHeroId ).AnalyticsTag;

		characterHead = Manager<CharacterManager>.Instance.GetCharacterDefinitionById( Manager<CombatManager>.Instance.playerMashData.headId ).AnalyticsTag;

		levelTag = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;
	}
	
	#endregion
}
