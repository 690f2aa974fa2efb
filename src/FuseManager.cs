/*
 * Tracks play statistics, reports them to the Fuse SDK as numbered custom events, and preloads and
 * shows ads by zone. Awake hooks SDK, profile and combat events, and OnDestroy unhooks the same
 * set. Update adds frame time to the stats while combat and Mash Lab flags pick which totals grow.
 * Wins, losses, pause and quit push counts and durations to the SDK and save the stats under one
 * profile key, which RetrieveSave reads back on profile load. Session and configuration callbacks
 * fill two status strings that are joined for the inspector.
 */
using UnityEngine;
using FuseMisc;
using System.Collections.Generic;
using System.Linq;

public class FuseManager : Manager<FuseManager> {
    const string SAVE_STATS_KEY = "SAVE_FUSE_STATS";

    /// <summary>
    /// Each value is the event index passed to FuseSDK.RegisterCustomEvent. Values at or above
    /// SEGMENTATION_STR_MIN (only NeverMixed here) are sent as strings, and the rest as integers.
    /// </summary>
    public enum SegmentationEvent
    {
        CharactersOwned = 1,
        EpicGearOwned = 2,
        Wins = 4,
        Losses = 5,
        ConsecutiveLosses = 6,
        TimePerSession = 7,
        TimePerDay = 8,
        PercentTimeInMashLab = 9,
        PercentTimeInSmash = 10,
        NeverMixed = 11,
    }

    public const int SEGMENTATION_MIN = 1;
    public const int SEGMENTATION_STR_MIN = 11;
    public const int SEGMENTATION_MAX = 20;

    public enum CurrencyIndex
    {
        SoftCurrency = 1,
    }

    /// <summary>
    /// GetZoneID indexes zonesAndroid by this enum's ordinal, so that array must hold the zones in
    /// this order: entry 0 for Default up to entry 11 for PromoOfferZone.
    /// </summary>
    public enum Zone
    {
        Default,
        AppLaunch,
        LevelWin,
        LevelLose,
        LeaveMenu,
        LeaveTheatre,
        LeaveMixLab,
        LeavingParentSection,
        LeavingStoreWithoutPurchase,
        PostDailyReward,
        ReturnToMainMenu,
        PromoOfferZone
    }

    public static event FuseConfigurationUpdateHandler OnFuseConfigurationUpdated;

    bool sessionStarted;
    bool configSet;

    [Inspector.Inspect]
    public bool SessionStarted {
        get { return sessionStarted; }
    }

    bool inMashLab;
    bool inCombat;

    public bool InMashLab {
        get { return inMashLab; }
    }
    public bool InCombat {
        get { return inCombat; }
    }

    Dictionary<string, string> config;

    string sessionStatus = string.Empty;
    string SessionStatus {
        get { return sessionStatus; }
        set {
            sessionStatus = value;
            UpdateStatus();
        }
    }
    string configStatus = string.Empty;
    string ConfigStatus {
        get { return configStatus; }
        set {
            configStatus = value;
            UpdateStatus();
        }
    }
    /// <summary>
    /// Both status setters call this, so Status always holds the session line, then the
    /// configuration line, split by a newline.
    /// </summary>
    void UpdateStatus() {
        status = string.Format("{0}\n{1}", sessionStatus, configStatus);
    }
    string status = string.Empty;


    [Inspector.Inspect]
    public string Status {
        get { return status; }
    }
    [Inspector.Inspect]
    public bool GameConfigurationSet {
        get { return configSet; }
    }
    [Inspector.Inspect]
    public Dictionary<string, string> GameConfiguration {
        get { return FuseSDK.GetGameConfiguration(); }
    }



    [Inspector.Inspect]
    [SerializeField]
    FuseZone[] zones;
    [SerializeField]
    FuseZone[] zonesAndroid;
    [SerializeField]
    FuseZone[] zonesAmazon;

    /// <summary>
    /// Returns a new list, so callers can change it without touching the serialized array.
    /// </summary>
    public List<FuseZone> GetZones() {
        List<FuseZone> zones = new List<FuseZone>();
        zones.AddRange(this.zones);
        return zones;
    }
    /// <summary>
    /// Reads only the Android array; the ordinal is used directly as the index, for example
    /// LevelWin maps to zonesAndroid[2].
    /// </summary>
    public string GetZoneID(Zone zone) {
        return zonesAndroid[(int)zone].id;
    }

    float sessionTime = 0f;


    void Awake() {
        name = "FuseManager";

        // These handlers must be attached before any SDK or combat event fires. OnDestroy detaches
        // each one so a destroyed manager receives no callbacks.
        FuseSDK.SessionStartReceived += FuseSDK_SessionStartReceived;
        FuseSDK.SessionLoginError += FuseSDK_SessionLoginError;
        FuseSDK.GameConfigurationReceived += FuseSDK_GameConfigurationReceived;
        FuseSDK.IAPOfferAcceptedWithObject += FuseSDK_IAPOfferAcceptedWithObject;
        Preference.OnProfileLoaded += RetrieveSave;
        CombatManager.OnCombatWon += RegisterWin;
        CombatManager.OnCombatLost += RegisterLoss;
        CombatManager.OnCombatStart += RegisterCombatStart;
    }

    void Start() {
        // Calling the config handler directly picks up any configuration the SDK already holds,
        // without waiting for its event.
        FuseSDK_GameConfigurationReceived();
        SessionStatus = "Starting Session...";
    }
    void OnDestroy() {
        FuseSDK.SessionStartReceived -= FuseSDK_SessionStartReceived;
        FuseSDK.SessionLoginError -= FuseSDK_SessionLoginError;
        FuseSDK.GameConfigurationReceived -= FuseSDK_GameConfigurationReceived;
        FuseSDK.IAPOfferAcceptedWithObject -= FuseSDK_IAPOfferAcceptedWithObject;
        Preference.OnProfileLoaded -= RetrieveSave;
        CombatManager.OnCombatWon -= RegisterWin;
        CombatManager.OnCombatLost -= RegisterLoss;
        CombatManager.OnCombatStart -= RegisterCombatStart;
    }

    /// <summary>
    /// If the profile has no saved entry, the stats already in memory are kept rather than reset.
    /// </summary>
    void RetrieveSave() {
        if (Preference.ActiveProfile.HasKey(SAVE_STATS_KEY)) {
            stats = Preference.ActiveProfile.GetValue<FuseStatsData>(SAVE_STATS_KEY);
        }
    }


    /// <summary>
    /// The AppLaunch ad starts loading as soon as the session is confirmed.
    /// </summary>
    void FuseSDK_SessionStartReceived() {
        sessionStarted = true;
        Debug.Log("FUSE SESSION STARTED PRELOADING ZONE");
        PreloadZone(Zone.AppLaunch);
        SessionStatus = "Session Started";
    }
    void FuseSDK_SessionLoginError(FuseError obj) {
        SessionStatus = "Error: " + obj.ToString();
    }
    void FuseSDK_GameConfigurationReceived() {
        
        // configSet is cleared first, so it stays false when the SDK returns null, while the last
        // non-null config stays in the field.
        configSet = false;
        var newConfig = FuseSDK.GetGameConfiguration();
        if (newConfig != null) {
            config = newConfig;
            configSet = true;
            if (OnFuseConfigurationUpdated != null) {
                OnFuseConfigurationUpdated(config);
            }
        }
    
        // The timestamp is written whether or not a configuration came back.
        ConfigStatus = string.Format("{0}: Fuse Configuration Received", System.DateTime.Now.ToString());
    }
    void FuseSDK_IAPOfferAcceptedWithObject(IAPOfferInfo offer) 
    {
        var product = Manager<StoreManager>.Instance.GetProductByStoreID(offer.ProductId);
        if (product != null) 
        {
            // PurchaseCompleted is attached to completion, failure and cancellation, so whichever
            // result arrives first runs it once. It then detaches all three.
            StoreManager.OnPurchaseCompleted += PurchaseCompleted;
            StoreManager.OnPurchaseFailed += PurchaseCompleted;
            StoreManager.OnPurchaseCancelled += PurchaseCompleted;
            Manager<StoreManager>.Instance.PurchaseProduct(product);
        } 
        else 
        {
        }
    }

    void PurchaseCompleted(string id, int transactionStateId) 
    {
        StoreManager.OnPurchaseCompleted -= PurchaseCompleted;
        StoreManager.OnPurchaseFailed -= PurchaseCompleted;
        StoreManager.OnPurchaseCancelled -= PurchaseCompleted;

        // Any -2 result stops here, after the handlers have been detached.
        if (transactionStateId == -2)
        {
            return;
        }

        if (transactionStateId == -1 || transactionStateId == 1)
        {
            // First throws if no store product has this StoreID.
            var product = Manager<StoreManager>.Instance.storeProducts.First(x => x.StoreID == id);
            if (product.type == StoreProductType.Hero)
            {
                Manager<ELVOFENAnalyticsManager>.Instance.LogPaymentAction(id, "1", Manager<MashLabManager>.Instance.CurrentPlayerId.ToString(), ELVOFENPaymentActionData.HERO, ELVOFENPaymentActionData.DURABLE, "upsell_ad");
            }
            else if (product.type == StoreProductType.ValuePack)
            {
                Manager<ELVOFENAnalyticsManager>.Instance.LogPaymentAction(id, "1", Manager<MashLabManager>.Instance.CurrentPlayerId.ToString(), ELVOFENPaymentActionData.VALUE_BUNDLE, ELVOFENPaymentActionData.DURABLE, "upsell_ad");
            }
        }
   
        if (Manager<MashLabManager>.Instance.isActiveAndEnabled)
        {
        }
    }

    void Update() {
        // Only sessionTime starts from zero at each launch. The other totals come from the saved
        // profile once RetrieveSave has run.
        stats.totalTime += Time.deltaTime;
        sessionTime += Time.deltaTime;
        stats.timePlayedToday += Time.deltaTime;
        if (InMashLab) {
            stats.totalMashLabTime += Time.deltaTime;
        }
        if (InCombat) {
            stats.totalSmashTime += Time.deltaTime;
        }
    }

    void OnApplicationPause(bool paused) 
    {
        // Stats are reported and saved only when the app goes to the background, not when it
        // resumes.
        if (paused) {
            UpdateDurations();
            SaveStats();
        }
    }
    void OnApplicationQuit() 
    {
        UpdateDurations();
        SaveStats();
    }

    /// <summary>
    /// Times are sent in whole minutes and shares as whole percentages; for example, 150 seconds
    /// today is sent as 2.
    /// </summary>
    void UpdateDurations() {
        RegisterEvent(SegmentationEvent.TimePerDay, ToFuseTime(stats.timePlayedToday));
        RegisterEvent(SegmentationEvent.TimePerSession, ToFuseTime(sessionTime));
        RegisterEvent(SegmentationEvent.PercentTimeInMashLab, stats.MashLabTimePercent);
        RegisterEvent(SegmentationEvent.PercentTimeInSmash, stats.SmashTimePercent);
    }

    void SaveStats() {
        Preference.ActiveProfile.SetValue(SAVE_STATS_KEY, stats);
    }

    /// <summary>
    /// The integer overload sends any index with no range check.
    /// </summary>
    public void RegisterEvent(SegmentationEvent index, int value) {
        FuseSDK.RegisterCustomEvent((int)index, value);
    }
    public void RegisterEvent(SegmentationEvent index, bool value) {
        // Integer events are dropped here. Among the enum values only NeverMixed (11) gets
        // through.
        if ((int)index < SEGMENTATION_STR_MIN) {
            return;
        }
        var str = value ? "true" : "false";
        FuseSDK.RegisterCustomEvent((int)index, str);
    }

    public void RegisterMashLabStart() {
        inMashLab = true;
    }
    public void RegisterHeroHasBeenMashed()
    {
        // Once this is called, neverMixed stays false in the saved stats.
        stats.neverMixed = false;
        RegisterEvent(SegmentationEvent.NeverMixed, stats.neverMixed);
        SaveStats();
    }
    public void RegisterMashLabEnd() {
        inMashLab = false;
        RegisterEvent(SegmentationEvent.PercentTimeInMashLab, stats.MashLabTimePercent);
    }
    /// <summary>
    /// Also runs from CombatManager.OnCombatStart, so the Update timer counts smash time from then
    /// on.
    /// </summary>
    public void RegisterCombatStart() {
        inCombat = true;
    }
    public void RegisterCombatEnd() {
        inCombat = false;
        RegisterEvent(SegmentationEvent.PercentTimeInSmash, stats.SmashTimePercent);
    }

    /// <summary>
    /// Runs from CombatManager.OnCombatWon. It clears the loss streak, ends combat timing, saves,
    /// and preloads the LevelWin ad for a later ShowZone().
    /// </summary>
    public void RegisterWin() {
        stats.wins++;
        RegisterEvent(SegmentationEvent.Wins, stats.wins);
        stats.consecutiveLosses = 0;
        RegisterEvent(SegmentationEvent.ConsecutiveLosses, stats.consecutiveLosses);
        RegisterCombatEnd();
        SaveStats();
        PreloadZone(Zone.LevelWin);
    }
    /// <summary>
    /// Three losses in a row send ConsecutiveLosses 1, 2 and 3. The next win sends 0.
    /// </summary>
    public void RegisterLoss() {
        stats.losses++;
        RegisterEvent(SegmentationEvent.Losses, stats.losses);
        stats.consecutiveLosses ++;
        RegisterEvent(SegmentationEvent.ConsecutiveLosses, stats.consecutiveLosses);
        RegisterCombatEnd();
        SaveStats();
        PreloadZone(Zone.LevelLose);
    }

    public void PreloadZone(Zone zone) {
        Debug.Log("PRELOADING ZONE: " + zone.ToString());
        // The remembered zone lets ShowZone() with no argument show what was loaded last.
        preloadedZone = zone;
        FuseSDK.PreloadAdForZoneID(Manager<FuseManager>.Instance.GetZoneID(zone));
    }
    public Zone PendingZone {
        get { return preloadedZone; }
    }
    public void ShowZone(Zone zone) {
        // Ads show only once the main tutorial is done. Otherwise preloadedZone is kept, so a
        // later call can still show it.
        if (Manager<TutorialManager>.Instance != null && Manager<TutorialManager>.Instance.IsTutorialDone(ETutorials.MAIN))
        {
            Debug.Log("TRYING TO SHOW ZONE: " + zone.ToString());
            FuseSDK.ShowAdForZoneID(Manager<FuseManager>.Instance.GetZoneID(zone), null);
            preloadedZone = Zone.Default;
        }
        else
        {
            Debug.Log("COULD NOT SHOW ZONE " + Manager<TutorialManager>.Instance);
        }
    }
    /// <summary>
    /// The log is all that happens when nothing is preloaded; ShowZone(Zone.Default) is still
    /// called, which uses zonesAndroid[0].
    /// </summary>
    public void ShowZone() {
        if (preloadedZone == Zone.Default) {
            Debug.Log("NO ZONE PRELOADED");
        }
        Debug.Log("TRYING TO SHOW ZONE: " + preloadedZone.ToString());
        ShowZone(preloadedZone);
    }
    public void ClearPreloadedZone() {
        Debug.Log("CLEARED PRELOADED ZONE: " + preloadedZone.ToString());
        preloadedZone = Zone.Default;
    }

    Zone preloadedZone = Zone.Default;

    FuseStatsData stats = new FuseStatsData();

    /// <summary>
    /// Truncates toward zero: 119 seconds gives 1.
    /// </summary>
    int ToFuseTime(float timeInSeconds) {
        return (int)((timeInSeconds/60f));
    }
}
/// <summary>
/// Only id is read here, through GetZoneID.
/// </summary>
[System.Serializable]
public class FuseZone
{
    [SerializeField]
    public string id = string.Empty;
    [SerializeField]
    public string name = string.Empty;
}

/// <summary>
/// Saved as one value in the active profile under SAVE_STATS_KEY by SaveStats and read back in
/// RetrieveSave.
/// </summary>
[System.Serializable]
public class FuseStatsData
{
    public int wins;
    public int losses;
    public int consecutiveLosses;

    public float totalTime;
    public float timePlayedToday;
    public float totalMashLabTime;
    public float totalSmashTime;

    /// <summary>
    /// Share of all tracked time spent in Mash Lab: 30 of 120 seconds gives 25.
    /// </summary>
    public int MashLabTimePercent {
        get { return Mathf.RoundToInt(100f * totalMashLabTime / totalTime); }
    }
    public int SmashTimePercent {
        get { return Mathf.RoundToInt(100f * totalSmashTime / totalTime); }
    }

    /// <summary>
    /// Starts true in a new stats object and is set false by RegisterHeroHasBeenMashed.
    /// </summary>
    public bool neverMixed = true;
}
