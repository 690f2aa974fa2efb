/*
 * Shop entry for a value pack. After the ShopBase setup it shows the large pack image,
 * description, title and discount, plus a checkmark once the pack is owned.
 */
using UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[Serializable]
public class ShopPack : ShopBase
{
    [SerializeField]
    GameObject checkmark;
    [SerializeField]
    TextMeshProUGUI description;
    [SerializeField]
    TextMeshProUGUI name;
    [SerializeField]
    Localization.TextID discountTextID;

    protected sealed override void InitializeProduct()
    {
        base.InitializeProduct();

        productImage.texture = Manager<TextureManager>.Instance.GetValuePackLargeImage(Product);
        description.text = Product.description;
        // Overwrites the discount text from the base with this class's own text id.
        discount.text = string.Format((string)discountTextID, Product.discountPercentage);
        name.text = Product.title;
        discountRibbon.SetActive(Product.showRibbon);
    }

    public sealed override void RefreshState()
    {
        base.RefreshState();

        // Checked here because base.RefreshState also skips work when Product is null.
        if (Product != null)
        {
            bool unlocked = Product.IsUnlocked();

            checkmark.SetActive(unlocked);
        }
    }
}
