/*
 * Shop entry for an item unlock. It adds the item image, amount, description and title to the
 * ShopBase price and buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UI;
using TMPro;

[Serializable]
public class ShopItem : ShopBase
{
    [SerializeField]
    TextMeshProUGUI amount;
    [SerializeField]
    TextMeshProUGUI description;
    [SerializeField]
    TextMeshProUGUI name;

    protected sealed override void InitializeProduct()
    {
        base.InitializeProduct();

        productImage.texture = Manager<TextureManager>.Instance.GetItemUnlockImage(Product);
        // An unlock amount of 5 shows as "x5".
        amount.text = "x" + Product.unlockAmount;

        description.text = Product.description;
        name.text = Product.title;

    }

    public sealed override void RefreshState()
    {
        // Adds nothing to the ShopBase refresh; ItemUnlock products keep their buy button even
        // when owned.
        base.RefreshState();
    }
}
