/*
 * Loads the game's store catalog, applies remote Fuse configuration to it, and runs Google Play
 * in-app billing next to purchases paid with soft currency. When the asset bundle database reports
 * an update, LoadStoreProducts merges the Resources products with the bundled ones by StoreID,
 * resets item state and applies the Fuse config. It also starts a coroutine that restores saved
 * item amounts once a profile exists. Start initialises billing and launches RequestProduct, which
 * queries SKUs in batches of up to ten, and each inventory callback requests the next batch. A
 * purchase goes from PurchaseProduct through either the currency check or the age gate and
 * DoTransaction, and ends in Bought, which awards the product and raises OnPurchaseCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Bundles;
using UI;
using Prime31;

/// <summary>
/// Parameterless callback signature, used by OnLoadComplete.
/// </summary>
public delegate void GenericEventHandler();
/// <summary>
/// Callback shape for a Fuse key/value configuration; LoadFuseGameConfig has this signature.
/// </summary>
public  delegate void FuseConfigurationUpdateHandler(Dictionary<string,string> fuseConfig);

/// <summary>
/// Reached as Manager&lt;StoreManager&gt;.Instance; every lookup below scans the storeProducts
/// array it holds.
/// </summary>
public class StoreManager : Manager<StoreManager>
{
    //////////////////////////////////////////////////////////////////////////
    // Const
    //
    private const string PATH = "Products";
    /// <summary>
    /// Fuse config key whose value names the default tab as Heroes, Featured or Items once its
    /// first and last characters are stripped.
    /// </summary>
    public const string FUSE_DEFAULT_TAB_KEY = "Store_Default_Tab";
    /// <summary>
    /// Fuse config key for the shop order; its value loses its outer characters and is split on ",
    /// " or "; " into fuse keys.
    /// </summary>
    public const string FUSE_ORDER_KEY = "Store_Order";
    /// <summary>
    /// Fuse config key holding name=value entries; only the isNew entry is read, and it sets
    /// showNew.
    /// </summary>
    public const string FUSE_NEW_KEY = "Store_New";
    /// <summary>
    /// Fuse config key listing StoreIDs; any id not yet in baseProductIds restarts the billing
    /// product query.
    /// </summary>
    public const string FUSE_AVAILABLE_PRODUCTS = "Available_Store_Products";
    /// <summary>
    /// PlayerPrefs key that Bought writes, so the first-purchase event fires only while the key is
    /// absent.
    /// </summary>
    private const string FIRST_PURCHASE_SAVE_KEY = "firstPurchaseMade";
    /// <summary>
    /// Fuse keys parsed from Featured_Order; null until a config containing that key arrives.
    /// </summary>
    private string[] fuseFeaturedTabProducts;

    //////////////////////////////////////////////////////////////////////////
    // Fields
    //
    private string currentUpsellContext = string.Empty;

    /// <summary>
    /// Merged catalog, replaced as a whole by each LoadStoreProducts run.
    /// </summary>
    [HideInInspector]
    public StoreProduct[] storeProducts;
    public bool restorable;

    /// <summary>
    /// Reset whenever a shop order arrives, so the next GetFuseOrderedProducts call runs
    /// InitializeFuseSortOrder again.
    /// </summary>
    [NonSerialized]
    public bool isSorted = false;

    // Localized Text
    public Localization.TextID valuePack = new Localization.TextID();
    public Localization.TextID valuePackDescription = new Localization.TextID();
    public Localization.TextID valuePackDiscount = new Localization.TextID();
    public Localization.TextID moreToCome = new Localization.TextID();

    private Dictionary<string, object> gameActionData = new Dictionary<string, object>();

    /// <summary>
    /// Fuse experience name with its first and last characters removed; set only when the config
    /// has ExperienceName.
    /// </summary>
    [HideInInspector]
    public string FuseExperience = string.Empty;

    /// <summary>
    /// Tab the shop opens on; ValuePack unless the Fuse default-tab value overrides it.
    /// </summary>
    private StoreProductType defaultTab = StoreProductType.ValuePack;
    /// <summary>
    /// Fuse keys in the order the remote config lists them; they drive fuseSortOrder and the single
    /// featured pack.
    /// </summary>
    private List<string> shopOrder = new List<string>();
    /// <summary>
    /// Value pack image URLs keyed by productID, taken from the config entries named by each pack's
    /// small, medium and large image keys; they keep their outer characters until
    /// GetValuePackImageURL strips them.
    /// </summary>
    private Dictionary<int, string> smallValuePackURLById = new Dictionary<int, string>();
    private Dictionary<int, string> mediumValuePackURLById = new Dictionary<int, string>();
    private Dictionary<int, string> largeValuePackURLById = new Dictionary<int, string>();

    private bool showNew = false;

    /// <summary>
    /// Set by the billing supported and not-supported callbacks; false until one of them fires.
    /// </summary>
    private bool billingSupported;
    /// <summary>
    /// Queue of StoreIDs still to query; RequestNextProductBatch takes ids from its end.
    /// </summary>
    private List<string> productsToRequest;
    /// <summary>
    /// SKU details gathered across inventory batches; cleared at the start of each RequestProduct.
    /// </summary>
    private List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
    /// <summary>
    /// Owned purchases from the latest inventory result, replaced by each batch; RestorePurchase
    /// replays them.
    /// </summary>
    private List<GooglePurchase> purchases = new List<GooglePurchase>();

    /// <summary>
    /// Raised at the end of each LoadStoreProducts, after the catalog and Fuse config are applied;
    /// saved item state may still be loading.
    /// </summary>
    public static event GenericEventHandler OnLoadComplete;

    /// <summary>
    /// Arguments are the StoreID and a transaction state: -1 for a purchase, 3 for a restore.
    /// </summary>
    public static event Action<string, int> OnPurchaseCompleted;
    /// <summary>
    /// Raised with an empty id and -2 when the age gate is not passed.
    /// </summary>
    public static event Action<string, int> OnPurchaseCancelled;
    /// <summary>
    /// Raised with the billing error string and -2 for any billing failure, user cancel included.
    /// </summary>
    public static event Action<string, int> OnPurchaseFailed; 

    //storeproduct fuse experience
    public List<string> baseProductIds = new List<string>();
    //////////////////////////////////////////////////////////////////////////
    // Accessors
    //
    public static bool IsProcessingRequest
    {
        get { return isProcessingRequest; }
        // Setting true also opens a modal ProcessingPrompt if none is showing; the setter only
        // opens the prompt and never closes it.
        set 
        { 
            isProcessingRequest = value;
            if(isProcessingRequest && !UIManager.GetInstance<ProcessingPrompt>())
                UIManager.ShowView<ProcessingPrompt>(ViewLayers.Modal);
        }
    }
    private static bool isProcessingRequest = false;

    public StoreProductType DefaultTab
    {
        get { return defaultTab; }
        set { defaultTab = value; }
    }

    //////////////////////////////////////////////////////////////////////////
    // methods
    //

    public void SetUpsellContext(string upsellContext)
    {
        this.currentUpsellContext = upsellContext;
    }

    public string GetUpsellContext()
    {
        return this.currentUpsellContext;
    }

    /// <summary>
    /// Whether the shop flags new content, taken from the isNew entry under the Fuse new key.
    /// </summary>
    public bool ShowNewOnShop
    {
        get { return this.showNew; }
    }


    /// <summary>
    /// Rebuilds the catalog each time the asset bundle database updates.
    /// </summary>
    void OnEnable()
    {
        AssetBundleDatabase.OnUpdated += OnLoadStoreProducts;
    }

    private void OnLoadStoreProducts()
    {
        LoadStoreProducts();
    }

    /// <summary>
    /// Returns null when no Featured_Order has been received.
    /// </summary>
    public string[] GetFuseFeaturedTabProducts()
    {
        return fuseFeaturedTabProducts;
    }

    /// <summary>
    /// Resources products load first, so a bundled product with the same StoreID replaces the
    /// built-in one at its list position, and any other bundled product is appended.
    /// </summary>
    private void LoadStoreProducts()
    {
        // load our base string bundles
        List<StoreProduct> productList = new List<StoreProduct>();
        productList.AddRange(Resources.LoadAll<StoreProduct>(PATH));

        List<AssetBundleDescriptor> descriptors = AssetBundleDatabase.GetDescriptorsByType(AssetBundleType.Products);
        if (descriptors != null)
        {
            for (int i = 0; i < descriptors.Count; ++i)
            {
                AssetBundleDescriptor descriptor = descriptors[i];

                for (int j = 0; j < descriptor.ObjectNames.Length; ++j)
                {
                    string fileName = descriptor.ObjectNames[j];
                    if (string.IsNullOrEmpty(fileName))
                        continue;

                    AssetBundle bundle = AssetBundleDatabase.GetBundleByDescriptor(descriptor);

                    StoreProduct newSku = bundle.LoadAsset(fileName, typeof(StoreProduct)) as StoreProduct;

                    bool foundProduct = false;

                    for (int k = 0; k < productList.Count; k++)
                    {
                        // Matching is by StoreID, so when two bundles hold the same StoreID the
                        // one loaded later wins.
                        if (productList[k].StoreID == newSku.StoreID)
                        {
                            productList[k] = newSku;
                            foundProduct = true;
                            break;
                        }
                    }

                    if (!foundProduct)
                    {
                        productList.Add(newSku);
                    }
                }
            }
        }

        storeProducts = productList.ToArray();

        for (int i = 0; i < storeProducts.Length; i++)
        {
            // Item products get a fresh ItemState here, and LoadStateFromSave later swaps in the
            // saved state.
            if (storeProducts[i].type == StoreProductType.Item)
            {
                storeProducts[i].state = new ItemState();
            }
        }
        
        // Applies the config FuseManager already holds, then subscribes so later config updates
        // are applied too.
        LoadFuseGameConfig(FuseManager.Instance.GameConfiguration);

        // Runs as a coroutine, so OnLoadComplete below fires before the saved item amounts are
        // applied.
        StartCoroutine(LoadStateFromSave());
        FuseManager.OnFuseConfigurationUpdated += LoadFuseGameConfig;          
        

        if (OnLoadComplete != null)
            OnLoadComplete();
    }

    /// <summary>
    /// Returns only the Resources products, without bundle overrides, and leaves storeProducts
    /// unchanged.
    /// </summary>
    public StoreProduct[] LoadAndGetStoreProducts()
    {
        // load our base string bundles
        List<StoreProduct> productList = new List<StoreProduct>();
        productList.AddRange(Resources.LoadAll<StoreProduct>(PATH));

        return productList.ToArray();
    }

    /// <summary>
    /// Waits one frame at a time for an active profile, then reads each item's state from the key
    /// "ITEM_" plus productID and clamps negative amounts to zero; for example, a saved amount of
    /// -3 becomes 0.
    /// </summary>
    public IEnumerator LoadStateFromSave()
    {
        while (Preference.ActiveProfile == null)
        {
            yield return null;
        }

        for (int i = 0; i < storeProducts.Length; i++)
        {
            if (storeProducts[i].type == StoreProductType.Item)
            {
                if (Preference.ActiveProfile.HasKey("ITEM_" + storeProducts[i].productID))
                {
                    ItemState state = Preference.ActiveProfile.GetValue<ItemState>("ITEM_" + storeProducts[i].productID);
                    if (state != null)
                    {
                        state.amount = (state.amount >= 0) ? state.amount : 0;
                        storeProducts[i].state = state;
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// With a null config nothing changes, because every step below checks for null. Several values
    /// arrive with one extra character on each side, which Substring removes before use.
    /// </summary>
    private void LoadFuseGameConfig(Dictionary<string, string>fuseConfig)
    {
        bool hasNewProducts = false;
        string newProductDisplay = string.Empty;

        if (fuseConfig != null)
        {
            if (fuseConfig.ContainsKey("ExperienceName"))
            {
                FuseExperience = fuseConfig["ExperienceName"];
                // Drops the first and last characters; for example, a 7-character value keeps the
                // 5 characters at positions 1 to 5.
                FuseExperience = FuseExperience.Substring(1, FuseExperience.Length - 2);
            }

            // get the explicit featured list
            if (fuseConfig.ContainsKey("Featured_Order"))
            {
                string nonProcessedFeatures = fuseConfig["Featured_Order"];
                // Strips the first character and then the last, removes all spaces and splits on
                // commas, so an inner "a, b" yields "a" and "b".
                nonProcessedFeatures = nonProcessedFeatures.Substring(1, nonProcessedFeatures.Length - 1);
                nonProcessedFeatures = nonProcessedFeatures.Substring(0, nonProcessedFeatures.Length - 1); 
                string newconfigStr = nonProcessedFeatures.Replace(" ", string.Empty);
                fuseFeaturedTabProducts = newconfigStr.Split(',');
            }

            // GetProductsByType reads storeProducts, so the catalog must be loaded before this
            // runs.
            foreach (StoreProduct sp in GetProductsByType(StoreProductType.ValuePack))
            {
                // A URL is recorded only when the pack's image key is non-empty and present in the
                // config; existing entries are overwritten, never removed.
                if (sp.smallImgFuseKey != null && sp.smallImgFuseKey != string.Empty && fuseConfig.ContainsKey(sp.smallImgFuseKey))
                {
                    smallValuePackURLById[sp.productID] = fuseConfig[sp.smallImgFuseKey];
                }

                if (sp.mediumImgFuseKey != null && sp.mediumImgFuseKey != string.Empty && fuseConfig.ContainsKey(sp.mediumImgFuseKey))
                {
                    mediumValuePackURLById[sp.productID] = fuseConfig[sp.mediumImgFuseKey];
                }

                if (sp.largeImgFuseKey != null && sp.largeImgFuseKey != string.Empty && fuseConfig.ContainsKey(sp.largeImgFuseKey))
                {
                    largeValuePackURLById[sp.productID] = fuseConfig[sp.largeImgFuseKey];
                }
            }
        }

        // Each product whose fuseKey is present in the config parses its own parameters from that
        // value.
        for (int i = 0; i < storeProducts.Length; ++i)
        {
            if (storeProducts[i].fuseKey != null && storeProducts[i].fuseKey != string.Empty && fuseConfig != null && fuseConfig.ContainsKey(storeProducts[i].fuseKey))
            {
                string config = fuseConfig[storeProducts[i].fuseKey];

                if (config != null)
                {
                    string debug = storeProducts[i].StoreID;
                    storeProducts[i].ParseFuseParams(config);
                }
            }
        }

        if (fuseConfig != null)
        {
            // Get any new proucts
            if (fuseConfig.ContainsKey(FUSE_AVAILABLE_PRODUCTS))
            {
                string configStr = fuseConfig[FUSE_AVAILABLE_PRODUCTS];

                if (configStr != string.Empty)
                {
                    // Entries are split on ", " or "; " with empty ones dropped; unlike the other
                    // lists, this value keeps its outer characters.
                    string[] products = configStr.Split(new string[] { ", ", "; " }, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < products.Length; ++i)
                    {
                        // baseProductIds only grows, so each id triggers a query at most once, and
                        // only the last new id is named in the reason.
                        if (!baseProductIds.Contains(products[i]))
                        {
                            baseProductIds.Add(products[i]);
                            hasNewProducts = true;
                            newProductDisplay = products[i];
                        }
                    }
                }
            }

            if (fuseConfig.ContainsKey(FUSE_DEFAULT_TAB_KEY))
            {
                string newconfigStr = fuseConfig[FUSE_DEFAULT_TAB_KEY];

                if (newconfigStr != string.Empty)
                {
                    // An unmatched name leaves defaultTab unchanged; Featured maps to ValuePack.
                    newconfigStr = newconfigStr.Substring(1, newconfigStr.Length - 2);

                    switch (newconfigStr)
                    {
                        case "Heroes":
                            defaultTab = StoreProductType.Hero;
                            break;
                        case "Featured":
                            defaultTab = StoreProductType.ValuePack;
                            break;
                        case "Items":
                            defaultTab = StoreProductType.Item;
                            break;
                    }
                }
            }
            Debug.Log("Is there a FUSE_ORDER_KEY?");
            if (fuseConfig.ContainsKey(FUSE_ORDER_KEY))
            {
                Debug.Log("FUSE_ORDER_KEY? YES");

                string newconfigStr = fuseConfig[FUSE_ORDER_KEY];

                if (newconfigStr != string.Empty)
                {
                    // An empty order value keeps the previous list, while a non-empty one replaces
                    // it.
                    shopOrder.Clear();

                    newconfigStr = newconfigStr.Substring(1, newconfigStr.Length - 2);

                    string[] storeIDs = newconfigStr.Split(new string[] { ", ", "; " }, StringSplitOptions.RemoveEmptyEntries);

                    shopOrder.AddRange(storeIDs);
                }

                for (int i = 0; i < shopOrder.Count; i++)
                {
                    Debug.Log("Logging FoK: " + i + " - " + shopOrder[i]);
                }

                // Forces a re-sort on the next GetFuseOrderedProducts call, even if the list is
                // unchanged.
                this.isSorted = false;
            }
            else
            {
                Debug.Log("FUSE_ORDER_KEY? NO");
            }


            if (fuseConfig.ContainsKey(FUSE_NEW_KEY))
            {
                string newconfigStr = fuseConfig[FUSE_NEW_KEY];

                if (newconfigStr != string.Empty)
                {
                    // Strips the outer characters, splits the value into entries, then splits each
                    // entry on '=' into a name and a value; for example, isNew=True sets showNew
                    // because the value is lowercased and searched for true.
                    string[] configOperation = newconfigStr.Substring(1, newconfigStr.Length - 2).Split(new string[] { ", ", "; " }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < configOperation.Length; ++i)
                    {
                        string[] stateOperation = configOperation[i].Split(new char[] { '=' });

                        switch (stateOperation[0])
                        {
                            case "isNew":
                                showNew = stateOperation[1].ToLower().Contains("true");
                                break;
                        }
                    }
                }

            }
        }

        // Restarts the full billing query over every catalog StoreID; RequestUpdatedProducts does
        // not use the reason string.
        if (hasNewProducts)
        {
            RequestUpdatedProducts("Unknown product found: " + newProductDisplay);
        }
    }

    /// <summary>
    /// Waits 20 seconds, then restarts the billing product query.
    /// </summary>
    public IEnumerator DelayedStoreUpdate(string message)
    {
        yield return new WaitForSeconds(20.0f);
        RequestUpdatedProducts(message);
    }

    /// <summary>
    /// Descending productID order, from an ascending sort followed by Reverse.
    /// </summary>
    public StoreProduct[] GetProductsByType(StoreProductType type)
    {
        return (from x in storeProducts where x.type == type orderby x.productID select x).Reverse().ToArray();
    }

    /// <summary>
    /// Ascending productOrderID order, with no reversal.
    /// </summary>
    public StoreProduct[] GetProductsByTypeByOrderId(StoreProductType type)
    {
        return (from x in storeProducts where x.type == type orderby x.productOrderID select x).ToArray();
    }

    /// <summary>
    /// Numbers heroes and value packs 1, 2, 3 and so on, each in its own list, following shopOrder.
    /// Every product not in the hero list, value packs included, is then appended in catalog order
    /// and renumbered after the heroes. For example, order h1, v1, h2 plus one item i1 gives h1=1,
    /// h2=2, v1=3, i1=4.
    /// </summary>
    public void InitializeFuseSortOrder()
    {
        List<StoreProduct> heroList = new List<StoreProduct>();
        List<StoreProduct> featuredList = new List<StoreProduct>();

        for (int i = 0; i < this.shopOrder.Count; i++)
        {
            StoreProduct sp = GetProductByFuseKey(this.shopOrder[i]);

            // Keys with no matching product are logged and skipped.
            if (sp == null)
            {
                Debug.LogError("Missing product: " + this.shopOrder[i]);
                continue;
            }
            else if (sp.type == StoreProductType.Hero)
            {
                heroList.Add(sp);
                sp.fuseSortOrder = heroList.Count;
            }
            else if (sp.type == StoreProductType.ValuePack)
            {
                featuredList.Add(sp);
                sp.fuseSortOrder = featuredList.Count;
            }
            else
            {
                Debug.LogError("Unsupported product sort: " + shopOrder[i]);
            }
        }

        // check for any new products not auto sorted
        List<StoreProduct> otherProducts = storeProducts.Except(heroList).ToList();
        for (int i = 0; i < otherProducts.Count; i++)
        {
            heroList.Add(otherProducts[i]);
            otherProducts[i].fuseSortOrder = heroList.Count;
        }

        this.isSorted = true;
    }

    /// <summary>
    /// With no shop order, value packs come back sorted by fuseSortOrder; with an order, only its
    /// first key counts, and the result is a one-element array or null.
    /// </summary>
    public StoreProduct[] GetFuseOrderedProducts(StoreProductType type)
    {
        if (!this.isSorted)
        {
            // Only sort the once.
            this.InitializeFuseSortOrder();
        }

        if (type == StoreProductType.ValuePack)
        {
            if (shopOrder.Count == 0)
            {
                return (from x in storeProducts where x.type == type orderby x.fuseSortOrder ascending select x).ToArray();
                
            }
            else
            {
                // Only Explcit includes are currently supported
                StoreProduct featured = GetProductByFuseKey(shopOrder[0]);

                if (featured != null && featured.type == StoreProductType.ValuePack)
                {
                    return new[] { featured };
                }
                else
                {
                    return null;
                }

            }
        }
        else
            return (from x in storeProducts where x.type == type orderby x.fuseSortOrder ascending select x).ToArray();
    }

    /// <summary>
    /// Items of the given sub type, in descending productID order.
    /// </summary>
    public StoreProduct[] GetProductsBySubType(SubItemType type)
    {
        return (from x in (from y in storeProducts where y.itemType == type where y.type == StoreProductType.Item select y) orderby x.productID select x).Reverse().ToArray();
    }

    public StoreProduct GetProductByUniqueID(int id)
    {
        foreach (StoreProduct sp in storeProducts)
        {
            if (sp.productID == id)
            {
                return sp;
            }
        }

        return null;
    }

    /// <summary>
    /// Case-insensitive match on fuseKey; the first hit wins.
    /// </summary>
    public StoreProduct GetProductByFuseKey(string fuseKey)
    {
        return storeProducts.FirstOrDefault(x => string.Equals(x.fuseKey, fuseKey, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Builds one "title: StoreID" line for each product with a non-empty StoreID.
    /// </summary>
    public string GetIAPProductList()
    {
        string iapProductList = string.Empty;

        for (int i = 0; i < storeProducts.Length; i++)
        {
            if (storeProducts[i].StoreID != string.Empty)
            {
                if (i > 0)
                {
                    iapProductList += "\n";
                }

                iapProductList += storeProducts[i].title.ToString() + ": " + storeProducts[i].StoreID;
            }
        }

        return iapProductList;
    }

    /// <summary>
    /// Fuse keys joined with ", "; empty when no order is set.
    /// </summary>
    public string GetStoreOrderList()
    {
        if (shopOrder.Count > 1)
        {
            return shopOrder.Aggregate((a, b) => a + ", " + b);
        }
        else if (shopOrder.Count == 1)
        {
            return shopOrder[0];
        }

        return string.Empty;
    }

    /// <summary>
    /// Exact, case-sensitive StoreID match against the catalog, not against the billing SKUs.
    /// </summary>
    public bool HaveProduct(string storeId)
    {
        for (int i = 0; i < storeProducts.Length; i++)
        {
            if (storeProducts[i].StoreID == storeId)
            {
                return true;
            }
        }

        return false;
    }

    public StoreProduct GetProductByStoreID(string storeId)
    {
        for (int i = 0; i < storeProducts.Length; i++)
        {
            if (storeProducts[i].StoreID == storeId)
            {
                return storeProducts[i];
            }
        }

        return null;
    }

    public string GetValuePackSmallUrl(int packId)
    {
        return GetValuePackImageURL(smallValuePackURLById, packId);
    }

    public string GetValuePackMediumUrl(int packId)
    {
        return GetValuePackImageURL(mediumValuePackURLById, packId);
    }

    public string GetValuePackLargeUrl(int packId)
    {
        return GetValuePackImageURL(largeValuePackURLById, packId);
    }

    /// <summary>
    /// Strips the first and last characters of the stored URL; a pack with no entry yields an empty
    /// string.
    /// </summary>
    private string GetValuePackImageURL(Dictionary<int, string> urlMap, int packId)
    {
        if (urlMap.ContainsKey(packId))
        {
            string largeLogo = urlMap[packId];
            largeLogo = largeLogo.Substring(1, largeLogo.Length - 1);
            largeLogo = largeLogo.Substring(0, largeLogo.Length - 1); 

            return largeLogo;
        }

        return string.Empty;
    }

    /// <summary>
    /// Completes a purchase of id through Bought after one second, without contacting billing.
    /// </summary>
    IEnumerator PurchaseAsync(string id)
    {
        yield return new WaitForSeconds(1f);
        Bought(id, -1);
    }
    /// <summary>
    /// Takes softCost and awards the product only when the currency covers it; otherwise nothing
    /// happens and no event is raised.
    /// </summary>
    private void BuyUsingSoftCurrency(StoreProduct product)
    {
        if (Manager<InventoryManager>.Instance.Currency >= product.softCost)
        {
            Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "purchase_cons" + product.AnalyticsTag, Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
            Manager<InventoryManager>.Instance.removeCurrency(product.softCost);
            product.Award();
        }
    }

    /// <summary>
    /// buyWithSoftCurrency picks the local currency path; otherwise the purchase goes through the
    /// age gate and billing.
    /// </summary>
    public void PurchaseProduct(StoreProduct product)
    {
        if(product.buyWithSoftCurrency)
        {
            BuyUsingSoftCurrency(product);
        }
        else
        {
            BuyUsingHardCurrency(product);
        }
    }

    // call the AgeGate and if passed purchase
    private void BuyUsingHardCurrency(StoreProduct product)
    {
        // Check user age for purchases before attempting to make a purchase
        AgeGatePrompt.onAgeGate += delegate(object o, AgeGatePrompt.Result result)
        {
            // Only a SUCCESS result goes on to billing; any other result is reported as a
            // cancellation.
            if (result == AgeGatePrompt.Result.SUCCESS)
            {
                DoTransaction(product);
            }
            else
            {
                if (OnPurchaseCancelled != null)
                    OnPurchaseCancelled(string.Empty, -2);
            }
        };
        // Shows the age gate on the prompt layer, and the handler added above runs on its result.
        UIManager.ShowView<AgeGatePrompt>(ViewLayers.Prompt, new AgeGateInfo(13));
    }

    /// <summary>
    /// True once at least one SKU detail has come back from billing.
    /// </summary>
    public bool Available { get { return products.Count > 0; } }

    // Use this for initialization
    void Start()
    {
        String key = "your public key from the Android developer portal here";

        const string key2 = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

        key = key2;

        GoogleIAB.init(key);

        // Each inventory result replaces the purchase list, appends its SKUs and requests the next
        // batch while ids remain, so the batches chain until the queue is empty.
        GoogleIABManager.queryInventorySucceededEvent += delegate(List<GooglePurchase> allPurchases, List<GoogleSkuInfo> someProducts)
        {
            Debug.Log("GOT INVENTORY" + allPurchases.Count);
            purchases = allPurchases;
            this.products.AddRange(someProducts);
            if (this.productsToRequest.Count > 0)
            {
                this.RequestNextProductBatch();
            }

        };

        GoogleIABManager.purchaseSucceededEvent += this.PurchaseCompleted;
        GoogleIABManager.purchaseFailedEvent += this.PurchaseFailed;

        GoogleIABManager.billingSupportedEvent += delegate()
        {
            this.billingSupported = true;
        };

        GoogleIABManager.billingNotSupportedEvent += delegate(string reason)
        {
            this.billingSupported = false;
        };
        // The first query waits until the catalog has products and the network is reachable.
        StartCoroutine(RequestProduct());
    }

    private void RequestUpdatedProducts(string reason)
    {
        StartCoroutine(RequestProduct());
    }

    private void PurchaseCompleted(GooglePurchase transaction)
    {
        Kochava.FireEvent("Purchase result", "success");
        // A billing success is awarded with transaction state -1.
        this.Bought(transaction.productId, -1);
    }

    /// <summary>
    /// Clears the processing flag and reports the failure with -2; only the user-cancel response
    /// shows the cancel prompt.
    /// </summary>
    private void PurchaseFailed(string transaction, int rep)
    {
        IsProcessingRequest = false;
        if (OnPurchaseFailed != null)
            OnPurchaseFailed(transaction, -2);

        if (transaction == "BILLING_RESPONSE_RESULT_USER_CANCELED")
        {
            Kochava.FireEvent("Purchase result", "cancel");
            GenericTextPrompt.Pop(ReferenceManager.Instance.purchaseCanceledTitle,
                                          ReferenceManager.Instance.purchaseCanceledContent, GenericTextPrompt.PromptType.Default);
        }
        else
        {
            Kochava.FireEvent("Purchase result", "fail");
        }
    }

    public bool CanMakePayment
    {
        get { return billingSupported; }
    }

    //Android starting point
    private IEnumerator RequestProduct()
    {
        // Clearing the cached SKUs first means Available and the price lookups report products as
        // unavailable until new batches return.
        products.Clear();
        // Checks every frame until the catalog has products and the device has some network reach.
        while (storeProducts.Length == 0 || Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return null;
        }

        // Queues every StoreID, then drops empty ones walking backwards so removals don't shift
        // indices still to be visited.
        productsToRequest = storeProducts.Select(x => x.StoreID).ToList();
        int i = productsToRequest.Count - 1;
        while (i >= 0)
        {
            if (productsToRequest[i] == string.Empty)
            {
                productsToRequest.RemoveAt(i);
            }
            i--;
        }

        RequestNextProductBatch();
    }

    private void RequestNextProductBatch()
    {
        Debug.Log("REQUEST NEXT PRODUCT BATCH: product to request count: " + productsToRequest.Count);

        // At most 10 ids per query, taken from the end of the queue; for example, 23 ids go as 10,
        // 10 and 3, and an empty queue sends an empty array.
        int requestCount = Math.Min(10, productsToRequest.Count);

        Debug.Log("REQUEST NEXT PRODUCT BATCH: request count: " + requestCount);

        string[] productIDs = new string[requestCount];

        for (int i = 0; productsToRequest.Count > 0 && i < requestCount; i++)
        {
            Debug.Log("REQUEST NEXT PRODUCT BATCH: adding product at: " + i);
            productIDs[i] = productsToRequest[productsToRequest.Count - 1];
            productsToRequest.RemoveAt(productsToRequest.Count - 1);
        }

        GoogleIAB.queryInventory(productIDs);
    }
   
    /// <summary>
    /// Replays each owned purchase whose productId is in some product's AndroidProductIDList and
    /// awards that product's StoreID with state 3; a product that matches several purchases is
    /// awarded once per match.
    /// </summary>
    public void RestorePurchase(bool prompt = true)
    {

        for (int i = 0; i < purchases.Count; i++)
        {
            Debug.Log("ASSSSSSSSS" + purchases[i].productId);
            for (int j = 0; j < Manager<StoreManager>.Instance.storeProducts.Length; j++)
            {
                for (int k = 0; k < Manager<StoreManager>.Instance.storeProducts[j].AndroidProductIDList.Count; k++)
                {
                    if (purchases[i].productId == Manager<StoreManager>.Instance.storeProducts[j].AndroidProductIDList[k])
                    {
                        Debug.Log("RESTORING" + purchases[i].productId);
                        Kochava.FireEvent("Restore purchase result", "success");
                        Bought(Manager<StoreManager>.Instance.storeProducts[j].StoreID, 3);
                    }
                }
            }
        }   
        // The success prompt shows whenever prompt is true, even when nothing was restored.
        if (prompt)
        {
            IsProcessingRequest = false;
            GenericTextPrompt.Pop(ReferenceManager.Instance.successTitle,
                                          ReferenceManager.Instance.restorationSuccess, GenericTextPrompt.PromptType.Default);
        }
    }

    /// <summary>
    /// Marks processing first; the billing purchase is made only when the StoreID is among the
    /// fetched SKUs.
    /// </summary>
    private void DoTransaction(StoreProduct productToBuy)
    {
        IsProcessingRequest = true;
        string theID = productToBuy.StoreID;

        if (products.Count > 0)
        {
            GoogleSkuInfo productToBuyInfo = null;
            for (int i = 0; i < products.Count; i++)
            {
                if (products[i].productId == theID)
                {
                    productToBuyInfo = products[i];
                    break;
                }
            }
            if (productToBuyInfo != null) GoogleIAB.purchaseProduct(productToBuyInfo.productId);
        }
    }

    /// <summary>
    /// Returns "Product Unavailable" before any SKUs have loaded and "Missing Product" for an
    /// unknown id.
    /// </summary>
    public string GetTitle(string id)
    {
        if (products.Count == 0)
            return "Product Unavailable";
        GoogleSkuInfo item = products.FirstOrDefault(x => x.productId == id);
        return item == null ? "Missing Product" : item.title;
    }

    /// <summary>
    /// Same fallbacks as GetTitle, returning the billing price string when the SKU is found.
    /// </summary>
    public string GetPrice(string id)
    {
        if (products.Count == 0)
            return "Product Unavailable";

        GoogleSkuInfo item = null;
        for (int i = 0; i < products.Count; i++)
        {
            if (products[i].productId == id)
            {
                item = products[i];
                break;
            }
        }

        return item == null ? "Missing Product" : item.price;
    }

    /// <summary>
    /// Same fallbacks as GetTitle, returning the SKU's currency code.
    /// </summary>
    public string GetCurrencyCode(string id)
    {
        if (products.Count == 0)
            return "Product Unavailable";

        GoogleSkuInfo item = null;
        for (int i = 0; i < products.Count; i++)
        {
            if (products[i].productId == id)
            {
                item = products[i];
                break;
            }
        }

        return item == null ? "Missing Product" : item.priceCurrencyCode;
    }

    /// <summary>
    /// Always returns an empty string.
    /// </summary>
    public string GetCountryCode(string id)
    {
        return string.Empty;
    }

    /// <summary>
    /// Checks the fetched billing SKUs, unlike HaveProduct, which checks the catalog.
    /// </summary>
    public bool StoreProductExists(string id)
    {
        for (int i = 0; i < products.Count; i++)
        {
            if (products[i].productId == id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Logs the first purchase once through PlayerPrefs, then awards the product if its StoreID is
    /// in the catalog. It clears the processing flag and raises OnPurchaseCompleted even when no
    /// product matched.
    /// </summary>
    private void Bought(string id, int transactionState)
    {
        // Log the first purchase as a separate event of the purchase result
        if (!PlayerPrefs.HasKey(FIRST_PURCHASE_SAVE_KEY))
        {
            Kochava.FireEvent("Purchase result", "first purchase");
            PlayerPrefs.SetString(FIRST_PURCHASE_SAVE_KEY, "done");
        }

        StoreProduct product = storeProducts.FirstOrDefault(x => x.StoreID == id);
        Debug.Log("BOUGHT" + product);
        if (product != null)
        {
            product.Award();
        }
        IsProcessingRequest = false;
        if (OnPurchaseCompleted != null)
            OnPurchaseCompleted(id, transactionState);

    }
}
