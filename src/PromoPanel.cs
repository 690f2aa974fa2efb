/*
 * Promotes a value pack. On top of the ShopBase price and buttons it sets the medium pack image,
 * the discount and title, and a checkmark for packs already owned. Purchase and internet prompts
 * go to the shop screen when one is open, and to MashLabScreen otherwise.
 */
using UI;
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

[Serializable]
public class PromoPanel : ShopBase
{
    [SerializeField]
    GameObject checkmark;
    [SerializeField]
    TextMeshProUGUI title;

    private void InitializePromo()
    {
        productImage.texture = Manager<TextureManager>.Instance.GetValuePackMediumImage(Product);
        // The localized discount text is used as a format string, with the discount percentage as
        // argument {0}.
        discount.text = string.Format((string)discountTextId, Product.discountPercentage);
        title.text = Product.title;
    }

    protected override void InternetRequired()
    {
        // An open ShopScreen takes priority; otherwise the panel is assumed to be in the Mash Lab.
        if(UIManager.GetInstance<ShopScreen>() != null)
        {
            ShopScreen.Instance.InternetRequired();
        }
        else
        {
            MashLabScreen.Instance.InternetRequired();
        }
    }

    protected override void PurchaseProduct()
    {
        if(UIManager.GetInstance<ShopScreen>() != null)
        {
            ShopScreen.Instance.PurchaseProduct(Product);
        }
        else
        {
            MashLabScreen.Instance.PurchaseProduct(Product);
        }
    }

    public override void RefreshState()
    {
        // Redone on each refresh, so the image and text follow the current Product.
        InitializePromo();
        base.RefreshState();

        // The checkmark is shown when the product is already unlocked.
        bool unlocked = Product.IsUnlocked();

        checkmark.SetActive(unlocked);
    }
}
