using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LoadingScreen : UI.View
{
    /// <summary>
    /// Profile key under which urlByFilePath, the map from local file path to the URL it was
    /// downloaded from, is kept between runs.
    /// </summary>
    private const string DOWNLOADED_FILES_KEY = "ImageUrls";

    public static event GenericEventHandler OnLoadingScreenOpen;
    public static event GenericEventHandler OnLoadingScreenReady;
    /// <summary>
    /// Instance event raised when loading completes, alongside the "OnLoadingScreenComplete" game
    /// action.
    /// </summary>
    public event EventHandler OnLoadingScreenComplete;

    [SerializeField]
    Image barFill;

    [SerializeField]
    TextMeshProUGUI titleTip;

    [SerializeField]
    TextMeshProUGUI textTip;

    [SerializeField]
    TextMeshProUGUI loadingText;

    /// <summary>
    /// Download queue; index 0 is the downloader in progress, and the done and continue handlers
    /// remove it before starting the next one.
    /// </summary>
    List<Downloader> toDownload = new List<Downloader>();

    Dictionary<string, object> appData;
    bool loadingDone = false;
    bool isBarAllFill;
    /// <summary>
    /// currentFill is the value drawn on the bar; currentLoadingLimit is the ceiling it may grow
    /// to, raised by download progress and set to 1 by OnLoadingDone.
    /// </summary>
    float currentFill;
    float currentLoadingLimit = 0;
    /// <summary>
    /// "0.0.0" is a valid Version string, so a comparison works before any configuration value has
    /// arrived.
    /// </summary>
    string onlineAppVersion = "0.0.0";
    string currentAppVersion = MiscWrapper.GetAppVersion();
    /// <summary>
    /// totalDownloadStep is the queue size fixed when the queue is built; completedDownloadStep
    /// counts downloads that left the queue through success or a continuable error. Both feed the
    /// progress fraction.
    /// </summary>
    int totalDownloadStep;
    int completedDownloadStep;
    /// <summary>
    /// Local path to source URL for files downloaded successfully; read from the profile in Loading
    /// and written back in OnLoadingDone.
    /// </summary>
    Dictionary<string, string> urlByFilePath = new Dictionary<string, string>();

    public void Start()
    {
        // Saved volumes come back as object and are cast to float; a missing value falls back to
        // 0.9.
        var music = Audio.AudioManager.GetCategory("Music");
        if (Preference.ActiveProfile.GetValue("music") != null)
        {
            music.Volume = (float)Preference.ActiveProfile.GetValue("music");
        }
        else
        {
            music.Volume = 0.9f;
        }

        var sfx = Audio.AudioManager.GetCategory("SFX");
        if (Preference.ActiveProfile.GetValue("sound") != null)
        {
            sfx.Volume = (float)Preference.ActiveProfile.GetValue("sound");
        }
        else
        {
            sfx.Volume = 0.9f;
        }

        // Skipping PlayMusic when this track is already current avoids restarting it.
        if (!Audio.AudioManager.IsCurrentMusic(Manager<MashLabManager>.Instance.music))
        {
            Audio.AudioManager.PlayMusic(Manager<MashLabManager>.Instance.music);
        }

        if (OnLoadingScreenOpen != null)
        {
            OnLoadingScreenOpen.Invoke();
        }

        SetText(Manager<TipManager>.Instance.loadingText);
        Manager<TipManager>.Instance.SelectNewTip();
        string tipString = Manager<TipManager>.Instance.tipNumber;
        tipString = tipString.Replace("[Number]", Manager<TipManager>.Instance.GetCurrentTipIndex().ToString());
        SetTip(Manager<TipManager>.Instance.CurrentTipImage, Manager<TipManager>.Instance.CurrentTipText, tipString);
        barFill.fillAmount = 0f;

        // Builds the download queue and starts the first download straight away.
        Loading();

        IsCurrentVersionHigherOrEqual(currentAppVersion, onlineAppVersion);
    }

    /// <summary>
    /// Ends the loading screen by raising the completion event and dispatching the action; unlike
    /// the other completion paths, it leaves CameraManager.loadingComplete untouched.
    /// </summary>
    public void CancelUpdate()
    {
        if (OnLoadingScreenComplete != null)
        {
            OnLoadingScreenComplete(this, null);
        }

        GameAction.DispatchEvent("OnLoadingScreenComplete");
    }

    public void LoadingReady()
    {
        if (OnLoadingScreenReady != null)
        {
            OnLoadingScreenReady();
        }

        // Offline, no queue is built; setting loadingDone only lets Update start moving the bar.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            loadingDone = true;
            return;
        }

        Loading();
    }

    private void Loading()
    {
        // Reloading the recorded map lets files already fetched from the same URL be skipped
        // below.
        if (Preference.ActiveProfile.HasKey(DOWNLOADED_FILES_KEY))
        {
            urlByFilePath = Preference.ActiveProfile.GetValue<Dictionary<string, string>>(DOWNLOADED_FILES_KEY);
        }

        List<MashedCharacterData> heroesIds = Manager<CharacterManager>.Instance.GetPlayableHeroIds();

        var products = Manager<StoreManager>.Instance.GetProductsByType(StoreProductType.ValuePack);
        float progressStep = 100f / (heroesIds.Count + products.Length * 3);

        // Hero images are stored as hero<headId>.png; heroes with no URL, or whose URL matches the
        // recorded one, are not queued.
        for (int i = 0; i < heroesIds.Count; i++)
        {
            int id = heroesIds[i].headId;
            string currentPath = Application.persistentDataPath + "/Images/HeroesFull/hero" + id + ".png";
            string url = Manager<CharacterManager>.Instance.GetCharacterImageURL(id);
            if (url == string.Empty || !MustUpdateFile(urlByFilePath, currentPath, url))
            {
                continue;
            }

            Downloader downloader = new Downloader();
            downloader.Init(url, Application.persistentDataPath + "/Images/HeroesFull", "hero" + id + ".png");
            toDownload.Add(downloader);
        }

        // Each value pack has three image sizes, saved as valuePackSmall_, valuePackMedium_ and
        // valuePackBig_ plus the product id. Each size is checked and queued on its own.
        for (int i = 0; i < products.Length; i++)
        {
            string url = Manager<StoreManager>.Instance.GetValuePackSmallUrl(products[i].productID);
            string currentPath = (Application.persistentDataPath +
                "/Images/ValuePacks/valuePackSmall_" + products[i].productID + ".png");
            if (url != string.Empty && MustUpdateFile(urlByFilePath, currentPath, url))
            {
                Downloader downloader = new Downloader();
                downloader.Init(url, Application.persistentDataPath + "/Images/ValuePacks", "valuePackSmall_" + products[i].productID + ".png");
                toDownload.Add(downloader);
            }

            url = Manager<StoreManager>.Instance.GetValuePackMediumUrl(products[i].productID);
            currentPath = (Application.persistentDataPath +
                "/Images/ValuePacks/valuePackMedium_" + products[i].productID + ".png");
            if (url != string.Empty && MustUpdateFile(urlByFilePath, currentPath, url))
            {
                Downloader downloader = new Downloader();
                downloader.Init(url, Application.persistentDataPath + "/Images/ValuePacks", "valuePackMedium_" + products[i].productID + ".png");
                toDownload.Add(downloader);
            }

            url = Manager<StoreManager>.Instance.GetValuePackLargeUrl(products[i].productID);
            currentPath = (Application.persistentDataPath +
                "/Images/ValuePacks/valuePackBig_" + products[i].productID + ".png");
            if (url != string.Empty && MustUpdateFile(urlByFilePath, currentPath, url))
            {
                Downloader downloader = new Downloader();
                downloader.Init(url, Application.persistentDataPath + "/Images/ValuePacks", "valuePackBig_" + products[i].productID + ".png");
                toDownload.Add(downloader);
            }
        }

        // Both promo banners are checked only when banner 0 has a URL; banner 1 then goes through
        // MustUpdateFile without its own null or empty check.
        if (Manager<LevelManager>.Instance.GetBannersURLs(0) != null)
        {
            string url = Manager<LevelManager>.Instance.GetBannersURLs(0);
            string currentPath = Application.persistentDataPath + "/Images/PromoBanner/promo_1.png";
            if (MustUpdateFile(urlByFilePath, currentPath, url))
            {
                Downloader downloader = new Downloader();
                downloader.Init(url, Application.persistentDataPath + "/Images/PromoBanner", "promo_1.png");
                toDownload.Add(downloader);
            }

            url = Manager<LevelManager>.Instance.GetBannersURLs(1);
            currentPath = Application.persistentDataPath + "/Images/PromoBanner/promo_2.png";
            if (MustUpdateFile(urlByFilePath, currentPath, url))
            {
                Downloader downloader = new Downloader();
                downloader.Init(url, Application.persistentDataPath + "/Images/PromoBanner", "promo_2.png");
                toDownload.Add(downloader);
            }
        }

        DownloadVideos();

        // Setting loadingDone lets LoadingBarFill run. totalDownloadStep is fixed here and stays
        // constant while the queue drains.
        loadingDone = true;
        totalDownloadStep = toDownload.Count;
        DownloadAllFiles();
    }

    void Update()
    {
        LoadingBarFill();
    }

    void LoadingBarFill()
    {
        // The bar stays still until the queue has been built, and stops being driven once it has
        // reached full.
        if (!loadingDone || isBarAllFill)
        {
            return; // Download/Load still not done
        }

        if (currentFill < 1)
        {
            // The fill grows by deltaTime/5 per frame, clamped to the limit, so a full bar from 0
            // takes at least five seconds. For example, at 60 fps each frame adds about 0.0033;
            // with a limit of 0.375 the fill waits at 0.375 until more progress raises it.
            if (currentFill < currentLoadingLimit)
            {
                currentFill = Mathf.Clamp(currentFill + Time.deltaTime / 5f, 0f, currentLoadingLimit);
                barFill.fillAmount = currentFill;
            }
        }
        else
        {
            // isBarAllFill is set before the call because OnLoadingDone continues to the version
            // check only when both loadingDone and isBarAllFill are true.
            isBarAllFill = true;
            OnLoadingDone();
        }
    }

    /// <summary>
    /// Subscribes first so later configuration updates also reach LoadFuseGameConfig, then checks
    /// the current configuration immediately; OnDestroy removes the subscription.
    /// </summary>
    void CheckForAppUpdate()
    {
        // Setup a handler to check when the fuse config is available
        FuseManager.OnFuseConfigurationUpdated += LoadFuseGameConfig;

        // Load configuration
        LoadFuseGameConfig(Manager<FuseManager>.Instance.GameConfiguration);
    }

    void OnDestroy()
    {
        FuseManager.OnFuseConfigurationUpdated -= LoadFuseGameConfig;
    }

    /// <summary>
    /// System.Version compares component by component as numbers. So "1.2.10" against "1.2.9" gives
    /// a positive result and counts as higher or equal. A string that is not a valid version makes
    /// the constructor throw.
    /// </summary>
    bool IsCurrentVersionHigherOrEqual(string currentV, string onlineV)
    {
        Version current = new Version(currentV); // Device app version
        Version online = new Version(onlineV); // Version in Fuse
        int response = current.CompareTo(online);
        return response >= 0;
    }

    /// <summary>
    /// With no config or no VersionNumber key, loading completes directly, and it also completes
    /// when the installed version is equal or newer. Only an older installed version shows the
    /// update prompt.
    /// </summary>
    void LoadFuseGameConfig(Dictionary<string, string> fuseConfig)
    {
        if (fuseConfig != null && fuseConfig.ContainsKey("VersionNumber"))
        {
            onlineAppVersion = fuseConfig["VersionNumber"];

            if (IsCurrentVersionHigherOrEqual(currentAppVersion, onlineAppVersion))
            {
                if (OnLoadingScreenComplete != null)
                {
                    OnLoadingScreenComplete(this, null);
                }

                GameAction.DispatchEvent("OnLoadingScreenComplete");
                Manager<CameraManager>.Instance.loadingComplete = true; //Force the game to move to the main level. Should allow player to continue if an error somewhere.
            }
            else
            {
                // These are static events. Pop below closes the prompt that an earlier check's
                // handlers were added for, so those are cleared first: each check leaves one of each.
                GenericTextPrompt.OnClosePressed.Clear();
                GenericTextPrompt.OnContinuePressed.Clear();
                // Closing the prompt continues into the game with the same three completion steps
                // as the other paths.
                GenericTextPrompt.OnClosePressed += () =>
                {
                    if (OnLoadingScreenComplete != null)
                    {
                        OnLoadingScreenComplete(this, null);
                    }

                    GameAction.DispatchEvent("OnLoadingScreenComplete");
                    Manager<CameraManager>.Instance.loadingComplete = true; //Force the game to move to the main level. Should allow player to continue if an error somewhere.
                };

                // Continue sends the player to the store link and quits the application.
                GenericTextPrompt.OnContinuePressed += () =>
                {
                    Application.OpenURL(Manager<LinkManager>.Instance.storeLink);
                    Application.Quit();
                };

                GenericTextPrompt.Pop(Manager<ReferenceManager>.Instance.newVersionTitle,
                                               Manager<ReferenceManager>.Instance.newVersionContent, GenericTextPrompt.PromptType.Default);
            }
        }
        else
        {
            if (OnLoadingScreenComplete != null)
            {
                OnLoadingScreenComplete(this, null);
            }

            GameAction.DispatchEvent("OnLoadingScreenComplete");
            Manager<CameraManager>.Instance.loadingComplete = true; //Force the game to move to the main level. Should allow player to continue if an error somewhere.
        }
    }

    /// <summary>
    /// Videos are saved as MMShort&lt;n&gt;.mp4, with their preview image as MMShort&lt;n&gt;.png,
    /// numbered from 3: index 0 gives MMShort3 and index 1 gives MMShort4. The image list is read
    /// with the same index, so it needs at least as many entries as the video list.
    /// </summary>
    private void DownloadVideos()
    {
        List<string> videosURL = Manager<VideoManager>.Instance.GetVideosURLs();
        List<string> videosImageURL = Manager<VideoManager>.Instance.GetVideoImageURLs();

        int firstVideoNumber = 3;
        for (int i = 0; i < videosURL.Count; i++)
        {
            string currentPath = (Application.persistentDataPath + "/Videos/" + "MMShort" + (firstVideoNumber + i) + ".mp4");
            string url = videosURL[i];
            string imageurl = videosImageURL[i];
            // Only the video path is compared with the recorded map; when the video needs an
            // update, its preview image is queued with it.
            if (MustUpdateFile(urlByFilePath, currentPath, url))
            {
                if (url != string.Empty)
                {
                    // The video URL is recorded by OnDownloadDone once the download succeeds.
                    Downloader downloader = new Downloader();
                    downloader.Init(url, Application.persistentDataPath + "/Videos", "MMShort" + (firstVideoNumber + i) + ".mp4");
                    toDownload.Add(downloader);
                }

                if (imageurl != string.Empty)
                {
                    Downloader downloader = new Downloader();
                    downloader.Init(imageurl, Application.persistentDataPath + "/Videos", "MMShort" + (firstVideoNumber + i) + ".png");
                    toDownload.Add(downloader);
                }
            }
        }
    }

    /// <summary>
    /// Subscribes all four handlers to the downloader at the head of the queue, then starts it. An
    /// empty queue goes straight to OnLoadingDone, so with nothing to download only the bar timing
    /// remains.
    /// </summary>
    private void DownloadAllFiles()
    {
        if (toDownload.Count > 0)
        {
            Downloader downloader = toDownload[0];
            downloader.OnDone += OnDownloadDone;
            downloader.OnError += OnDownloadError;
            downloader.OnProgress += OnDownloadProgress;
            downloader.OnErrorContinue += ContinueOnDownloadError;
            downloader.DownloadAndSave();
        }
        else
        {
            OnLoadingDone();
        }
    }

    /// <summary>
    /// The limit becomes (completed + progress) / total. For example, with 4 downloads, 1 finished
    /// and the current one at 0.5, the limit is 0.25 + 0.25 × 0.5 = 0.375.
    /// </summary>
    private void OnDownloadProgress(float progress)
    {
        float globalStep = 1f / totalDownloadStep;
        float progressStep = (float)completedDownloadStep / totalDownloadStep;
        progressStep += globalStep * progress;
        currentLoadingLimit = progressStep;
    }

    /// <summary>
    /// A continuable error drops the current downloader and moves to the next one without recording
    /// its URL, so the file is fetched again on a later run.
    /// </summary>
    private void ContinueOnDownloadError()
    {
        Downloader downloader = toDownload[0];
        {
            downloader.OnDone -= OnDownloadDone;
            downloader.OnError -= OnDownloadError;
            downloader.OnProgress -= OnDownloadProgress;
            downloader.OnErrorContinue -= ContinueOnDownloadError;
            downloader.Dispose();
            toDownload.RemoveAt(0);
            completedDownloadStep++;
            DownloadAllFiles();
        }
    }

    /// <summary>
    /// A non-continuable error stops the queue. The current downloader is released, the remaining
    /// entries are never started, and loading finishes with whatever was already saved.
    /// </summary>
    private void OnDownloadError()
    {
        Downloader downloader = toDownload[0];
        {
            downloader.OnDone -= OnDownloadDone;
            downloader.OnError -= OnDownloadError;
            downloader.OnProgress -= OnDownloadProgress;
            downloader.OnErrorContinue -= ContinueOnDownloadError;
            downloader.Dispose();
            OnLoadingDone();
        }
    }

    /// <summary>
    /// Recording the URL under the saved file path is what lets MustUpdateFile skip this file next
    /// time.
    /// </summary>
    private void OnDownloadDone(string filePath, string url)
    {
        urlByFilePath[filePath] = url;

        Downloader downloader = toDownload[0];
        {
            downloader.OnDone -= OnDownloadDone;
            downloader.OnError -= OnDownloadError;
            downloader.OnProgress -= OnDownloadProgress;
            downloader.OnErrorContinue -= ContinueOnDownloadError;
            downloader.Dispose();
            toDownload.RemoveAt(0);
            completedDownloadStep++;
            DownloadAllFiles();
        }
    }

    /// <summary>
    /// Returns false only when the path is recorded with exactly this URL. For example, a recorded
    /// hero5.png is fetched again when that hero's URL changes, and a path that was never recorded
    /// is always fetched.
    /// </summary>
    private bool MustUpdateFile(Dictionary<string, string> urlsByFilePath, string path, string url)
    {
        bool update = true;
        if (urlsByFilePath.ContainsKey(path) && urlsByFilePath[path] == url)
        {
            update = false;
        }

        return update;
    }

    void SetText(string text)
    {
        loadingText.text = text;
    }

    void SetTip(Texture2D image, string text, string tipNumber)
    {
        titleTip.text = tipNumber;
        textTip.text = text;
    }

    /// <summary>
    /// Can run twice. The first call, when the queue ends, saves the map and raises the limit to 1.
    /// The second call, from LoadingBarFill once the bar is full, is the one that goes on to the
    /// version check.
    /// </summary>
    void OnLoadingDone()
    {
        Preference.ActiveProfile.SetValue(DOWNLOADED_FILES_KEY, urlByFilePath);
        Preference.Save();
        Manager<VideoManager>.Instance.LoadVideos();

        currentLoadingLimit = 1; // Do it again to make sure it's in complete status
        if (loadingDone && isBarAllFill)
        {
            SetText(Manager<TipManager>.Instance.loadedText);

            // Offline, the version check is skipped and loading completes straight away.
            if (UnityEngine.Application.internetReachability != NetworkReachability.NotReachable)
            {
                CheckForAppUpdate();
            }
            else
            {
                if (OnLoadingScreenComplete != null)
                {
                    OnLoadingScreenComplete(this, null);
                }

                GameAction.DispatchEvent("OnLoadingScreenComplete");
                Manager<CameraManager>.Instance.loadingComplete = true; //Force the game to move to the main level. Should allow player to continue if an error somewhere.
            }
        }
    }
}
