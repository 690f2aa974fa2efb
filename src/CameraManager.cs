using System;
using System.Collections;
using Cameraman;
using UI;
using UnityEngine;
using Inspector;
using Bundles;
using Localization;

/// <summary>
/// Handle the action of camera. Currently the main camera transition between different camera positions.
/// </summary>
public class CameraManager : Manager<CameraManager>
{
    /// <summary>
    /// Callback after finished on a video.
    /// </summary>
    public static event GenericEventHandler OnVideoFinished;

    /// <summary>
    /// The main camera and different positions for the camera during different scenes.
    /// </summary>
    [SerializeField, Inspect]
    private CameraBehaviour mainCamera;

    [Inspect, ReadOnly]
    public CameraBehaviour MainCameraBehaviour
    {
        get { return mainCameraInstance; }
    }
    private CameraBehaviour mainCameraInstance;

    [SerializeField, Inspect]
    private CameraContext menuCam = new CameraContext();
    [SerializeField, Inspect]
    private CameraContext followSpecialMoveTargetBone = new CameraContext();
    public CameraContext FollowSpecialMoveTargetBone
    {
        get { return followSpecialMoveTargetBone; }
    }

    /// <summary>
    /// The context (position states) for angled camera shake effect.
    /// </summary>
    [SerializeField, Inspect]
    private CameraContext camShake = new CameraContext();
    /// <summary>
    /// A running camera shake coroutine.
    /// </summary>
    private IEnumerator shaker;

    /// <summary>
    /// The black overlay before splash screen.
    /// </summary>
    public Texture2D blackScreen;

    /// <summary>
    /// The array of intro splash screens.
    /// </summary>
    public TextureReference[] splashScreens;

    [SerializeField, Inspect]
    public float splashScreenDuration = 1f;
    [SerializeField, Inspect]
    public float splashFadeDuration = 1f;

    [SerializeField, Inspect]
    private GameObject background;
    /// <summary>
    /// The instance of the background.
    /// </summary>
    private MeshRenderer backgroundInstance;

    private bool previousUnloadable = false;
    public bool loadingComplete = false;

    private LayerMask savedMask;

    /// <summary>
    /// Start by spawning an instance of the main camera and one of the background.
    /// HACK: plays intro animation
    /// </summary>
    private void Start()
    {
        // The camera and the background are cloned and kept across scene loads. The methods below
        // all act on these clones, not on the serialized prefabs.
        mainCameraInstance = ((GameObject)GameObject.Instantiate(mainCamera.gameObject)).GetComponent<CameraBehaviour>();
        DontDestroyOnLoad(mainCameraInstance.gameObject);
        backgroundInstance = ((GameObject)GameObject.Instantiate(background)).GetComponent<MeshRenderer>();
        DontDestroyOnLoad(backgroundInstance.gameObject);

        PlayIntro();
    }

    /// <summary>
    /// Change the camera by transiting to another camera context.
    /// </summary>
    /// <param name="targetContext"></param>
    /// <param name="transitionTime"></param>
    public void ChangeContext(CameraContext targetContext, float transitionTime)
    {
        mainCameraInstance.Transition(targetContext, transitionTime);
    }

    /// <summary>
    /// A new shake replaces a running one instead of stacking additive contexts.
    /// </summary>
    public void DoCamShake(float duration = 0.3f)
    {
        if (shaker != null)
        {
            StopCoroutine(shaker);
        }

        shaker = Shake(duration);
        StartCoroutine(shaker);
    }

    private IEnumerator Shake(float duration)
    {
        CameraBehaviour cam = Camera.main.GetComponent<CameraBehaviour>();
        // The shake is an additive context, eased in and out over 0.1 seconds, on top of the
        // current context.
        mainCameraInstance.AdditiveTransition(camShake, 0.1f);

        yield return new WaitForSeconds(duration);
        mainCameraInstance.RemoveAdditive(0.1f);
    }

    public void SetDefaultContext(CameraContext context)
    {
        mainCameraInstance.defaultContext = context;
    }

    public void ChangeToDefaulContext(float transitionTime)
    {
        mainCameraInstance.Transition(mainCameraInstance.defaultContext, transitionTime);
    }

    /// <summary>
    /// Resets the loading flag so every wait in Load blocks until the loading screen reports again.
    /// </summary>
    public void PlayIntro()
    {
        loadingComplete = false;
        
        SetBackgroundVisible(true);
        ChangeContext(menuCam, 0);
        UIManager.ShowView<SplashScreen>(ViewLayers.Main);
    }

    private void HandleIntro()
    {
    }

    /// <summary>
    /// The entry of loading steps.
    /// </summary>
    public void OnSplashSequenceFinished()
    {
        // Load waits on this flag, so a stale true would skip those waits.
        loadingComplete = false; // just in case
        Manager<TutorialManager>.Instance.Init();
        Manager<CheatManager>.Instance.Init();
        StartCoroutine(Load());
    }

    /// <summary>
    /// The coroutine of the main loading steps.
    /// </summary>
    private IEnumerator Load()
    {
        // Check if any asset is just cached last time. If so then update.
        AssetBundleDatabase.UpdateBundles();

        // The profile and bundles must both be ready before reading saved keys below.
        while (!AssetBundleDatabase.Loaded)
            yield return null;

        // Stall until user data loaded
        while (Preference.ActiveProfile == null)
            yield return null;

        // Check/Save language data
        // If not English...
        if (Application.systemLanguage != SystemLanguage.English)
        {
            // If already set
            if (Preference.ActiveProfile.HasKey("INITIAL_LOC_SET"))
            {
                LocalizationManager.Load(Preference.ActiveProfile.GetValue<string>("INITIAL_LOC_SET"));
                UIManager.ShowView<LoadingScreen>(ViewLayers.Main);
            }
            else
            {
                SettingsInfo info = new SettingsInfo();
                info.initialLoading = true;
                UIManager.ShowView<SettingsPrompt>(ViewLayers.Prompt, info);
                // After the picker closes, OnCloseLanguagePopup saves the choice and starts Load
                // again, so this one stops here.
                UIManager.OnClosedView += OnCloseLanguagePopup;
                UIManager.OnViewLoaded += OnViewLoaded;
                yield break;
            }
        }
        else // English...
        {
            UIManager.ShowView<LoadingScreen>(ViewLayers.Main);
        }

        // Handles only the next view to load, then unsubscribes, so it must be added right after
        // showing the screen.
        UIManager.OnViewLoaded += OnViewLoaded;


        // Warning prompt...
        if (!Preference.ActiveProfile.HasKey(ReferenceManager.IN_APP_WARNING_SHOWN_KEY))
        {
            // Prompts wait for the loading screen to finish, then 0.5 seconds more before they
            // show.
            while (!loadingComplete)
                yield return null;

            yield return new WaitForSeconds(0.5f);
            UIManager.ShowView<InAppWarningPrompt>(ViewLayers.Prompt);
        }
        else
        {
            // Handle Age Gate for Mopub           
            if (!Preference.ActiveProfile.HasKey(ReferenceManager.MOPUB_QUALIFIED_KEY))
            {
                // Holds the load until the age gate callback saves the result, so MOPUB_QUALIFIED
                // exists before it is read further down.
                bool block = true;

                AgeGatePrompt.onAgeGate += delegate(object o, AgeGatePrompt.Result result)
                {
                    bool isAdult = result == AgeGatePrompt.Result.SUCCESS;
                    block = false;
                    Preference.ActiveProfile.SetValue(ReferenceManager.MOPUB_QUALIFIED_KEY, isAdult);
                };

                UIManager.ShowView<AgeGatePrompt>(ViewLayers.Prompt, new AgeGateInfo(6));
                while (block)
                    yield return null;
            }

            if (Manager<GameManager>.Instance.HasDailyReward())
            {
                while (!loadingComplete)
                    yield return null;

                yield return new WaitForSeconds(0.5f);

                UIManager.ShowView<DailyRewardPrompt>(ViewLayers.Prompt);
            }
            else
            {
                // Reads MOPUB_QUALIFIED directly; this branch relies on the key having been set by
                // the age gate step above.
                Manager<MoPubAdManager>.Instance.ToggleMoPubAds((bool)Preference.ActiveProfile.GetValue(ReferenceManager.MOPUB_QUALIFIED_KEY));

                while (!loadingComplete)
                    yield return null;

                yield return new WaitForSeconds(0.5f);

                // Load tutorial if any where
                if (!Manager<TutorialManager>.Instance.IsInMainTutorial())
                {
                    Manager<LevelManager>.Instance.LoadMenu(typeof(MashLabScreen));
                }
                else
                {
                    GameAction.DispatchEvent("BeginIntroTutorial");
                }
            }
        }
    }

    private void OnViewLoaded(IView screen)
    {
        if (screen is SettingsPrompt)
        {
            (screen as SettingsPrompt).CloseOnSectionClose();
            (screen as SettingsPrompt).ShowLanguageScreen(true);
        }
        else if (screen is LoadingScreen)
        {
            (screen as LoadingScreen).OnLoadingScreenComplete += OnLoadingComplete;
        }

        // Unsubscribes after the first loaded view, whatever its type.
        UIManager.OnViewLoaded -= OnViewLoaded;
    }

    private void OnCloseLanguagePopup(object sender, object screen)
    {
        // Other closed views are ignored; only the settings prompt ends the language step.
        if (sender is SettingsPrompt)
        {
            UIManager.OnClosedView -= OnCloseLanguagePopup;

            // Mark this down so we don't have to show this setting again for this profile.
            Preference.ActiveProfile.SetValue("INITIAL_LOC_SET", LocalizationManager.Language);
            Preference.Save();
            StartCoroutine(Load());
        }
    }

    private void OnLoadingComplete(object sender, EventArgs args)
    {
        (sender as LoadingScreen).OnLoadingScreenComplete -= OnLoadingComplete;
        loadingComplete = true;
    }

    /// <summary>
    /// Unloads the old texture only if the caller marked it unloadable when it was set. The flag
    /// describes the texture being replaced, not the new one.
    /// </summary>
    public void SetBackground(Texture2D texture, bool unloadable)
    {
        Texture previousTexture = backgroundInstance.material.mainTexture;
        backgroundInstance.material.mainTexture = texture;

        if (previousUnloadable)
        {
            Resources.UnloadAsset(previousTexture);
        }

        previousUnloadable = unloadable;
    }

    public void SetBackgroundVisible(bool isVisible)
    {
        // Does nothing until a background instance exists.
        if (backgroundInstance != null)
        {
            backgroundInstance.gameObject.SetActive(isVisible);
        }
    }

    /// <summary>
    /// Enables/Disables the camera of this object to eliminate the "glitch" after switching screens at high framerates.
    /// </summary>
    public void SetCameraEnabled(bool aEnabled)
    {
        mainCameraInstance.GetComponent<Camera>().enabled = aEnabled;
    }
}
