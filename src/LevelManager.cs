/*
 * Keeps the hero stories and their levels, tracks the player's progress through them, and drives
 * the scene transitions around combat. Story definitions are loaded from Resources as copies, then
 * tuned by difficulty modifiers from the Fuse game configuration; saved progress from the active
 * profile is then applied on top. When a combat is won, OnCombatWon awards a medal, queues a
 * cinematic, unlocks the next level and saves. The coroutines each pass through the "Empty" scene
 * and free memory before showing a menu, a cinematic or a combat scene. The loading flag makes
 * PlayCinematic and LoadMenu ignore calls while a transition is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Audio;
using Data.CombatData;
using Inspector;
using Localization;
using Logic;
using Object = UnityEngine.Object;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameSettings = Data.CombatData.GameSettings;
using Prime31;

public class LevelManager : Manager<LevelManager>
{

	/// <summary>
	/// Set by OnCombatWon to the level cinematic or the story outro, and read and cleared by
	/// PlayCinematicAsync, so each queued cinematic plays at most once.
	/// </summary>
	private static Cinematic cinematicToPlay = null;

	[HideInInspector] public const string PATH = "Stories";

	/// <summary>
	/// Written into every save by Save; LoadSaveGame drops any saved progress whose version
	/// differs, leaving the freshly loaded definitions in place.
	/// </summary>
	private static int SAVE_VERSION = 4;

	private const string TUTORIAL_KEY = "SkipTutorial";

	public static Cinematic CinematicToPlay
	{
		get { return cinematicToPlay; }
		set { cinematicToPlay = value; }
	}

	/// <summary>
	/// Every loaded story, in Resources load order; regularStories and eventStories split the same
	/// instances by their eventStory flag.
	/// </summary>
	[Inspect, ReadOnly] private List<HeroStory> stories = new List<HeroStory>();
	private List<HeroStory> regularStories = new List<HeroStory>();
	private List<HeroStory> eventStories = new List<HeroStory>();

	[NonSerialized] public bool input = true;

	public bool Loaded { get { return stories.Count > 0; } }

	public bool allLevelsCompletedBeforeFight;

	public bool showEndGame = false;

	[NonSerialized] public Difficulty selectedDifficulty;
	[NonSerialized] public HeroStory story;
	[NonSerialized] public MashLab mashLab;

	[NonSerialized] public LevelDefinition selectedLevel;

	/// <summary>
	/// Set by PlayCinematic and LoadMenu and cleared when a transition coroutine finishes,
	/// including LoadLevelAsync and ReloadCurrentLevel.
	/// </summary>
	bool loading;

	/// <summary>
	/// A tag's index picks the setting a Fuse modifier goes to: 0 easy, 1 medium, 2 hard.
	/// </summary>
	public static readonly string[] FUSE_DIFFICULTY_TAGS = new string[] { "Bronze", "Silver", "Gold" };

	private string bannerAdsInfos;
	private string bannerPromoInfos;
	/// <summary>
	/// Refilled on each banner config load with the ads URL first and the promo URL second.
	/// </summary>
	private List<string> bannersURL = new List<string>();

	public bool bannerAdsVisible;
	public bool bannerPromoVisible;

	public string bannerAdsAction = string.Empty;
	public string bannerAdsUrl = string.Empty;

	public string bannerPromoAction = string.Empty;
	public string bannerPromoUrl = string.Empty;

	public event System.Action OnLevelProgressUpdated;
	public static event GenericEventHandler OnMedalCollected;
	public static event GenericEventHandler OnLevelLoaded;
	public static event TypeEventHandler OnMenuLoaded;
	public static event GenericEventHandler OnObjectivesUpdated;

	public void OnEnable()
	{
		// OnProfileLoaded is added first, so it runs before RetrieveSave when the event fires.
		Preference.OnProfileLoaded += OnProfileLoaded;
		Preference.OnProfileLoaded += RetrieveSave;
	}

	private void OnProfileLoaded()
	{
		// Removing handlers while the event is being raised does not change that raise, so
		// RetrieveSave still runs this time; later profile loads reach neither handler.
		Preference.OnProfileLoaded -= OnProfileLoaded;
		Preference.OnProfileLoaded -= RetrieveSave;

		LoadFuseGameConfig( Manager<FuseManager>.Instance.GameConfiguration );
		FuseManager.OnFuseConfigurationUpdated += LoadFuseGameConfig;
	}

	// Use this for initialization
	void Start()
	{
		// LoadDefinitions is added before RetrieveSave, so after a bundle update the saved
		// progress is applied to freshly built stories.
		Bundles.AssetBundleDatabase.OnUpdated += LoadDefinitions;
		Bundles.AssetBundleDatabase.OnUpdated += RetrieveSave;
		Bundles.AssetBundleDatabase.UpdateBundles();

		CombatManager.OnCombatWon += OnCombatWon;

		// Builds the stories right away without waiting for the bundle update.
		LoadDefinitions();
	}

	void LoadDefinitions()
	{
		// Instantiate gives working copies, so progress and difficulty tweaks change the copies
		// rather than the loaded assets.
		List<HeroStory> s = Resources.LoadAll<HeroStory>(PATH).ToList();
		List<HeroStory> rs = new List<HeroStory>();
		List<HeroStory> es = new List<HeroStory>();

		for(int i = 0; i < s.Count; i++) {
			s[ i ] = Instantiate( s[ i ] );
			s[ i ].InitLevels();

			if( s[ i ].eventStory ) {
				es.Add( s[ i ] );
				continue;
			}
			else {
				rs.Add( s[ i ] );
			}
		}
		
		stories = s;
		// Needs at least five stories; with fewer, indexing throws ArgumentOutOfRangeException.
		story = stories[ 4 ];

		regularStories = rs;
		eventStories = es;

		FuseManager.OnFuseConfigurationUpdated += FuseManager_OnFuseConfigurationUpdated;
		// Applies the configuration already held, besides subscribing for later updates.
		FuseManager_OnFuseConfigurationUpdated( Manager<FuseManager>.Instance.GameConfiguration );
	}

	/// <summary>
	/// Looks up one key per story and difficulty tag and writes each "LevelN" entry into level N's
	/// combat setting for that tier. Stories without a fuseKey, missing keys and empty values are
	/// skipped.
	/// </summary>
	private void FuseManager_OnFuseConfigurationUpdated(Dictionary<string, string> fuseConfig)
	{
		for( int i=0; i<stories.Count; ++i ) {
			if( stories[ i ].fuseKey == null || stories[ i ].fuseKey == string.Empty )
				continue;

			for( int j=0; j<FUSE_DIFFICULTY_TAGS.Length; ++j ) {
				// For a fuseKey of "X" and j = 1, this builds "X_Silver", which feeds
				// MediumCombatSetting.
				string fKey = string.Format( "{0}_{1}", stories[ i ].fuseKey, FUSE_DIFFICULTY_TAGS[ j ] );
				if( fuseConfig == null || !fuseConfig.ContainsKey( fKey ) )
					continue;

				string v = fuseConfig[ fKey ];
				if( v == null || v == string.Empty )
					continue;

				// Because the original string is formatted as "[Key1=Val1, Key2=Val2; Key3=Val3; Key4=Val4;Key5=Val5]", we cannot standardize the formatting of all our strings.
				// It's best to just handle them here as the exceptions, rather than trying to force a standardization on the way the data is formatted.
				string[] keyVals = v.Substring( 1, v.Length-2 ).Split( new string[]{ ", ", "; " }, StringSplitOptions.RemoveEmptyEntries );
				for( int k=0; k<keyVals.Length; ++k ) {
					string[] data = keyVals[ k ].Split( '=' );

					// "Level" is five characters, so Substring(5) leaves the index: "Level3" gives
					// 3. Entries without this prefix are ignored.
					if( data[0].StartsWith( "Level" ) ) {
						int lId = int.Parse( data[ 0 ].Substring( 5 ) );
						// Indices past the last level are ignored rather than throwing.
						if( lId < stories[ i ].levels.Length ) {
						    switch( j ) {
						        case 0: //easy
						            // The value loses its first and last characters before the
						            // parse. InvariantCulture keeps '.' as the decimal separator
						            // on every device locale.
						            stories[ i ].levels[ lId ].EasyCombatSetting.DifficultyModifier = float.Parse( data[ 1 ].Substring( 1, data[ 1 ].Length-2 ), CultureInfo.InvariantCulture );
						            break;
						        case 1: //medium
						            stories[ i ].levels[ lId ].MediumCombatSetting.DifficultyModifier = float.Parse( data[ 1 ].Substring( 1, data[ 1 ].Length-2 ), CultureInfo.InvariantCulture );
						            break;
						        case 2: //hard
						            stories[ i ].levels[ lId ].HardCombatSetting.DifficultyModifier = float.Parse( data[ 1 ].Substring( 1, data[ 1 ].Length-2 ), CultureInfo.InvariantCulture );
						            break;
						    }
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Resets medals, unlocks and cleared flags in memory only; nothing is persisted until Save
	/// runs.
	/// </summary>
	public void ClearData()
	{
		for (int i = 0; i < stories.Count; i++)
		{
			for (int j = 0; j < stories[i].levels.Length; j++)
			{
				stories[i].levels[j].CurrentMedal = Medal.None;
				stories[i].levels[j].IsUnlocked = false;
				for (int k = 0; k < stories[i].levels[j].difficulty.Length; k++)
				{
					stories[i].levels[j].difficulty[k].isCleared = false;
				}
			}
		}
	}

	/// <summary>
	/// Gives every level a Gold medal, unlocks it and clears all of its difficulties; like
	/// ClearData, this is not saved until Save is called.
	/// </summary>
	public void UnlockAllLevels()
	{
		for (int i = 0; i < stories.Count; i++)
		{
			for (int j = 0; j < stories[i].levels.Length; j++)
			{
				stories[i].levels[j].CurrentMedal = Medal.Gold;
				stories[i].levels[j].IsUnlocked = true;
				for (int k = 0; k < stories[i].levels[j].difficulty.Length; k++)
				{
					stories[i].levels[j].difficulty[k].isCleared = true;
				}
			}
		}
	}

	/// <summary>
	/// Index is not range-checked once the list is non-empty. The list is refilled on every config
	/// load: the ads' URL, then the promo's.
	/// </summary>
	public string GetBannersURLs(int index)
	{
		if (bannersURL.Count > 0)
		{
			return bannersURL[index];
		}
		return null;
	}
	public List<HeroStory> GetRegularStories()
	{
		return regularStories;
	}

	public List<HeroStory> GetAllStories()
	{
		return stories;
	}

	public List<HeroStory> GetUnlockedStories()
	{
		List<HeroStory> s = new List<HeroStory>();

		// Walks the list backwards, so the result is in reverse load order.
		for (int i = stories.Count-1; i >= 0; i--)
		{
			if (stories[i].IsUnlocked())
			{
				s.Add( stories[ i ] );
			}
		}
		return s;
	}

	public HeroStory GetStory(int id)
	{
		for (int i = 0; i < stories.Count; i++)
		{
			if (stories[i].id == id)
				return stories[i];
		}
		// Returns null when no story has the id; LoadSaveGame relies on this to skip saved stories
		// that no longer exist.
		return null;
	}

	/// <summary>
	/// Counts levels whose medal is at least medalType. Medal.None is 3 and would pass every
	/// comparison, which is why it is skipped first. GetMedalCount(Silver) counts Silver and Gold
	/// levels.
	/// </summary>
	public int GetMedalCount(Medal medalType)
	{
		int medalCount = 0;
		for (int i = 0; i < stories.Count; i++)
		{
			LevelDefinition[] d = stories[i].levels;
			for (int j = 0; j < d.Length; j++)
			{
				if (d[j].CurrentMedal == Medal.None)
					continue;
	
				if ((int) d[j].CurrentMedal >= (int) medalType)
					medalCount++;
			}
		}
		return medalCount;
	}

	public int GetTotalMedalCount()
	{
		int medalCount = 0;
		for (int i = 0; i < stories.Count; i++)
		{
			if (stories[i].eventStory)
				continue;

			LevelDefinition[] d = stories[i].levels;
			for (int j = 0; j < d.Length; j++)
			{
				Medal m = d[j].CurrentMedal;
				// Scores Bronze 1, Silver 2 and Gold 3, skipping event stories: one Gold and one
				// Bronze give 4.
				medalCount += (m == Medal.None) ? 0 : (int) d[j].CurrentMedal + 1;
			}
		}
		return medalCount;
	}

	/// <summary>
	/// Runs on CombatManager.OnCombatWon. It needs selectedLevel, selectedDifficulty and story to
	/// be set, and selectedLevel must belong to story.levels.
	/// </summary>
	private void OnCombatWon()
	{
		bool playCinematic = false;

		// Difficulty and Medal share ordinals, so Easy gives Bronze and Hard gives Gold. With
		// Silver (1) held, a Hard (2) win upgrades to Gold and flags the cinematic; a Normal (1)
		// win does not.
		if ((selectedLevel.CurrentMedal == Medal.None) || ((int) selectedDifficulty > (int) selectedLevel.CurrentMedal))
		{
			playCinematic = true;
			selectedLevel.CurrentMedal = (Medal) selectedDifficulty;
		}

		if (OnMedalCollected != null)
		{
			OnMedalCollected();
		}

		// The level cinematic is queued only when a better medal was earned and it has a story
		// prefab.
		if (selectedLevel.cinematic.storyPrefab.Object != null && playCinematic)
		{

			cinematicToPlay = selectedLevel.cinematic;

		}

		int index = Array.IndexOf(story.levels, selectedLevel);

		story.levels[index].Clear((int) selectedDifficulty);

		// The last level of a story ends the chapter; any other level unlocks its successor in the
		// else branch.
		if (selectedLevel == story.levels[story.levels.Length - 1])
		{
			if (playCinematic)
			{
				Manager<RateManager>.Instance.Remind(true);
			}

			if (!story.outroPlayed)
			{
				// The outro replaces any level cinematic queued above.
				cinematicToPlay = story.outro;
				string chapterTag = string.Empty;
				
				for (int i = 0; i < stories.Count; i++)
				{
					if (story == stories[i])
					{
						// The chapter_unlocked event is logged only when this story is not the
						// last one in the list.
						if (i < stories.Count -1)
						{
							chapterTag = story.AnalyticsTag;


							string storyTag = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId).AnalyticsTag;
							string headTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
							string levelTag = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;
							
							string context = storyTag + "_" + headTag + "_" + "level" + "_" + levelTag + "_" + "win";

							Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent(context, "chapter_unlocked", chapterTag,string.Empty);
						}
					}
				}
			}
		}
		else
		{
			if (!story.levels[index + 1].IsUnlocked)
			{
				story.levels[index + 1].IsUnlocked = true;
				// Flags the story so the next node is highlighted; this happens only on the first
				// unlock.
				story.spotlightNextNode = true;
			}
		}

		if (OnLevelProgressUpdated != null)
		{
			OnLevelProgressUpdated();
		}

		// Persists the new medal and unlocks right away.
		Save();
	}

	public void backToMashLabScreen()
	{
		Manager<FuseManager>.Instance.PreloadZone( FuseManager.Zone.ReturnToMainMenu );
		Manager<FuseManager>.Instance.ShowZone( FuseManager.Zone.ReturnToMainMenu );
	}

	/// <summary>
	/// Both banner keys must be present; otherwise the previous banner values and URLs are kept.
	/// The profile is saved in either case.
	/// </summary>
	private void LoadFuseGameConfig(Dictionary<string, string> fuseConfig) {
		string adKey = "Ad_Window";
		string promoKey = "Promo_Window";
		
		if( fuseConfig != null && fuseConfig.ContainsKey( adKey ) && fuseConfig.ContainsKey( promoKey ) ) {
			bannerAdsInfos = fuseConfig[ adKey ];
			bannerPromoInfos = fuseConfig[ promoKey ];
			
			bannersURL.Clear();
			SplitBannerConfig(bannerAdsInfos, 1);
			SplitBannerConfig(bannerPromoInfos, 2);		
		}
		
		Preference.Save();
	}

	/// <summary>
	/// Reads the entries by position: visibility, then a URL that goes into bannersURL, then an
	/// action and a link. Each value is the text after '='. The id selects the ads (1) or promo (2)
	/// fields.
	/// </summary>
	private void SplitBannerConfig(string config, int id)
	{
		// Because the original string is formatted as "[Key1=Val1, Key2=Val2; Key3=Val3; Key4=Val4;Key5=Val5]", we cannot standardize the formatting of all our strings.
		// It's best to just handle them here as the exceptions, rather than trying to force a standardization on the way the data is formatted.
		string[] values = config.Substring( 1, config.Length-2 ).Split( new string[]{ ", ", "; " }, StringSplitOptions.RemoveEmptyEntries );

		string[] data = values[ 0 ].Split( '=' );
		string visibleString = data[ 1 ];

		data = values[ 1 ].Split( '=' );
		string URL = data[ 1 ];
		bannersURL.Add(URL);

		data = values[ 2 ].Split( '=' );
		string promoAction = data[ 1 ];

		data = values[ 3 ].Split( '=' );
		string promoURL = data[ 1 ];

		switch( id ) {
			case 1:
				// Only the exact lowercase text "true" makes the banner visible.
				bannerAdsVisible = (visibleString == "true") ? true : false;
				bannerAdsAction = promoAction;
				bannerAdsUrl = promoURL;
				break;
			
			case 2:
				bannerPromoVisible = (visibleString == "true") ? true : false;
				bannerPromoAction = promoAction;
				bannerPromoUrl = promoURL;
				break;
		}
	}

	#region Level loading

	public void ClearCombatScene()
	{
		StartCoroutine(ClearCombatSceneAsync());
	}

	private IEnumerator ClearCombatSceneAsync()
	{
		//Clean up previous scene resources.
		UnloadGameResources();

		// Resources are released first, then an empty scene drops the old scene's objects so
		// UnloadAndCollect can free them.
		yield return SceneManager.LoadSceneAsync("Empty");

		//Free up some memory space.
		yield return UnloadAndCollect();
	}

	/// <summary>
	/// Logs an error and does nothing when no cinematic is queued; a call made while a transition
	/// runs is ignored.
	/// </summary>
	public void PlayCinematic()
	{
		if (CinematicToPlay == null)
		{
			Debug.LogError("CINEMATIC IS NULL.");
			return;
		}

		if (loading)
			return;

		loading = true;

		StartCoroutine(PlayCinematicAsync());
	}

	private IEnumerator PlayCinematicAsync()
	{
		//Players has won the combat, we set the cinematic scene.

		ComicStripScreen.cinematic = cinematicToPlay;
		// Cleared once handed to the comic strip screen, so the same cinematic is not queued
		// again.
		cinematicToPlay = null;

		//We close the result screen.
		ResultScreen resultScreen = UIManager.GetInstance<ResultScreen>();

		if (resultScreen != null)
			UIManager.ForceClose(resultScreen);


		//We open the transition screen.
		UIManager.ShowView<ComicStripScreen>(ViewLayers.Main);
		yield return new WaitForSeconds(0.25f);



		
		//We need to clean up resources coming from previous scene.
		UnloadGameResources();

		//We load a blank scene to prepare for next scene transition.
		yield return SceneManager.LoadSceneAsync("Empty");

		//Free up some memory space.
		yield return UnloadAndCollect();

		yield return new WaitForSeconds(0.25f);

		if (OnMenuLoaded != null)
		{
			// Listeners get typeof(Cinematic) as the menu type so they can tell this path from
			// LoadMenu.
			OnMenuLoaded(this, typeof (Cinematic));
		}

		loading = false;
	  }

	public void LoadMenu(Type menu)
	{
		if (loading)
			return;

		loading = true;

		StartCoroutine(LoadMenuAsync(menu));
	}

	/// <summary>
	/// Starts the UI transition, waits for it, passes through the empty scene, frees memory, then
	/// loads the menu scene and notifies OnMenuLoaded with the requested type.
	/// </summary>
	private IEnumerator LoadMenuAsync(Type menu)
	{
		TransitionModal.TransitionTo(menu);
		yield return new WaitForSeconds(0.6f);

		//We load a blank scene to prepare for next scene transition.
		yield return SceneManager.LoadSceneAsync("Empty");
		yield return new WaitForSeconds(0.25f);

		// Drops the hero references before UnloadAndCollect, so these fields do not keep those
		// assets in use.
		Manager<CombatManager>.Instance.playerHero = null;
		Manager<CombatManager>.Instance.enemyHero = null;

		//Free up resource to avoid crashing the game on some devices.
		yield return UnloadAndCollect();
		yield return new WaitForSeconds(0.25f);

		UnloadGameResources();
		yield return new WaitForSeconds(0.25f);

		// Starts the menu music when none is playing or a different track is playing, so a running
		// menu track is not restarted.
		if ( AudioManager.GetCurrentMusic() != null && AudioManager.GetCurrentMusic().AudioItem != Manager<MashLabManager>.Instance.music || AudioManager.GetCurrentMusic() == null )
		{
			AudioManager.PlayMusic(Manager<MashLabManager>.Instance.music);
		}

		yield return SceneManager.LoadSceneAsync(ReferenceManager.MASHLAB_SCENE);

		yield return new WaitForSeconds(0.25f);

		yield return new WaitForSeconds(0.25f);

		if (OnMenuLoaded != null)
		{
			OnMenuLoaded(this, menu);
		}

		loading = false;
	}

	public void SetSelectedLevel(LevelDefinition level)
	{
		this.selectedLevel = level;
	}

	public LevelDefinition GetSelectedLevel()
	{
		return selectedLevel;
	}

	public void LoadSelectedLevel()
	{
		LoadLevel(selectedLevel, selectedDifficulty);
	}

	/// <summary>
	/// Pushes the level's settings to SpecialEventManager before loading; unlike LoadMenu, this
	/// path neither checks nor sets the loading flag.
	/// </summary>
	public void LoadLevel(LevelDefinition level, LevelManager.Difficulty aDifficulty)
	{
		Manager<SpecialEventManager>.Instance.SetCombatSettings(level, aDifficulty);

		StartCoroutine(LoadLevelAsync(level));
	}

	private IEnumerator LoadLevelAsync(LevelDefinition level)
	{
		// Taken before the fight, so the result screen can compare progress before and after this
		// win.
		allLevelsCompletedBeforeFight = HasCompletedEveryLevel();

		//We wait for the UI
		yield return new WaitForSeconds(0.4f);

		//We load a blank scene to be able to unload the Resources.
		yield return SceneManager.LoadSceneAsync("Empty");

		yield return UnloadAndCollect();

		// Load the content
		yield return SceneManager.LoadSceneAsync(level.scene.ToString());

		yield return StartCoroutine(Manager<QuickTimeEventManager>.Instance.PreloadQTE());


		// Sounds are always taken from the easy setting's enemies, whatever the chosen difficulty.
		Manager<CombatManager>.Instance.LoadSounds(level.EasyCombatSetting.EnemySettings);
		yield return (StartCoroutine(Manager<CombatManager>.Instance.LoadCharacters()));

		// The fight starts only after the QTEs and characters have finished loading.
		Manager<CombatManager>.Instance.BeginFight();

		yield return new WaitForSeconds(0.25f);
        
		selectedLevel = level;

		if (OnLevelLoaded != null)
		{
			OnLevelLoaded();
		}

		loading = false;
	}
	#endregion

	#region Level reloading

	public void RetryCurrentLevel()
	{
		StartCoroutine(ReloadCurrentLevel());
	}

	/// <summary>
	/// Reloads selectedLevel's scene and restarts the fight with the current combat settings'
	/// music.
	/// </summary>
	private IEnumerator ReloadCurrentLevel()
	{
		yield return new WaitForSeconds(0.6f);

		yield return SceneManager.LoadSceneAsync("Empty");
		yield return new WaitForSeconds(0.25f);

		//Free up resource to avoid crashing the game on some devices.
		yield return UnloadAndCollect();

		yield return new WaitForSeconds(0.25f);

		yield return SceneManager.LoadSceneAsync(selectedLevel.scene.ToString());

		yield return new WaitForSeconds(0.25f);

		AudioManager.PlayMusic(Manager<CombatManager>.Instance.CombatSettings.Music);

		yield return StartCoroutine(Manager<CombatManager>.Instance.LoadCharacters());
		Manager<CombatManager>.Instance.BeginFight();

		yield return new WaitForSeconds(0.25f);

		if (OnLevelLoaded != null)
		{
			OnLevelLoaded();
		}

		loading = false;
	}
	#endregion
	  
	/// <summary>
	/// Collects garbage first so released managed references no longer hold assets, then waits for
	/// Resources.UnloadUnusedAssets to finish.
	/// </summary>
	private IEnumerator UnloadAndCollect()
	{
		ObjectID.Refresh();
		
		GC.Collect();

		//Ready to load next scene
		yield return Resources.UnloadUnusedAssets();
	}

	public void UnloadGameResources()
	{
		Manager<CombatManager>.Instance.UnloadSounds();
	}

	#region save/load
	private void RetrieveSave()
	{
		StartCoroutine(LoadSaveGame());
	}

	/// <summary>
	/// Gives up early when the profile has no progress key or the version differs. Saved stories
	/// are matched by id, but their levels and difficulties are matched by array position.
	/// </summary>
	IEnumerator LoadSaveGame()
	{
		if (!Preference.ActiveProfile.HasKey(ReferenceManager.LEVEL_PROGRESSION_KEY))
			yield break;

		Progress p = Preference.ActiveProfile.GetValue<Progress>(ReferenceManager.LEVEL_PROGRESSION_KEY);

		// Out of date, we need to reset progression on new save.
		if( p.version != SAVE_VERSION ) {
			yield break;
		}

		// The saved difficulty is restored even if no story matches.
		selectedDifficulty = p.lastDifficultyPlayed;

		for (int i = 0; i < p.stories.Length; i++)
		{
			StorySave savedStory = p.stories[i];
			HeroStory s = GetStory(savedStory.id);

			if (s == null)
				continue;

			//we get back all the dem save
			s.introPlayed = savedStory.introPlayed;
			s.outroPlayed = savedStory.outroPlayed;
			s.unlockAnimPlayed = savedStory.unlockAnimPlayed;
			s.HasBeenPreviouslyUnlocked = savedStory.unlocked;

			for (int j = 0; j < savedStory.levels.Length; j++)
			{

				//update level data
				LevelSave lp = savedStory.levels[ j ];
				// Assumes the story still has at least as many levels as were saved.
				LevelDefinition ld = s.levels[ j ];

				ld.IsUnlocked = lp.isUnlocked;
				ld.CurrentMedal = (Medal) lp.currentMedal;

				//update level's difficulty data
				for (int k = 0; k < savedStory.levels[j].difficulty.Length; k++)
				{
					DifficultySave dp = savedStory.levels[j].difficulty[k];
					ld.difficulty[k].isCleared = dp.isCleared;
				}
			}



		}

		//HAck to fix unlocked event bug in V2.1.0 has the game was not saving local during event
		for (int i = 0; i < p.stories.Length; i++)
		{
			StorySave savedStory = p.stories[i];
			HeroStory s = GetStory(savedStory.id);

			// Runs after every story's level data is restored, so the old-progression check sees
			// the loaded state.
			if (s != null && !s.HasBeenPreviouslyUnlocked)
			{	
				s.HasBeenPreviouslyUnlocked = s.HasBeenUnlockedUsingOldProgression(); //case of event that were mixing new event design with the previous one
			}
		}

	}

	/// <summary>
	/// False as soon as any level in any story, event stories included, has no medal.
	/// </summary>
	public bool HasCompletedEveryLevel()
	{

		bool allCompleted = true;
		int totalLevel = 0;

		for (int i = 0; i < stories.Count; i++)
		{

			HeroStory s = stories [i];
			for (int j = 0; j < s.levels.Length; j++)
			{
				if ( s.levels[j].CurrentMedal == Medal.None )
				{
					allCompleted = false;
					break;
				}
				else
				{
					totalLevel ++;
				}
			}
		}
		
		return allCompleted;
	}

#endregion

	/// <summary>
	/// Builds a snapshot of every story, level and difficulty state and stores it in the active
	/// profile under the progression key.
	/// </summary>
	public void Save()
	{
		Progress p = new Progress();
		p.lastDifficultyPlayed = selectedDifficulty;

		p.version = SAVE_VERSION;

		p.stories = new StorySave[stories.Count];
		for (int i = 0; i < stories.Count; i++)
		{
			HeroStory s = stories[i];

			StorySave ss = new StorySave();
			ss.id = s.id;
			ss.unlockAnimPlayed = s.unlockAnimPlayed;
			ss.introPlayed = s.introPlayed;
			ss.outroPlayed = s.outroPlayed;
			ss.levels = new LevelSave[s.levels.Length];
			// The story's current unlock state is stored, and LoadSaveGame reads it back as
			// HasBeenPreviouslyUnlocked.
			ss.unlocked = s.IsUnlocked();

			for (int j = 0; j < s.levels.Length; j++)
			{
				LevelSave lp = new LevelSave();
				lp.isUnlocked = s.levels[j].IsUnlocked;
				lp.currentMedal = (int) s.levels[j].CurrentMedal;
				lp.difficulty = new DifficultySave[s.levels[j].difficulty.Length];

				for (int k = 0; k < s.levels[j].difficulty.Length; k++)
				{
					LevelDifficulty difficulty = s.levels[j].difficulty[k];
					DifficultySave difficultySave = new DifficultySave();
					difficultySave.isCleared = difficulty.isCleared;

					lp.difficulty[k] = difficultySave;
				}

				ss.levels[j] = lp;
			}

			p.stories[i] = ss;
		}

		Preference.ActiveProfile.SetValue(ReferenceManager.LEVEL_PROGRESSION_KEY, p);
	}


	#region wb

	/// <summary>
	/// True when any unlocked story has unlockMopub set; the sort by storyOrderId does not change
	/// the result.
	/// </summary>
	public static bool HasUnlockedMoPubRespawn()
	{
		List<HeroStory> unlockedSortedStories =  new List<HeroStory>(Manager<LevelManager>.Instance.GetAllStories().Where(x => x.IsUnlocked()).OrderBy(x => x.storyOrderId).ToList());

		for (int i = 0; i < unlockedSortedStories.Count; i++)
		{	
			if (unlockedSortedStories[i].unlockMopub == true)
				return true;
		}
		return false;
	}


	#endregion



	/// <summary>
	/// Profile payload written by Save and read by LoadSaveGame; version must equal SAVE_VERSION
	/// for it to be applied.
	/// </summary>
	public class Progress
	{
		public StorySave[] stories;
		public Difficulty lastDifficultyPlayed;
		
		public int version;
	}

	public class StorySave
	{
		public int id;
		public bool introPlayed;
		public bool outroPlayed;
		public bool unlockAnimPlayed;
		public LevelSave[] levels;
		public Medal currentMedal;

		public bool unlocked; // Keep track of a story being unlocked
	}

	public class LevelSave
	{
		public bool isUnlocked;
		public int currentMedal;
		public DifficultySave[] difficulty;
	} 

	public class DifficultySave
	{
		public bool isCleared;
	}

	/// <summary>
	/// Easy, Normal and Hard share ordinals with Bronze, Silver and Gold, which OnCombatWon relies
	/// on when it casts between them.
	/// </summary>
	public enum Difficulty
	{
		Easy,
		Normal,
		Hard,
		Undefined
	}

	/// <summary>
	/// Ordered by rank; None comes last with value 3, so comparisons on ranks must exclude it
	/// first.
	/// </summary>
	public enum Medal
	{
		Bronze,
		Silver,
		Gold,
		None
	}
}
