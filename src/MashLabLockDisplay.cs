/*
 * Shop panel shown when the selected Mash Lab hero is locked. After a frame it looks up the hero's
 * store product and a value pack to promote, then fills the name. Purchase and internet prompts go
 * to MashLabScreen.
 */
using UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Inspector;

[Serializable]
public class MashLabLockDisplay : ShopBase
{
    [SerializeField]
    PromoPanel promoPanel;

    [SerializeField]
    TextMeshProUGUI heroName;

	private void OnEnable()
	{
        StartCoroutine("InitializeHero");
	}

    IEnumerator InitializeHero()
    {
        // Waits one frame before reading MashLabScreen.Instance.Selected.
        yield return new WaitForEndOfFrame();

        CharacterDefinition hero = MashLabScreen.Instance.Selected.Hero;

        // Assigning Product runs the base setter, which initializes the price and buttons and then
        // refreshes.
        Product = Manager<StoreManager>.Instance.GetProductsByType(StoreProductType.Hero).ToList().Find(x => x.productID == hero.Id);

        List<StoreProduct> valuePacks = Manager<StoreManager>.Instance.GetProductsByType(StoreProductType.ValuePack).ToList();
        StoreProduct valuePack = valuePacks.Find(x => x.productID == Product.mashLabPackID);
        // Falls back to a random value pack; Random.Range with ints excludes the upper bound, so
        // the index is 0 to Count-1.
        valuePack = valuePack != null ? valuePack : valuePacks[UnityEngine.Random.Range(0, valuePacks.Count)];

        promoPanel.Product = valuePack;

        heroName.text = hero.HeroName;
    }

    protected override void InternetRequired()
    {
        MashLabScreen.Instance.InternetRequired();
    }

    protected override void PurchaseProduct()
    {
        MashLabScreen.Instance.PurchaseProduct(Product);
    }

    public void ForceReinitialization()
    {
        // Refreshes with the current product first, then reruns the full lookup after a frame.
        RefreshState();
        StartCoroutine("InitializeHero");
    }
}
