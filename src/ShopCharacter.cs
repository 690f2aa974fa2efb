/*
 * Hero card in a shop carousel. SetData stores the product and then runs initialization and
 * refresh itself, because this Product setter only stores the value. It shows the hero portrait,
 * an info button that opens the hero prompt, and lock or checkmark states.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UI;

[Serializable]
public class ShopCharacter : ShopBase, ICarouselItem
{
    [SerializeField]
    GameObject checkmark;
    [SerializeField]
    GameObject lockObject;

    [SerializeField]
    RawImage background;

    [SerializeField]
    UButton infoButton;

    public override StoreProduct Product
    {
        get { return base.Product; }
        set
        {
            // Only stores the value; unlike the base setter it neither initializes nor refreshes.
            product = value;
		}
	}

    protected sealed override void InitializeProduct()
    {
        base.InitializeProduct();

        productImage.texture = Manager<TextureManager>.Instance.GetHeroPortrait(Product.heroID);

        infoButton.onClick.RemoveAllListeners();
        // The info listener is replaced on each initialization so clicks do not stack.
        infoButton.onClick.AddListener(() => 
        {
            OnInfo();
        });
    }

    public void OnInfo()
    {
        // The product is handed over through a static on ShopItemPrompt before the prompt opens.
        ShopItemPrompt.HeroProduct = Product;
        UIManager.ShowView<ShopItemPrompt>(ViewLayers.Prompt);
    }

    public sealed override void RefreshState()
    {
        base.RefreshState();

        bool unlocked = Product.IsUnlocked();

        checkmark.SetActive(unlocked);
        lockObject.SetActive(!unlocked);
        // The background switches between the shared available and locked portrait frames.
        background.texture = unlocked ? Manager<ReferenceManager>.Instance.heroPortraitAvailable : Manager<ReferenceManager>.Instance.heroPortraitLocked;
    }
	#region ICarouselItem implementation

	public void SetData (object carouselItemData)
	{
		// Anything that is not a StoreProduct becomes null.
		Product = carouselItemData as StoreProduct;

        InitializeProduct();
        RefreshState();
	}

	public RectTransform GetTransform ()
	{
		return GetComponent<RectTransform>();
	}

	#endregion
}
