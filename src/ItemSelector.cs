/*
 * Shows one StoreProduct as a selectable store tile. Setting Item fills in the text and icons and
 * hooks the three buttons up to the shared ItemLoadoutPrompt. It then picks a display state from
 * the unlock status, the units still free after the basket is taken into account, and the player's
 * currency. RefreshState is public, so the tile can be recomputed without reassigning the item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UI;


[System.Serializable]
public class ItemSelector : MonoBehaviour
{
    #region enums
    public enum ItemSelectorState { Add, Buy, Locked, OutOfCurrency }
    #endregion enums

    #region serialized fields
    [SerializeField]
    private GameObject addButtonObject;
    [SerializeField]
    private GameObject buyButtonObject;
    [SerializeField]
    private GameObject characterWrapper;
    [SerializeField]
    private GameObject priceWrapper;

    [SerializeField]
    private RawImage buyButtonBackground;
    [SerializeField]
    private RawImage characterIcon;
    [SerializeField]
    private RawImage itemIcon;

    [SerializeField]
    private TextMeshProUGUI description;
    [SerializeField]
    private TextMeshProUGUI inventoryCount;
    [SerializeField]
    private TextMeshProUGUI name;
    [SerializeField]
    private TextMeshProUGUI price;

    [SerializeField]
    private UButton addButton;
    [SerializeField]
    private UButton buyButton;
    [SerializeField]
    private UButton selectorButton;
    #endregion serialized fields

    [HideInInspector]
    private StoreProduct item;

    #region public properties
    public GameObject AddButtonObject { get { return addButtonObject; } }
    public GameObject BuyButtonObject { get { return buyButtonObject; } }

    public StoreProduct Item
    {
        set
        {
            this.item = value;
            InitializeItem();
            RefreshState();
        }
        get { return this.item; }
    }

    private int availableAmount;
    #endregion public proprerties

    #region private method
    /// <summary>
    /// The buy button appears for Buy, OutOfCurrency and Locked, and only Buy gets the green
    /// background. Locked hides the price and shows the character wrapper instead.
    /// </summary>
    private void DisplayState(ItemSelectorState state)
    {
        addButtonObject.SetActive(state == ItemSelectorState.Add);
        buyButtonObject.SetActive(state != ItemSelectorState.Add);

        characterWrapper.SetActive(state == ItemSelectorState.Locked);
        priceWrapper.SetActive(state != ItemSelectorState.Locked);

        buyButtonBackground.texture
          = state == ItemSelectorState.Buy
            ? Manager<ReferenceManager>.Instance.rectangleGreenButton
            : Manager<ReferenceManager>.Instance.rectangleRedButton;
    }

    private void InitializeItem()
    {
        // When there is no state the count text is left as it is, and RefreshState overwrites it
        // straight afterwards.
        if(item.state != null)
	    {
	        this.inventoryCount.text = this.item.state.amount.ToString();
	    }
	    
	    this.description.text = this.item.description;
	    this.name.text = this.item.title;
	    this.price.text = this.item.softCost.ToString();
	    this.itemIcon.texture = this.item.icon512;
	
	    // A heroID of -1 skips the character icon, so the texture from the prefab stays.
	    if (this.item.heroID != -1)
	    {
	        this.characterIcon.texture = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(this.item.heroID).headIconDefault;
	    }
	
	
	    // The lambdas read the item field when clicked, not the value it had when the listener was
	    // added.
	    addButton.onClick.AddListener(() => {
	        ItemLoadoutPrompt.Instance.AddItemToBasket(item);
	    });
	
	    buyButton.onClick.AddListener(() => {
	        ItemLoadoutPrompt.Instance.PurchaseItem(item);
	    });
	
	    selectorButton.onClick.AddListener(() => {
	        ItemLoadoutPrompt.Instance.PurchaseItem(item);
	    });
    }

    public void RefreshState()
    {
        // Units already in the basket count as used. For example, owning 3 with 1 in the basket
        // gives 2, which shows Add. Owning 1 with 1 in the basket gives 0, which falls through to
        // the currency check.
        int ownedAmount = item.state != null ? item.state.amount : 0;
        availableAmount = ownedAmount - ItemLoadoutPrompt.Instance.GetCountFromBasket(item.itemType);
        inventoryCount.text = availableAmount.ToString();

        // An item that is not unlocked shows Locked whatever amount is owned.
        if (item.IsUnlocked())
        {
            if (availableAmount > 0)
            {
                DisplayState(ItemSelectorState.Add);
            }
            else if (Manager<InventoryManager>.Instance.Currency >= item.softCost)
            {
                DisplayState(ItemSelectorState.Buy);
            }
            else
            {
                DisplayState(ItemSelectorState.OutOfCurrency);
            }
        }
        else
        {
            DisplayState(ItemSelectorState.Locked);
        }

    }
    #endregion private method
}
