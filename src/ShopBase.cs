/*
 * Base for shop entries. Assigning Product fills the price, ribbons and button handlers, then
 * RefreshState picks between the buy button and the internet-required button. Subclasses extend
 * InitializeProduct and RefreshState, and override PurchaseProduct and InternetRequired to send
 * purchases and offline prompts elsewhere.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UI;

using Inspector;
using System;

[Serializable]
public class ShopBase : MonoBehaviour
{
    public const string ALLOWED_CHARACTERS = "0123456789.,";

    [SerializeField]
    GameObject buyButtonObject;
    [SerializeField]
    GameObject internetRequiredObject;
    [SerializeField]
    GameObject newRibbon;
    [Inspect, SerializeField]
    protected GameObject discountRibbon;

    [Inspect, SerializeField]
    protected TextMeshProUGUI discount;

    [Inspect, SerializeField]
    protected RawImage productImage;

    /// <summary>
    /// Localized text used as a format string for the discount percentage.
    /// </summary>
    public Localization.TextID discountTextId;

    [HideInInspector]
    protected StoreProduct product;

    [SerializeField]
    TextMeshProUGUI price;

    [SerializeField]
    UButton buyButton;
    [SerializeField]
    UButton internetRequiredButton;

    public virtual StoreProduct Product
    {
        get { return product; }
        set
        {
            product = value;

            // A null product skips initialization but still refreshes, and the refresh then does
            // nothing.
            if(Product != null)
            {
                InitializeProduct();
            }

            RefreshState();
        }
    }

    protected virtual void InitializeProduct()
    {
        string priceStr = Manager<StoreManager>.Instance.GetPrice(Product.StoreID);

        if(newRibbon)
        {
            newRibbon.SetActive(Product.isNew);
        }

        if(discountRibbon != null)
        {
            discountRibbon.SetActive(Product.showRibbon);

            // The percentage goes into {0} of the localized discount text.
            discount.text = string.Format((string)discountTextId, Product.discountPercentage.ToString());
        }

        // The price reads as the currency code, a space and the store's price string.
        price.text = Manager<StoreManager>.Instance.GetCurrencyCode(Product.StoreID) + " " + priceStr;

        // Listeners are replaced, not added, so setting Product again does not stack purchase
        // handlers.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(PurchaseProduct);

        internetRequiredButton.onClick.RemoveAllListeners();
        internetRequiredButton.onClick.AddListener(() => InternetRequired());
    }

    protected virtual void InternetRequired()
    {
        ShopScreen.Instance.InternetRequired();
    }

    protected virtual void PurchaseProduct()
    {
        ShopScreen.Instance.PurchaseProduct(Product);
    }

    public virtual void RefreshState()
    {

        if(Product != null)
        {
            bool hasInternet = Application.internetReachability != NetworkReachability.NotReachable;
            bool isUnlocked = Product.IsUnlocked();

            // ItemUnlock products can be bought again, so they keep a button even when unlocked.
            bool infinitBuy = this.product.type == StoreProductType.ItemUnlock;

            // Online, the buy button shows; offline, the internet-required button shows; an
            // unlocked product that is not ItemUnlock shows neither.
            buyButtonObject.SetActive(hasInternet && (!isUnlocked || infinitBuy));
            internetRequiredObject.SetActive(!hasInternet && (!isUnlocked || infinitBuy));
        }
    }
}
