/*
 * Drives the hero selection screen. Once MashLabManager reports it is initialized, the screen
 * rebuilds one selector button per playable hero, selects the current preview hero and shows the
 * damage, health and power stats. Changing Selected sends that hero to MashLabManager as the
 * preview and switches the panel between the locked display and the right-side controls. Purchases
 * started here attach one handler to the completed, failed and cancelled store events; that
 * handler logs the payment and refreshes the lock. UIManager view events hide or show the screen's
 * UI around prompts, and the static Instance points at the live screen between Start and
 * OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class MashLabScreen : View
{
    #region STATICS
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so Instance is null before the screen starts and
    /// after it is destroyed.
    /// </summary>
    private static MashLabScreen instance; 
    public static MashLabScreen Instance { get { return instance; } }
    #endregion

    #region INSPECTOR
    [SerializeField]
    Animator lockedHeroAnimator;

    [SerializeField]
    CanvasGroup leftCanvasGroup;

    [SerializeField]
    CanvasGroup lockedCanvasGroup;

    [SerializeField]
    CanvasGroup rightCanvasGroup;

    [SerializeField]
    GameObject heroSelectorPrefab;

    [SerializeField]
    GameObject lockedHeroWrapper;

    [SerializeField]
    public GameObject rightSideWrapper;

    [SerializeField]
    MashLabLockDisplay lockedDisplay;

    [SerializeField]
    RectTransform heroSelectorContainer;

    [SerializeField]
    StatDisplay damageStatDisplay;

    [SerializeField]
    StatDisplay healthStatDisplay;

    [SerializeField]
    StatDisplay powerStatDisplay;

    [SerializeField]
    Image stroke;
    #endregion

    #region VARIABLES
    /// <summary>
    /// Tracks the animated state of the UI. Only OnAnimationHidden and OnAnimationShown change it;
    /// ToggleAllUI compares against it to decide whether to fire a trigger.
    /// </summary>
    bool uiVisible = true;
    List<MashLabHeroSelector> heroSelectors;
    List<CharacterDefinition> heroes;

    
    public ScrollRect carrousel;

    /// <summary>
    /// The previous selection, kept only when that hero was unlocked; used to make it glow as a way
    /// back and to reselect it after a dynamic ad.
    /// </summary>
    MashLabHeroSelector lastSelected;
    MashLabHeroSelector selected;
    public MashLabHeroSelector Selected
    {
        get
        {
            return selected;
        }
        set
        {

            // Only an unlocked hero becomes lastSelected, so moving away from a locked hero keeps
            // the earlier unlocked one.
            if (selected != null && Manager<CharacterManager>.Instance.IsIdUnlocked(selected.Hero.Id))
            {
                lastSelected = selected;
            }

            selected = value;
            OnSelectionChanged();
        }
    }

    Coroutine fadeCoroutine;
    #endregion

    #region UNITY_FUNCTIONS
    /// <summary>
    /// instance is set first so code reacting to the events subscribed below can already reach the
    /// screen.
    /// </summary>
    void Start()
    {
        instance = this;
        Manager<FuseManager>.Instance.RegisterMashLabStart();


        UIManager.OnClosedView += CheckForPrompt;
        UIManager.OnLoadingView += CheckForPrompt;

        // The screen is built now if MashLabManager is ready, otherwise when its initialization
        // event fires.
        if (Manager<MashLabManager>.Instance.Initializated)
        {
            InitializeScreen();
        }
        else
        {
            MashLabManager.onInitializated += OnMashLabManagerInitialized;
        }
    }

    void OnDestroy()
    {
        instance = null;
        selected = null;
        Manager<FuseManager>.Instance.RegisterMashLabEnd();
        UIManager.OnClosedView -= CheckForPrompt;
        UIManager.OnLoadingView -= CheckForPrompt;
        MashLabManager.onInitializated -= OnMashLabManagerInitialized;
        // Clears every onPartChanged subscriber, not only this screen's.
        MashLabManager.onPartChanged.Clear();
    }
    #endregion

    #region FUNCTIONS
    void CheckForPrompt(IView screen, IViewInfo info = null)
    {
        // While an age gate, generic text or achievement prompt is open, the UI is left as it is.
        // For any other view change, the UI is shown only when no prompt is on screen.
        if (UIManager.PromptOnScreen && (UIManager.GetInstance<AgeGatePrompt>() || UIManager.GetInstance<GenericTextPrompt>() || UIManager.GetInstance<AchievementSuccessPrompt>()))
        {
            // Don't display on prompt the ones mentioned earlier
        }
        else
        {
            ToggleAllUI(!UIManager.PromptOnScreen);
        }

        RefreshHeroes();
        UpdateLock(false);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the children are also detached to empty the
    /// container at once, before InitializeHeroes adds new selectors.
    /// </summary>
    void ClearHeroes()
    {
        int currentChildCount = heroSelectorContainer.childCount;
        while (currentChildCount > 0)
        {
            Destroy(heroSelectorContainer.GetChild(--currentChildCount).gameObject);
        }

        heroSelectorContainer.DetachChildren();
    }

    public void DisableCarrousel()
    {
        carrousel.enabled = false;
    }

    /// <summary>
    /// Only the matching hero's button stays interactable; nothing in this class turns the others
    /// back on.
    /// </summary>
    public void DisableAllHeroesExceptOne(int id)
    {
        for (int i = 0; i < heroSelectors.Count; i++)
        {
            MashLabHeroSelector selector = heroSelectors[i];

            if (selector.Hero.Id != id)
            {
                selector.GetComponent<UButton>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Heroes follow the order of GetPlayableHeroIds, mapped by headId to their definitions, with
    /// one instantiated selector each.
    /// </summary>
    void InitializeHeroes()
    {
        heroes =
        (
            from x in Manager<CharacterManager>.Instance.GetPlayableHeroIds()
            select Manager<CharacterManager>.Instance.GetCharacterDefinitionById(x.headId)
        ).ToList();

        heroSelectors = new List<MashLabHeroSelector>();
        for (int i = 0; i < heroes.Count; i++)
        {
            GameObject go = Instantiate(heroSelectorPrefab);
            go.GetComponent<RectTransform>().SetParent(heroSelectorContainer, false);

            MashLabHeroSelector selector = go.GetComponent<MashLabHeroSelector>();
            selector.Hero = heroes[i];

            heroSelectors.Add(selector);


            UButton button = go.GetComponent<UButton>();
            // selector is declared inside the loop, so each listener captures its own selector
            // rather than the last one.
            button.onClick.AddListener(() =>
            {
                selector.SelectHero();
            });
        }
    }
    
    /// <summary>
    /// Order matters: selectors must exist before InitializeSelection picks one, and UpdateLock
    /// reads Selected, which InitializeSelection sets.
    /// </summary>
    void InitializeScreen()
    {
        Manager<MashLabManager>.Instance.ToggleHeroes(true);
        ClearHeroes();
        InitializeHeroes();
        InitializeSelection();
        InitializeStats();
        UpdateLock();

        MashLabManager.onPartChanged += OnPartChanged;

        Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
        Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "mix_lab";
        Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
        Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent("gameplay");

        GameAction.DispatchEvent("MashLabScreenInitDone");
    }

    /// <summary>
    /// Assigns the field directly, bypassing the Selected setter, so setup leaves lastSelected
    /// empty and does not run OnSelectionChanged.
    /// </summary>
    void InitializeSelection()
    {
        CharacterDefinition def = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<MashLabManager>.Instance.CurrentPreviewID);

        for (int i = 0; i < heroSelectors.Count; i++)
        {
            if (heroSelectors[i].Hero.Id == def.Id)
            {
                heroSelectors[i].SelectHero(true);
                selected = heroSelectors[i];
                break;
            }
        }
    }

    /// <summary>
    /// Initial values go through ForcePercent; later changes go through SetPercent in UpdateStats.
    /// </summary>
    void InitializeStats()
    {
        damageStatDisplay.ForcePercent(Manager<MashLabManager>.Instance.GetDamagePercentage());
        healthStatDisplay.ForcePercent(Manager<MashLabManager>.Instance.GetHealthPercentage());
        powerStatDisplay.ForcePercent(Manager<MashLabManager>.Instance.GetPowerPercentage());
    }

    /// <summary>
    /// Refreshes the lock display only when a network is reachable.
    /// </summary>
    public void InternetRequired()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            lockedDisplay.RefreshState();
        }
    }

    public void OnAnimationHidden()
    {
        uiVisible = false;
    }

    public void OnAnimationShown()
    {
        uiVisible = true;
    }

    public void OnHeroCart()
    {
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "store_button", "store");

        ShopScreen.InitialCategory = ShopScreen.ShopCategory.Character;
        Manager<MashLabManager>.Instance.ToggleHeroes(false);
        UIManager.ShowView<ShopScreen>(ViewLayers.Main);
    }

    /// <summary>
    /// Unsubscribes itself so the screen is built only once from this event.
    /// </summary>
    void OnMashLabManagerInitialized()
    {
        MashLabManager.onInitializated -= OnMashLabManagerInitialized;

        InitializeScreen();
    }

    void OnPartChanged()
    {
        UpdateStats();
    }

    /// <summary>
    /// The new hero becomes the preview and the lock panel is updated; passing the unlocked state
    /// as purchasedHero also refreshes MashLabManager's lock state for an unlocked hero. When a
    /// locked hero is picked after an unlocked one, the earlier hero glows.
    /// </summary>
    void OnSelectionChanged()
    {
        if (Selected != null)
        {
            // Stop all other animations
            for (int i = 0; i < heroSelectors.Count; i++)
            {
                heroSelectors[i].StopGlow();
            }

            Manager<MashLabManager>.Instance.SetPreviewHero(Selected.Hero.Id);
            UpdateLock(Manager<CharacterManager>.Instance.IsIdUnlocked(selected.Hero.Id));
            if (lastSelected != null && !Manager<CharacterManager>.Instance.IsIdUnlocked(selected.Hero.Id) && Manager<CharacterManager>.Instance.IsIdUnlocked(lastSelected.Hero.Id))
                lastSelected.StartGlow();
        }
    }

    /// <summary>
    /// With no earlier unlocked selection, a random unlocked hero is chosen and its selector is
    /// selected through its own SelectHero.
    /// </summary>
    public void OnCloseDinamycAd()
    {
        // Call this if you pulled up a dynamic ad before making a hero selection
        if (lastSelected == null)
        {
            int randomID = Manager<CharacterManager>.Instance.GetRandomUnlockedHeroId();

            for (int i = 0; i < heroSelectors.Count; i++)
            {
                if (heroSelectors[i].Hero.Id == randomID)
                {
                    heroSelectors[i].SelectHero();
                }
            }
        }
        else
        {
            lastSelected.SelectHero();
        }
    }

    public void OnNextButtonClicked()
    {
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("mix_lab", "next_button", "chapter_select");
        UIManager.ShowView<StorySelectorScreen>(ViewLayers.Main);
    }

    public void OnMenuClicked()
    {
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("mix_lab", "menu_button", "menu");
    }

    /// <summary>
    /// Copies the current stat percentages into StatsPrompt's static fields.
    /// </summary>
    public void OnInfo()
    {
        StatsPrompt.damagePercentage = Manager<MashLabManager>.Instance.GetDamagePercentage();
        StatsPrompt.healthPercentage = Manager<MashLabManager>.Instance.GetHealthPercentage();
        StatsPrompt.powerPercentage = Manager<MashLabManager>.Instance.GetPowerPercentage();
    }

    public void OnRandomize()
    {
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("mix_lab", "automix_button", "mix_lab");
        Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent("mix_lab", "automix_button", string.Empty, string.Empty);
        Manager<MashLabManager>.Instance.RandomizeHero();
        UpdateStats();
    }

    public void PicturePressed()
    {
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("mix_lab", "take_photo", "mix_lab_photo");
        UIManager.ShowView<PhotoboothScreen>(ViewLayers.Prompt);
    }

    /// <summary>
    /// One handler covers success, failure and cancellation, and it unsubscribes from all three
    /// first so each purchase is handled once. State -2 returns without touching the lock. States
    /// -1 and 1 log a hero or value bundle payment, with the upsell context defaulting to "store"
    /// when it is empty. Any other state skips logging but still refreshes the lock.
    /// </summary>
    void PurchaseCompleted(string id, int transactionStateId)
    {
        StoreManager.OnPurchaseCompleted -= PurchaseCompleted;
        StoreManager.OnPurchaseFailed -= PurchaseCompleted;
        StoreManager.OnPurchaseCancelled -= PurchaseCompleted;

        if (transactionStateId == -2) //Already purchased, makes no sense since the product is consumable
            return;
        else if (transactionStateId == -1 || transactionStateId == 1) //Success or indistinct
        {
            // First throws if no store product has this StoreID.
            StoreProduct product = Manager<StoreManager>.Instance.storeProducts.First(x => x.StoreID == id);
            if (product.type == StoreProductType.Hero)
            {
                string upsell = Manager<StoreManager>.Instance.GetUpsellContext() == string.Empty ? "store" : Manager<StoreManager>.Instance.GetUpsellContext();
                Manager<ELVOFENAnalyticsManager>.Instance.LogPaymentAction(id, "1", string.Empty, ELVOFENPaymentActionData.HERO, ELVOFENPaymentActionData.DURABLE, upsell);
            }
            else if (product.type == StoreProductType.ValuePack)
            {
                string upsell = Manager<StoreManager>.Instance.GetUpsellContext() == string.Empty ? "store" : Manager<StoreManager>.Instance.GetUpsellContext();
                Manager<ELVOFENAnalyticsManager>.Instance.LogPaymentAction(id, "1", string.Empty, ELVOFENPaymentActionData.VALUE_BUNDLE, ELVOFENPaymentActionData.DURABLE, upsell);
            }
        }

        UpdateLock(true);
    }

    /// <summary>
    /// Only Hero and ValuePack products are purchased; any other type does nothing. The handlers
    /// are attached before the purchase call so a result raised during that call is still caught.
    /// </summary>
    public void PurchaseProduct(StoreProduct product)
    {
        if (product.type == StoreProductType.Hero)
        {
            Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "purchase_dur_" + product.AnalyticsTag, "age_gate");
            StoreManager.OnPurchaseCompleted += PurchaseCompleted;
            StoreManager.OnPurchaseFailed += PurchaseCompleted;
            StoreManager.OnPurchaseCancelled += PurchaseCompleted;

            Manager<StoreManager>.Instance.PurchaseProduct(product);
        }
        else if (product.type == StoreProductType.ValuePack)
        {
            Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "purchase_dur_" + product.AnalyticsTag, "age_gate");
            StoreManager.OnPurchaseCompleted += PurchaseCompleted;
            StoreManager.OnPurchaseFailed += PurchaseCompleted;
            StoreManager.OnPurchaseCancelled += PurchaseCompleted;

            Manager<StoreManager>.Instance.PurchaseProduct(product);
        }
    }

    void RefreshHeroes()
    {
        for (int i = 0; i < heroSelectors.Count; i++)
        {
            heroSelectors[i].RefreshState();
        }
    }

    /// <summary>
    /// go stays null when no selector has this id.
    /// </summary>
    public void ShowTutorialTapOnHero(int id, int visualId)
    {
        GameObject go = null;
        for (int i = 0; i < heroSelectors.Count; i++)
        {
            MashLabHeroSelector selector = heroSelectors[i];
            if (selector.Hero.Id == id)
            {
                go = selector.gameObject;
                break;
            }
        }

        UIManager.GetInstance<TutorialModal>().AddVisualOnUI(go.transform, Manager<TutorialManager>.Instance.handTap, visualId);
    }

    /// <summary>
    /// The trigger fires only when toggle differs from uiVisible, while the heroes and the stroke
    /// follow toggle on every call.
    /// </summary>
    public void ToggleAllUI(bool toggle)
    {
        if (toggle != uiVisible)
        {
            animator.SetTrigger(toggle ? "Show" : "Hide");
        }

        Manager<MashLabManager>.Instance.ToggleHeroes(toggle);
        stroke.gameObject.SetActive(toggle);
    }

    /// <summary>
    /// Needs a non-null Selected. If the locked wrapper is already showing, a locked hero
    /// reinitializes the lock display and an unlocked one plays "ShowOutro" without deactivating
    /// the wrapper here. Otherwise the wrapper and right side are switched: a locked hero turns the
    /// wrapper on and the right side off.
    /// </summary>
    void UpdateLock(bool purchasedHero = false)
    {
        bool locked = !Manager<CharacterManager>.Instance.IsIdUnlocked(Selected.Hero.Id);

        if (lockedHeroWrapper.activeSelf)
        {
            if (locked)
            {
                lockedDisplay.ForceReinitialization();
            }
            else
            {
                lockedHeroAnimator.SetTrigger("ShowOutro");
            }
        }
        else
        {
            lockedHeroWrapper.SetActive(locked);
            rightSideWrapper.SetActive(!locked);
        }

        // A true purchasedHero asks MashLabManager to refresh the lock state of the selected hero.
        if (purchasedHero)
        {
            Manager<MashLabManager>.Instance.RefreshLockState(Selected.Hero.Id);
        }
    }

    void UpdateStats()
    {
        damageStatDisplay.SetPercent(Manager<MashLabManager>.Instance.GetDamagePercentage());
        healthStatDisplay.SetPercent(Manager<MashLabManager>.Instance.GetHealthPercentage());
        powerStatDisplay.SetPercent(Manager<MashLabManager>.Instance.GetPowerPercentage());

    }
    #endregion
}
