/*
 * Runs a turn-based fight between the player character and a series of enemies, from loading
 * assets through the intro, the turns and the KOs to the result screen. LoadCharacters spawns both
 * fighters hidden and preloads their effects. BeginFight waits for the transition modal to close
 * before IntroSequence plays, and StartFight then launches the RunFight coroutine. RunFight
 * alternates player and enemy turns, sometimes starts a mash brawl, and holds on
 * waitingForActionEnd until OnActionDone releases it. KOs go through OnCharacterKO, which spawns
 * the next enemy, offers a rewarded-video revive or calls EndFight, while active combat effects
 * are summed into one shared CombatModifiers value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Inspector;

public class CombatManager : Manager<CombatManager>
{
	/// <summary>
	/// Resources folder paths: Start loads the QTE assets from the first two, and LoadSounds finds
	/// audio under the third by a name prefix plus a part id.
	/// </summary>
	const string DEFENSE_QTE_PATH = "DefenseQTE";
	const string RHYTHM_QTE_PATH = "RhythmQTE";
	const string AUDIO_PATH = "CombatAudio";
	
	public GameObjectRef heroPrefabRef;
	
	[SerializeField]
	[Inspect]
	GameObjectRef fightingCloudPrefabRef;
	/// <summary>
	/// Pooled instance of the fighting cloud, alive only between StartMashBrawlSequence and
	/// OnMashBrawlQTEDone.
	/// </summary>
	GameObject fightingCloud;
	
	[SerializeField]
	[Inspect]
	private CombatSettings combatSettings;
	
	/// <summary>
	/// combatCam becomes the default context in LoadCharacters and is returned to before each
	/// action; EndFight chooses one of the KO cameras depending on who lost.
	/// </summary>
	[Inspect]
	public Cameraman.CameraContext combatCam = new Cameraman.CameraContext();
	
	[Inspect]
	public Cameraman.CameraContext koCamPlayerWin = new Cameraman.CameraContext();

	[Inspect]
	public Cameraman.CameraContext koCamEnemyWin = new Cameraman.CameraContext();	

	[Inspect]
	public Cameraman.CameraContext playerAttackCam = new Cameraman.CameraContext();	

	[Inspect]
	public Cameraman.CameraContext enemyAttackCam = new Cameraman.CameraContext();
	
	[HideInInspector]
	public Character specialMoveActor;
	[HideInInspector]
	public Character specialMoveTarget;
	
	[HideInInspector]
	public Character playerHero,
				     enemyHero;

	[HideInInspector]
	public MashedCharacterData playerMashData,
							   initialPlayerMashData;
	/// <summary>
	/// Key of the player's next special; the switch in RandomizeNextSpecial handles H, C, L and R,
	/// and DoPlayerSpecial consumes it.
	/// </summary>
	string mNextSpecialKey = "C";
	
	/// <summary>
	/// waitingForActionEnd stops RunFight from starting another action; it is set when an action
	/// begins and cleared by OnActionDone, ResumeFight, a revive or a new opponent.
	/// </summary>
	[HideInInspector]
	public bool specialMoveThisTurn,
				waitingForActionEnd,
				isOnBrawl;
	bool waitingForMashBrawlQTE;
	/// <summary>
	/// Odds in 0..1 compared against Random.value; both start from CombatSettings base values in
	/// IntroSequence, grow each time they do not trigger and reset when they do.
	/// </summary>
	float enemySpecialChance,
		  mashBrawlChances;

	/// <summary>
	/// Set when the special button is pressed outside a melee attack, so the special replaces the
	/// player's next normal attack.
	/// </summary>
	bool mDoPlayerSpecialNextTurn;
	bool isPlayerKO;
	
	// Audio
	[HideInInspector]
	public GeneralCombatAudio combatAudio;
	[HideInInspector]
	public CombatCharacterAudio combatPlayerAudio;
	[HideInInspector]
	public Audio.AudioItem playerLeftLegFootstep, playerRightLegFootstep;
	
	[HideInInspector]
	public List<CombatCharacterAudio> combatOpponentAudio = new List<CombatCharacterAudio>();
	/// <summary>
	/// Indexed in parallel with combatOpponentAudio, one entry per enemy setting, in the order
	/// LoadSounds appends them.
	/// </summary>
	[HideInInspector]
	public List<Audio.AudioItem> opponentLeftLegFootstep, opponentRightLegFootstep;

	public Audio.AudioItem winMusic;
	public Audio.AudioItem loseMusic;
	public Audio.AudioItem fanfare;

	public Shader characterTransparent;
	public Shader characterNormal;

	[Inspect, SerializeField]
	FX.FXDefinition enemyVanishFX;

	private List<RhythmQTEData> RhythmQTEDataList;
	/// <summary>
	/// QTE assets grouped by how many input positions they contain, filled once by LoadDefenseQTE.
	/// </summary>
	private Dictionary<int, List<DefenseQTEData>> DefenseQTEDataByInputCount = new Dictionary<int, List<DefenseQTEData>>();

	/// <summary>
	/// One-shot asset name for the next rhythm QTE request; GetRandomRhythmQTEData clears it after
	/// reading.
	/// </summary>
	public string overrideRhythmQTE = string.Empty;

	
	// Events
	public static event GenericEventHandler OnCombatWon, OnCombatLost, OnCombatStart;
	
	/// <summary>
	/// Raised to 1.25 by SwitchCharacter against one enemy head id and set back to 1 by
	/// SwitchCharacterBack.
	/// </summary>
	[HideInInspector]
	public float DamageMultiplier = 1f;
	
	public Localization.TextID ok;
	public Localization.TextID good;
	public Localization.TextID excellent;
	public Localization.TextID epic;
	public Localization.TextID moves;
	public Localization.TextID tooLate;
	public Localization.TextID tooSoon;
	public Localization.TextID perfect;
	public Localization.TextID missed;
	public List<Localization.TextID> comboText;
	public List<Localization.TextID> resultScreenWinText;
	public List<Localization.TextID> upsellPartText;
	
	[ReadOnly]
	[Inspect]
	private List<ActiveCombatEffect> activeEffects = new List<ActiveCombatEffect>();
	[ReadOnly]
	[Inspect]
	private CombatModifiers modifiers = new CombatModifiers();
	
	
	#region Anchor stuff
    public Vector3 bottomLeftPos;        // Character goes to this position
    Vector3 bottomRightPos;        // Enemy goes to this position
    Vector3 spawnLeftPos;
    Quaternion spawnLeftRot;
    Vector3 spawnRightPos;
    Quaternion spawnRightRot;
    #endregion
	
	
	#region HUD stuff
	CombatHUDScreen combatHUD;
	#endregion
	
	#region Combat Properties
	private int mCurrentEnemyIndex;
	public float OverrideDamagePercentage;
	public bool OverrideSpecialDamage,
				OverrideCashReward;
	public int OverridedCashReward;
	private bool fightPaused;
	public bool isInCombat;
	public bool hasBeenRespawned;
	bool isPlayerTurn;
	bool isCharacterSwitched;
	
	/// <summary>
	/// Current alpha of the HUD blocker, stored so that a new fade starts from wherever the
	/// previous one stopped.
	/// </summary>
	double blockerAlpha;
	
	public int mCurrentStoryHeroId = -1;
	
	public CombatSettings CombatSettings
	{
		get
		{
			return combatSettings;
		}
		
		set
		{
			combatSettings = value;
		}
	}
	
	public CombatHUDScreen CombatHud 
	{ 
		get
		{
			return combatHUD;
		}
		
		set
		{
			combatHUD = value;
		}
	}
	
	public int CurrentEnemyIndex 
	{ 
		get
		{
			return mCurrentEnemyIndex;
		}
	}
	
	/// <summary>
	/// Base speed from the settings plus the summed effect modifier, e.g. 1.0 plus 0.25 gives 1.25.
	/// </summary>
	public float DefenseQTESpeed
	{
		get
		{
			return combatSettings.DefenseQTESpeed + modifiers.defenseQTESpeedModifier;
		}
	}
	
	public bool PlayerKO
	{
		get
		{
			return isPlayerKO;
		}
	}
	
	public bool CharacterSwitched
	{
		get
		{
			return isCharacterSwitched;
		}
	}
	#endregion
	
	// Use this for initialization
	void Start()
	{
		// Caps rendering at 30 frames per second for the whole application, not only for combat.
		Application.targetFrameRate = 30; 
		
		LoadDefenseQTE();
		LoadRhythmQTE();
		
		// The profile may finish loading after this component starts, so the mash data is read
		// either now or when the load event fires.
		if (Preference.ActiveProfile == null)
		{
			Preference.OnProfileLoaded += OnProfileLoaded;
		}
		else
		{
			OnProfileLoaded();
		}
	}
	
	private void OnProfileLoaded()
	{
		// Unsubscribes itself so it runs only once; in C#, removing a handler that was never added
		// is harmless.
		Preference.OnProfileLoaded -= OnProfileLoaded;
		
		// Without a saved configuration, playerMashData keeps its previous value, and LoadSounds
		// and LoadCharacters read it later.
		if (Preference.ActiveProfile.HasKey(ReferenceManager.PLAYER_MASH_CONFIGURATION_KEY))
		{
			playerMashData = (MashedCharacterData)Preference.ActiveProfile.GetValue(ReferenceManager.PLAYER_MASH_CONFIGURATION_KEY);
		}
	}
	
	private void LoadRhythmQTE()
	{
		RhythmQTEDataList = new List<RhythmQTEData>();
		
		RhythmQTEDataList.AddRange(Resources.LoadAll<RhythmQTEData>(RHYTHM_QTE_PATH));
	}
	
	/// <summary>
	/// Returns the asset whose name matches overrideRhythmQTE when an override is set, falling back
	/// to a random asset if no name matches. It needs at least one loaded asset, since
	/// Random.Range(0, 0) returns 0.
	/// </summary>
	public RhythmQTEData GetRandomRhythmQTEData()
	{
		RhythmQTEData result = null;
		
		if (overrideRhythmQTE != string.Empty)
		{
			for (int a = 0, count = RhythmQTEDataList.Count; a < count; a++)
			{
				if (RhythmQTEDataList[a].name == overrideRhythmQTE)
				{
					result = RhythmQTEDataList[a];
					break;
				}
			}
			
			if (result == null)
			{
				result = RhythmQTEDataList[Random.Range(0, RhythmQTEDataList.Count)];
			}
			
			// The override is used once and then cleared, whether or not it matched an asset.
			overrideRhythmQTE = string.Empty;
		}
		else
		{
			result = RhythmQTEDataList[Random.Range(0, RhythmQTEDataList.Count)];
		}
		
		return result;
	}
	
	public CombatManager GetInstance()
	{
		return Manager<CombatManager>.Instance;
	}
	
	public GameObject GetEnemyHero()
	{
		return enemyHero.gameObject;
	}

	/// <summary>
	/// Groups each DefenseQTEData by its input count; for example, assets with 3, 3 and 4 input
	/// positions become {3: [first, second], 4: [third]}.
	/// </summary>
	private void LoadDefenseQTE()
	{
		List<DefenseQTEData> defenseQTEDataList = new List<DefenseQTEData>();
		
		defenseQTEDataList.AddRange(Resources.LoadAll<DefenseQTEData>(DEFENSE_QTE_PATH));
		
		for (int a = 0, count = defenseQTEDataList.Count; a < count; a++)
		{
			int inputCount = defenseQTEDataList[a].InputPositions.Count;
			
			if (!DefenseQTEDataByInputCount.ContainsKey(inputCount))
			{
				DefenseQTEDataByInputCount[inputCount] = new List<DefenseQTEData>();
			}
			
			DefenseQTEDataByInputCount[inputCount].Add(defenseQTEDataList[a]);
		}
	}

	/// <summary>
	/// Appends to the opponent lists rather than replacing them, so UnloadSounds has to run between
	/// fights; otherwise old entries stay at the low indexes and no longer line up with
	/// mCurrentEnemyIndex.
	/// </summary>
	public void LoadSounds(List<EnemySetting> enemySettings)
	{
		combatAudio = Resources.Load<GeneralCombatAudio>(AUDIO_PATH + "/GeneralCombatAudio");
		
		// Asset names come from mash part ids; for example, a head id of 12 loads
		// CombatAudio/CombatAudio_12.
		combatPlayerAudio = Resources.Load<CombatCharacterAudio>(AUDIO_PATH + "/CombatAudio_" + playerMashData.headId);
		playerLeftLegFootstep = Resources.Load<Audio.AudioItem>(AUDIO_PATH + "/footstepAudio_" + playerMashData.leftLegId);
		playerRightLegFootstep = Resources.Load<Audio.AudioItem>(AUDIO_PATH + "/footstepAudio_" + playerMashData.rightLegId);

		for (int a = 0; a < enemySettings.Count; a++)
		{
			combatOpponentAudio.Add(Resources.Load<CombatCharacterAudio>(AUDIO_PATH + "/CombatAudio_" + enemySettings[a].EnemyMash.headId));
			opponentLeftLegFootstep.Add(Resources.Load<Audio.AudioItem>(AUDIO_PATH + "/footstepAudio_" + enemySettings[a].EnemyMash.leftLegId));
			opponentRightLegFootstep.Add(Resources.Load<Audio.AudioItem>(AUDIO_PATH + "/footstepAudio_" + enemySettings[a].EnemyMash.rightLegId));
		}		
	}
	
	/// <summary>
	/// Releases each asset that LoadSounds loaded and empties the opponent lists, leaving the
	/// player and general audio fields null until the next LoadSounds.
	/// </summary>
	public void UnloadSounds()
	{
		for (int a = 0; a < combatOpponentAudio.Count; a++)
		{
			Resources.UnloadAsset(combatOpponentAudio[a]);
			Resources.UnloadAsset(opponentLeftLegFootstep[a]);
			Resources.UnloadAsset(opponentRightLegFootstep[a]);
		}
		
		combatOpponentAudio.Clear();
		opponentLeftLegFootstep.Clear();
		opponentRightLegFootstep.Clear();
		
		Resources.UnloadAsset(combatPlayerAudio);
		Resources.UnloadAsset(playerLeftLegFootstep);
		Resources.UnloadAsset(playerRightLegFootstep);
		
		Resources.UnloadAsset(combatAudio);
		
		combatAudio = null;
		combatPlayerAudio = null;
		playerLeftLegFootstep = null;
		playerRightLegFootstep = null;
	}
	
	/// <summary>
	/// With two enemies loaded, an index of 2 after the final KO clamps to entry 1.
	/// </summary>
	public CombatCharacterAudio GetOpponentAudio()
	{
		int index = mCurrentEnemyIndex >= combatOpponentAudio.Count ? combatOpponentAudio.Count - 1 : mCurrentEnemyIndex;

		return combatOpponentAudio[index];
	}
	
	public Audio.AudioItem GetOpponentLeftLegAudio()
	{
		int index = mCurrentEnemyIndex >= opponentLeftLegFootstep.Count ? opponentLeftLegFootstep.Count - 1 : mCurrentEnemyIndex;

		return opponentLeftLegFootstep[index];
	}
	
	public Audio.AudioItem GetOpponentRightLegAudio()
	{
		int index = mCurrentEnemyIndex >= opponentRightLegFootstep.Count ? opponentRightLegFootstep.Count - 1 : mCurrentEnemyIndex;

		return opponentRightLegFootstep[index];
	}
	
	/// <summary>
	/// Picks uniformly among the assets with exactly aInputCount inputs. That count has to exist as
	/// a key, because the Dictionary indexer throws KeyNotFoundException otherwise.
	/// </summary>
	public DefenseQTEData GetDefenseQTEData(int aInputCount)
	{
		List<DefenseQTEData> dataList = DefenseQTEDataByInputCount[aInputCount];
		
		return dataList[Random.Range(0, dataList.Count)];
	}
	
    /// <summary>
    /// Coroutine that prepares a fight: it resets the enemy index, sets the cameras, spawns the
    /// player and the first enemy hidden, hooks HP and special events to the HUD, and preloads
    /// animation FX, trails and the cloud pool. EndFight removes these hooks.
    /// </summary>
    public IEnumerator LoadCharacters()
	{
		mCurrentEnemyIndex = 0;
		
		Manager<CameraManager>.Instance.SetDefaultContext(combatCam);
		ReturnToCombatCam(0f);
		
		// Anchors have to be read before spawning, because both characters are placed from them.
		SetAnchors(FindObjectOfType<AnchorDef>());
		
		playerHero = Instantiate((GameObject)heroPrefabRef).GetComponent<Character>();
		playerHero.isPlayer = true;
		
		playerHero.transform.position = bottomLeftPos;
		playerHero.transform.rotation = spawnLeftRot;
		playerHero.idlePos = bottomLeftPos;
		playerHero.SetMash(playerMashData, true);
		
		// Player stats come from the mash alone, while enemies pass their EnemySetting here
		// instead.
		playerHero.CalculateStats(null); // Initializes stats
		hasBeenRespawned = false;

		// With no enemies configured, a default enemy is added to the settings so that index 0
		// below exists.
		if(combatSettings.EnemySettings.Count <= 0)
		{
			EnemySetting enemySetting = new EnemySetting();
			enemySetting.EnemyHP = 1800;
			enemySetting.EnemyDamage = 600;
			enemySetting.EnemyPower = 600;
			enemySetting.EnemyMash = new MashedCharacterData();
			enemySetting.EnemyMash.headId = 1002;
			enemySetting.EnemyMash.chestId = 1002;
			enemySetting.EnemyMash.rightArmId = 1002;
			enemySetting.EnemyMash.rightLegId = 1002;
			enemySetting.EnemyMash.leftArmId = 1002;
			enemySetting.EnemyMash.leftLegId = 1002;
			
			combatSettings.EnemySettings.Add(enemySetting);
		}
		
		isPlayerKO = false;
        UI.UIManager.ShowView<CombatHUDScreen>(UI.ViewLayers.Main);
		
		// The player is created first because CreateEnemy sets the enemy's Target to playerHero.
		enemyHero = CreateEnemy(combatSettings.EnemySettings[mCurrentEnemyIndex]);
		// Both fighters stay hidden until IntroSequence activates them one at a time.
		enemyHero.gameObject.SetActive(false);
		playerHero.gameObject.SetActive(false);

		playerHero.Target = enemyHero;

		enemyHero.OnHPChanged += UpdateEnemy;
		playerHero.OnHPChanged += UpdatePlayerHP;
		playerHero.OnSpecialChanged += UpdatePlayerSpecial;

		yield return playerHero.GetComponent<Animator>().PreloadAnimationFX();
		yield return enemyHero.GetComponent<Animator>().PreloadAnimationFX();

		yield return playerHero.MeleeAttackTrail.Preload();
		yield return enemyHero.MeleeAttackTrail.Preload();
		
		yield return ObjectPoolController.Preload(fightingCloudPrefabRef);
	}

	/// <summary>
	/// Closes the transition modals, then waits for OnClosedView to report one of them before the
	/// intro starts.
	/// </summary>
	public void BeginFight()
	{
		UI.UIManager.CloseAllViewOfType<TransitionModal>();
		UI.UIManager.OnClosedView += OnTransitionClosed;
	}

	void OnTransitionClosed(UI.IView screen, UI.IViewInfo viewInfo)
	{
		if (screen is TransitionModal)
		{
			// Only a closing TransitionModal triggers the intro, and the handler removes itself so
			// later view closings are ignored.
			UI.UIManager.OnClosedView -= OnTransitionClosed;
			OnLoadingOutDone();
		}
	}

    public void OnLoadingOutDone()
    {
		isInCombat = true;
        StartCoroutine(IntroSequence());
    }

    /// <summary>
    /// The enemy swoops in, the VS shows 0.75s later, the hero arrives 1.25s after that, and 1.75s
    /// later the VS hides and the countdown starts, about 3.75s in all.
    /// </summary>
    IEnumerator IntroSequence()
    {          
        yield return null;

		Audio.AudioManager.PlayMusic(fanfare);
   		
        // Resetting the chances here makes each fight start from the configured base values.
        enemySpecialChance = combatSettings.EnemyBaseChanceOfDoingSpecial;
        mashBrawlChances = combatSettings.BaseChanceToStartMashBrawl;
        waitingForActionEnd = false;
		
		// Spawn Villain
		enemyHero.gameObject.SetActive(true);
		enemyHero.Animator.SetTrigger("VillainIntro");
		Audio.AudioManager.Play(combatAudio.swoopIn);
		// The head is enabled one frame after the intro trigger; CreateEnemy hid it.
		yield return null;
		enemyHero.HeadRef.SetActive(true);
		
		yield return new WaitForSeconds(0.75f);
		
		combatHUD.ShowVS();
		
		yield return new WaitForSeconds(1.25f);
		
		// Spawn Hero
		playerHero.gameObject.SetActive(true);
		playerHero.Animator.SetTrigger("HeroIntro");
		Audio.AudioManager.Play(combatAudio.swoopIn);
		
		yield return new WaitForSeconds(1.75f);
		
		combatHUD.HideVS();
		combatHUD.PlayCountdown();
    }
	
	/// <summary>
	/// Logs the outcome under a tag built from the story, character and level tags, e.g.
	/// story_char_level_L_combat. EndFight sets PlayerKO before calling this, and PlayerKO decides
	/// win or loss.
	/// </summary>
	private void SendWinOrLossGameData()
	{
		// story
		string storyTag = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId).AnalyticsTag;
		
		// char
		string charTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		
		// level
		string levelTag = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;
		
		// outcome
		string outcome = Manager<CombatManager>.Instance.PlayerKO ? "loss" : "win";
		
		string gameActionTag = storyTag + "_" + charTag + "_level_" + levelTag + "_combat";
		// The difficulty is logged as the enum value one above the selected one.
		Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent(gameActionTag, "game_end", outcome, ((LevelManager.Difficulty)((int)Manager<LevelManager>.Instance.selectedDifficulty + 1)).ToString());
		
		if (hasBeenRespawned)
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent(gameActionTag, "victory_after_using_a_revive", outcome, levelTag);
		}
	}
	
	// if hasn't tried change next special
	private void RandomizeNextSpecial()
	{
		if (playerHero == null)
		{
			return;
		}
		
		// Picks the next key, then shows the character of the matching body part on the special
		// button; while a switched character is active, the HUD visual is left as it is.
		mNextSpecialKey = playerHero.GetRandomSpecialMoveKey();
		
		if (!isCharacterSwitched)
		{
			switch (mNextSpecialKey)
			{
				case "H":
					combatHUD.SetSpecialVisual(playerHero.HeadCharDef.Id);
					break;
					
				case "C":
					combatHUD.SetSpecialVisual(playerHero.ChestCharDef.Id);
					break;
					
				case "L":
					combatHUD.SetSpecialVisual(playerHero.LeftArmCharDef.Id);
					break;
					
				case "R":
					combatHUD.SetSpecialVisual(playerHero.RightArmCharDef.Id);
					break;
			}
		}
	}
	
    /// <summary>
    /// This begins the fight. Here's how it works.
    /// 
    /// When the player hits the special or the rematch button, this is called
    /// It eventually calls RunFight (Which is the coroutine that runs!)
    /// 
    /// The RunFight has an infinite loop
    /// If neither character is in a special state, then it checks for the opportunity to
    ///   run a mash brawl
    ///   
    ///   If there is no mash brawl, then each person does their turns. When they are done, they dispatch an event
	/// </summary>
	public void StartFight()
	{
		// -1 is SleepTimeout.NeverSleep, which keeps the screen on during the fight; PauseFight
		// and EndFight restore -2, the system setting.
		Screen.sleepTimeout = -1;
		
		Audio.AudioManager.PlayMusic(combatSettings.Music);

		RandomizeNextSpecial();
		
		combatHUD.HideVersusAndShowHud();
		// Subscribed here and in ReviveCharacter; RunFight removes it when its loop ends.
		combatHUD.OnSpecialActivated += OnSpecialBtn;
		// Started by name so that ReviveCharacter and SpawnNextOpponent can stop it with
		// StopCoroutine("RunFight").
		StartCoroutine("RunFight");
		
		if (OnCombatStart != null)
		{
			OnCombatStart();
		}
	}
	
	/// <summary>
	/// Restores the character to full HP, forces it back toward idle, and restarts RunFight only
	/// once it has left CharacterKOState, because RunFight's loop exits at once while either
	/// fighter is KO'd.
	/// </summary>
	public IEnumerator ReviveCharacter(Character character)
	{
		StopCoroutine("RunFight");
		
		character.Hp = character.MaxHP;
		character.Machine.Locked = false;
		
		character.ForceIdle();
		
		Manager<CombatManager>.Instance.ReturnToCombatCam(0f);
		
		waitingForActionEnd = false;
		
		combatHUD.OnSpecialActivated += OnSpecialBtn;
		
		character.SetIdle();
		
		while (character.Machine.CurrentState is CharacterKOState)
		{
			yield return null;
		}
		
		StartCoroutine("RunFight");
	}
	
    /// <summary>
    /// Each pass waits until no action is pending, no special attack is playing and no character
    /// switch is active. It then either starts a mash brawl or lets the current side act, and flips
    /// the turn. Actions end later through OnActionDone, which clears waitingForActionEnd, and the
    /// loop stops when either fighter enters the KO state.
    /// </summary>
    private IEnumerator RunFight()
    {
        specialMoveThisTurn = false;
        mDoPlayerSpecialNextTurn = false;
		isPlayerTurn = true;
        yield return null;
		
		if (playerHero != null && enemyHero != null)
		{
        	while (!(playerHero.Machine.CurrentState is CharacterKOState) && !(enemyHero.Machine.CurrentState is CharacterKOState))
        	{
            	if (!waitingForActionEnd && !(playerHero.Machine.CurrentState is CharacterSpecialAttackState) && !(enemyHero.Machine.CurrentState is CharacterSpecialAttackState) && !isCharacterSwitched)
            	{
					ResetHeads();

                	ReturnToCombatCam(0f);
					
					SetCombatHUDVisibility(true);
					
                	// After a special the fighters can be out of position, so both walk back to
                	// their idle spots before the next action.
                	if (specialMoveThisTurn)
                	{
                    	specialMoveThisTurn = false;
                    	yield return StartCoroutine(SendPlayersToIdlePosCoroutine());
                	}

                	// The chance grows by the increment on each turn without a brawl and resets
                	// when one starts; with a base of 0.1 and an increment of 0.05, three quiet
                	// turns bring it to 0.25.
                	bool startMashBrawl = Random.value < mashBrawlChances;

                	waitingForActionEnd = true;

                	if (startMashBrawl)
                	{
						// A brawl does not start while the time scale is zero.
						while (Time.timeScale == 0)
						{
							yield return null;
						}
						
                    	StartMashBrawlSequence();
						mashBrawlChances = combatSettings.BaseChanceToStartMashBrawl;
                	}
                	else
                	{
						mashBrawlChances += combatSettings.IncrementChanceToStartMashBrawl;

                    	if (isPlayerTurn)
                    	{
							// Damage boosts count down on the opponent's turn: the player's turn
							// ticks the enemy's boost and the enemy's turn ticks the player's. A
							// boost is removed when it reaches zero.
							if(enemyHero.mDamageBoostTurnsLeft > 0)
							{
								enemyHero.mDamageBoostTurnsLeft--;
								if(enemyHero.mDamageBoostTurnsLeft == 0)
								{
									enemyHero.RemoveDamageBoost();
								}
							}
							
                        	if (mDoPlayerSpecialNextTurn)
                        	{
                            	mDoPlayerSpecialNextTurn = false;
                            	DoPlayerSpecial();
                        	}
                        	else
                        	{
                            	combatHUD.SetBottomUIVisibility(true);
                            	// Random.Range with int bounds excludes the maximum, so the
                            	// argument is 2, 3 or 4.
                            	playerHero.DoNormalAttack(Random.Range(2, 5));
                        	}
                    	}
                    	else
                    	{
							if(playerHero.mDamageBoostTurnsLeft > 0)
							{
								playerHero.mDamageBoostTurnsLeft--;
								if(playerHero.mDamageBoostTurnsLeft == 0)
								{
									playerHero.RemoveDamageBoost();
								}
							}							
							
							combatHUD.SetBottomUIVisibility(false);

							// The enemy may use an item before choosing between a special roll and
							// a normal attack.
							enemyHero.GetComponent<EnemyItemUser>().TryToUseItem();

                        	if (enemyHero.IsReadyForSpecialMove())
                        	{
                            	RollForEnemySpecial();
                        	}
                        	else
                        	{
                            	enemyHero.DoNormalAttack(Random.Range(2, 5));
                        	}
                    	}

                    	// Effects advance once per round: after the enemy's action is issued, the
                    	// turn flips back to the player and AdvanceTurn runs with true.
                    	isPlayerTurn = !isPlayerTurn;

                    	if (isPlayerTurn)
                    	{
                        	AdvanceTurn(isPlayerTurn);
                    	}
                	}
            	}

            	yield return null;
        	}
		}
		else
		{
			yield return null;
		}

        // Reached after a KO ends the loop; stopping the coroutine by name skips this tail.
        waitingForActionEnd = false;
		
		combatHUD.OnSpecialActivated -= OnSpecialBtn;

    }

	/// <summary>
	/// isPlayer tells who is attacking; the receiver getter below returns the other side's audio
	/// for the same flag.
	/// </summary>
	public CombatCharacterAudio GetAttackerAudio(bool isPlayer)
	{
		int index = mCurrentEnemyIndex >= combatOpponentAudio.Count ? combatOpponentAudio.Count - 1 : mCurrentEnemyIndex;

		return isPlayer ? combatPlayerAudio : combatOpponentAudio[index];
	}
	
	public CombatCharacterAudio GetReceiverAudio(bool isPlayer)
	{
		int index = mCurrentEnemyIndex >= combatOpponentAudio.Count ? combatOpponentAudio.Count - 1 : mCurrentEnemyIndex;

		return isPlayer ? combatOpponentAudio[index] : combatPlayerAudio;
	}
	
	public void ResetHeads()
	{
		playerHero.ResetHead();
		enemyHero.ResetHead();
	}

	/// <summary>
	/// Ignored while paused, so a late callback cannot release the turn loop; ResumeFight clears
	/// the flag instead.
	/// </summary>
	public void OnActionDone()
	{
		if (!fightPaused)
		{
			waitingForActionEnd = false;
			GameAction.DispatchEvent("OnTurnDone");
		}
	} 

    /// <summary>
    /// Random.value never exceeds 1, so after this the next RollForEnemySpecial always performs a
    /// special.
    /// </summary>
    public void SetEnemyReadyForSpecialMove()
    {
        enemyHero.SpecialMoveEnergy = enemyHero.MaxSpecialMoveEnergy;
        enemySpecialChance = 1f;
    }
    
    /// <summary>
    /// Hides the items, listens for the HUD's QTE result, and places the pooled cloud at x 0 at the
    /// player's height and depth. It then loops quick-attack animations until the result arrives.
    /// </summary>
    private void StartMashBrawlSequence()
	{
		combatHUD.SetItemsVisibility(false);
        combatHUD.OnMashBrawlQTEDone += OnMashBrawlQTEDone;
        
        combatHUD.StartMashBrawl();
		
		fightingCloud = ObjectPoolController.Instantiate(fightingCloudPrefabRef);
		StartCoroutine("MashBrawlQuickAttacks");
		
		Vector3 newPos = playerHero.transform.position;
		newPos.x = 0;
		fightingCloud.transform.position = newPos;
		
        waitingForMashBrawlQTE = true;
    }
    
    /// <summary>
    /// The winner performs a random special with its QTE skipped and the loser is stunned. The
    /// handler unsubscribes so that the next brawl subscribes fresh.
    /// </summary>
    private void OnMashBrawlQTEDone(bool playerWon)
	{
		ObjectPoolController.Destroy(fightingCloud);
		StopCoroutine("MashBrawlQuickAttacks");
		
        combatHUD.OnMashBrawlQTEDone -= OnMashBrawlQTEDone;

        if (playerWon)
        {
            playerHero.DoSpecialForKey(playerHero.GetRandomSpecialMoveKey(), true);
            enemyHero.StartStunnedState();
        }
        else
        {
            enemyHero.DoSpecialForKey(enemyHero.GetRandomSpecialMoveKey(), true);
            playerHero.StartStunnedState();
        }
    }
	
	/// <summary>
	/// Cycles attack ids every 0.1s with the enemy one ahead modulo 3 (0 and 1, then 1 and 2, then
	/// 2 and 0), so the two never share an id. It runs until OnMashBrawlQTEDone stops it by name.
	/// </summary>
	private IEnumerator MashBrawlQuickAttacks()
	{
		playerHero.Animator.SetTrigger("StartQuickAttack");
		enemyHero.Animator.SetTrigger("StartQuickAttack");
		
		float attackID = 0;
		
		while (true)
		{
			Audio.AudioManager.Play(combatAudio.punches);
			playerHero.Animator.SetFloat("QuickAttackID", attackID % 3);
			enemyHero.Animator.SetFloat("QuickAttackID", (attackID + 1) % 3);
			attackID++;
			yield return new WaitForSeconds(0.1f);
		}
	}
	
    /// <summary>
    /// Does nothing unless the player is ready for a special. During a melee attack the special
    /// fires now; otherwise it is queued for the player's next turn in RunFight. Either way the
    /// meter is emptied immediately.
    /// </summary>
    void OnSpecialBtn(int specialHeroID)
    {
        if (!playerHero.IsReadyForSpecialMove())
            return;

        if (playerHero.Machine.CurrentState is CharacterMeleeAttackState)
        {
            DoPlayerSpecial();
        }
        else
        {
            mDoPlayerSpecialNextTurn = true;
        }
        
        playerHero.SpecialMoveEnergy = 0f;
    }
    
    /// <summary>
    /// Uses the stored key, then picks a new one so the HUD shows the following special. aSkipQTE
    /// is true only when called from DelayAttack after a character switch.
    /// </summary>
    private void DoPlayerSpecial(bool aSkipQTE = false)
    {
		TimeManager.Reset();

        playerHero.DoSpecialForKey(mNextSpecialKey, aSkipQTE);

        RandomizeNextSpecial();

        combatHUD.SetBottomUIVisibility(false);
    }
    
    /// <summary>
    /// On a miss the chance rises by the increment and a normal attack is done; a hit resets it.
    /// With a base of 0.2 and an increment of 0.1, two misses bring it to 0.4.
    /// </summary>
    private void RollForEnemySpecial()
    {
        if (Random.value <= enemySpecialChance)
        {
            enemyHero.DoSpecialForKey(enemyHero.GetRandomSpecialMoveKey(), false);
            enemySpecialChance = combatSettings.EnemyBaseChanceOfDoingSpecial;
        }
        else
        {
            enemySpecialChance += combatSettings.EnemyChanceOfDoingSpecialIncrement;
            enemyHero.DoNormalAttack(Random.Range(2,5));
        }
    }
    
    /// <summary>
    /// Setting waitingForActionEnd holds RunFight before its next action, and OnActionDone ignores
    /// calls until ResumeFight.
    /// </summary>
    public void PauseFight()
    {
		Screen.sleepTimeout = -2;
        fightPaused = true;
        waitingForActionEnd = true;
    }
    
    public void ResumeFight()
    {
		Screen.sleepTimeout = -1;
        fightPaused = false;
        waitingForActionEnd = false;
    }
    
    public void SendPlayersToIdlePos()
    {
        StartCoroutine(SendPlayersToIdlePosCoroutine());
    }
    
    /// <summary>
    /// By C# precedence of &amp;&amp; over ||, the wait ends only when the enemy is idle and either
    /// the player is idle or the enemy's HP is at or below 0. The single frame lets both fighters
    /// leave their current state first.
    /// </summary>
    private IEnumerator SendPlayersToIdlePosCoroutine()
    {
        playerHero.MoveToIdlePos();
        enemyHero.MoveToIdlePos();
        yield return null;
        while (!(playerHero.Machine.CurrentState is CharacterIdleState) && enemyHero.Hp > 0f || !(enemyHero.Machine.CurrentState is CharacterIdleState))
        {
            yield return null;
        }
        GameAction.DispatchEvent("PlayerToIdlePos");
    }
    
    private IEnumerator SendEnemyToIdlePos()
    {
        enemyHero.MoveToIdlePos();
        yield return null;
        while (!(enemyHero.Machine.CurrentState is CharacterIdleState))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Copies the anchor transforms into fields so that later spawns use fixed values.
    /// </summary>
    void SetAnchors(AnchorDef anchorDef)
    {
        bottomLeftPos = anchorDef.bottomLeft.position;
        bottomRightPos = anchorDef.bottomRight.position;
        spawnLeftPos = anchorDef.spawnLeft.position;
        spawnLeftRot = anchorDef.spawnLeft.rotation;
        spawnRightPos = anchorDef.spawnRight.position;
        spawnRightRot = anchorDef.spawnRight.rotation;
    }
    
    #region Event Handlers
    /// <summary>
    /// Passes 0 as the delta, since only the special meter changed.
    /// </summary>
    public void UpdatePlayerSpecial(System.Object sender, float delta)
    {
        if (combatHUD != null)
        {
            combatHUD.UpdatePlayer(playerHero, 0f);
        }
    }
    
    public void UpdatePlayerHP(System.Object sender, float delta)
    {
        if (combatHUD != null)
        {
            combatHUD.UpdatePlayer(playerHero, delta);
        }
    }
    
    public void UpdateEnemy(System.Object sender, float delta)
    {
        if (combatHUD != null)
        {
            combatHUD.UpdateEnemy(enemyHero, delta);
        }
    }
	
	public void FillSpecialMoveMeter()
	{
		playerHero.SpecialMoveEnergy = playerHero.MaxSpecialMoveEnergy;
		combatHUD.UpdatePlayer(playerHero, 0f);
	}
    
    public void FreezeHitImpact()
    {
        Manager<CameraManager>.Instance.DoCamShake(0.2f);
    }

    /// <summary>
    /// The player gets a revive offer only when the ad manager is enabled, revives are unlocked,
    /// none was used this fight and today's quota allows one. If any check fails or the video is
    /// not ready, the fight ends. An enemy KO ends the fight after the last enemy; otherwise the
    /// next enemy spawns.
    /// </summary>
    public void OnCharacterKO(Character character)
    {
		CombatHud.HideSpecialMoveBtn();
		
		ClearAllCombatEffects();
		
		// The index advances on every KO, including the player's, and a revive steps it back. The
		// opponent audio getters clamp it to the last loaded entry.
		mCurrentEnemyIndex++;
		
        if (character.isPlayer)
        {
			bool doingVideoOffer = false;
			
			// ShouldOfferToRespawn is evaluated last, and it writes the daily tracker to the
			// profile whenever it returns true.
			if (Manager<MoPubAdManager>.Instance.MoPubEnabled && LevelManager.HasUnlockedMoPubRespawn() && !hasBeenRespawned && ShouldOfferToRespawn())
			{
				// log
				Manager<ELVOFENAnalyticsManager>.Instance.LogAdActionEvent(MoPubHelper.GetAdvertisingId(), "rewarded_video", "continue_life_video_offer", float.NaN, "trigger_achieved", string.Empty, string.Empty, string.Empty, string.Empty);
			
				if (Manager<MoPubAdManager>.Instance.IsFailureVideoReady())
				{
					doingVideoOffer = true;
					UI.UIManager.ShowView<PostDeathVideoPrompt>(UI.ViewLayers.Prompt);
				}
			}
			
			if (!doingVideoOffer)
			{
				EndFight (character);
			}
        }
        else
        {
            if (mCurrentEnemyIndex >= combatSettings.EnemySettings.Count)
            {
                EndFight(character);
            }
            else
            {
                ReturnToCombatCam(0f);
                StartCoroutine(SpawnNextOpponent());
            }
        }
    }
	
	/// <summary>
	/// Resets the tracker's count when the day has changed and allows a revive while the count is
	/// below DAILY_RESPAWN_COUNT. Saving the tracker here ensures the key exists when
	/// OnPostDeathVideoPrompt reads it back; the count itself rises only after a watched video.
	/// </summary>
	private bool ShouldOfferToRespawn()
	{
		bool result = false;
		
		DailyRespawn dailyTracker = new DailyRespawn(System.DateTime.Now, 0);
		
		if (Preference.ActiveProfile.HasKey(ReferenceManager.DAILY_RESPAWN_KEY))
		{
			dailyTracker = (DailyRespawn)Preference.ActiveProfile.GetValue(ReferenceManager.DAILY_RESPAWN_KEY);
			
			if (GameManager.HasDayChanged(dailyTracker.date))
			{
				dailyTracker.date = System.DateTime.Now;
				dailyTracker.respawnCount = 0;
			}
		}
		
		if (dailyTracker.respawnCount < ReferenceManager.DAILY_RESPAWN_COUNT)
		{
			result = true;
			
			Preference.ActiveProfile.SetValue(ReferenceManager.DAILY_RESPAWN_KEY, dailyTracker);
		}
		
		return result;
	}
    #endregion

    /// <summary>
    /// Applies the layer to the object and, recursively, to each of its children.
    /// </summary>
    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;
        foreach(Transform t in obj.transform){
            SetLayerRecursively(t.gameObject, newLayer);
        }
     }

    /// <summary>
    /// Stops the turn loop and waits 2s. The defeated enemy then blinks by switching layers every
    /// three frames for six cycles, plays the vanish FX and is destroyed. The enemy at the already
    /// advanced index spawns, and RunFight restarts once the idle wait finishes.
    /// </summary>
    private IEnumerator SpawnNextOpponent()
    {
        StopCoroutine("RunFight");
        waitingForActionEnd = false;
        yield return new WaitForSeconds(2f);
        if (enemyHero != null)
        {
			// Unhooked before the destroy so the old enemy no longer updates the HUD.
			enemyHero.OnHPChanged -= UpdateEnemy;
			
            Vector3 startPos = enemyHero.transform.position;
            Vector3 endPos = startPos;
            endPos.y -= 4f;
			
            int blinkCount = 6;

            while (blinkCount > 0)
            {
                SetLayerRecursively(enemyHero.gameObject, LayerConstants.INVISIBLE);
                
                yield return null;
                yield return null;
                yield return null;

                SetLayerRecursively(enemyHero.gameObject, LayerConstants.CHARACTER);

                yield return null;
                yield return null;
                yield return null;

                blinkCount--;
            }
            
            SetLayerRecursively(enemyHero.gameObject, LayerConstants.INVISIBLE);
            
            enemyHero.PlayFX(enemyVanishFX);
            
            yield return new WaitForSeconds(0.5f);

            Destroy(enemyHero.gameObject);
            enemyHero = null;
        }


        // OnCharacterKO already incremented mCurrentEnemyIndex and starts this coroutine only
        // while that index is inside EnemySettings.
        enemyHero = CreateEnemy(combatSettings.EnemySettings[mCurrentEnemyIndex]);
        enemyHero.Animator.SetTrigger("VillainIntro");
        enemyHero.HeadRef.SetActive(true);

        enemyHero.OnHPChanged += UpdateEnemy;
        playerHero.Target = enemyHero;

        combatHUD.UpdateEnemyHead();
        combatHUD.UpdateEnemy(enemyHero, 0f);

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(SendPlayersToIdlePosCoroutine());
        StartCoroutine("RunFight");
    }

    /// <summary>
    /// Places the enemy at the right anchor facing the player, and gives it a new
    /// MashedCharacterData filled by CopyFrom rather than the settings instance. Its stats and its
    /// EnemyItemUser come from the same setting, and its head is hidden until the intro.
    /// </summary>
    private Character CreateEnemy(EnemySetting aEnemySettings)
    {
        Character newEnemy = Instantiate((GameObject)heroPrefabRef).GetComponent<Character>();

        newEnemy.transform.position = bottomRightPos;
        newEnemy.transform.rotation = spawnRightRot;
        newEnemy.Target = playerHero;
        newEnemy.idlePos = bottomRightPos;

        MashedCharacterData enemyMash = new MashedCharacterData();
        enemyMash.CopyFrom(aEnemySettings.EnemyMash);
        newEnemy.SetMash(enemyMash, true);

        newEnemy.CalculateStats(aEnemySettings);

        newEnemy.HeadRef.SetActive(false);
        
        EnemyItemUser userController = newEnemy.gameObject.AddComponent<EnemyItemUser>();
        userController.Init(newEnemy, aEnemySettings);
        
        return newEnemy;

    }

    /// <summary>
    /// StopAllCoroutines runs before the result-screen coroutine starts, so that coroutine
    /// survives. isPlayerKO is set before SendWinOrLossGameData and before the result coroutine
    /// reads PlayerKO to choose the music. The HUD hooks added in LoadCharacters are also removed
    /// here.
    /// </summary>
    private void EndFight(Character character)
    {
		isInCombat = false;
		TimeManager.Set(1f);
        StopAllCoroutines();
		
        StartCoroutine(WaitAndShowResultScreen());

        if (character.isPlayer)
        {
			isPlayerKO = true;
			
            if (OnCombatLost != null)
			{
				OnCombatLost();
			}
        }
        else
        {
            WinAchievement.hasWin = true;
            playerHero.Animator.SetTrigger("WinBattle");
            if (OnCombatWon != null)
            {
                OnCombatWon();
            }
        }
		
		SendWinOrLossGameData();
        // Show the KO Camera 
        Manager<CameraManager>.Instance.ChangeContext(character.isPlayer ? koCamEnemyWin : koCamPlayerWin, 0f);

        if (enemyHero.Machine.CurrentState is CharacterSpecialKOState)
        {
            enemyHero.gameObject.SetActive(false);
        }

        enemyHero.OnHPChanged -= UpdateEnemy;
        playerHero.OnHPChanged -= UpdatePlayerHP;
        playerHero.OnSpecialChanged -= UpdatePlayerSpecial;

		Screen.sleepTimeout = -2;
    }
    
    public void SetCombatHUDVisibility(bool aVisible)
    {
        if (combatHUD != null)
        {
            combatHUD.SetVisible(aVisible);
        }

    }
    
    public void ShowCinematicBorder()
    {
        if (combatHUD != null)
        {
            combatHUD.SetCinematicBorderVisible(true);
        }
    }
    public void HideCinematicBorder()
    {
        if (combatHUD != null)
        {
            combatHUD.SetCinematicBorderVisible(false);
        }
    }
	
	/// <summary>
	/// Each fade first stops any running fade, which works because FadeBlocker is started by name.
	/// </summary>
	public void ShowBlackBlocker()
	{
		if (combatHUD != null)
		{
			StopCoroutine("FadeBlocker");
			StartCoroutine("FadeBlocker", 1f);
		}
	}
	
	public void HideBlackBlocker()
	{
		if (combatHUD != null)
		{
			StopCoroutine("FadeBlocker");
			StartCoroutine("FadeBlocker", 0f);
		}
	}
	
	/// <summary>
	/// Lerps over 0.5s of scaled time; from 0 toward 1 the alpha is 0.5 after 0.25s. The final
	/// assignment lands exactly on the target.
	/// </summary>
	private IEnumerator FadeBlocker(float target)
	{
		float startValue = (float)blockerAlpha;
		float totalTime = 0.5f;
		float timeDone = 0f;
		
		while (timeDone < totalTime)
		{
			blockerAlpha = Mathf.Lerp(startValue, target, timeDone / totalTime);
			combatHUD.SetBlockerAlpha(blockerAlpha);
		    timeDone += Time.deltaTime;
			yield return null;
		}
		blockerAlpha = target;
		combatHUD.SetBlockerAlpha(blockerAlpha);
	}
	
	public void StopCombat()
	{
		StopAllCoroutines();
		enemyHero.SetIdle();
		playerHero.SetIdle();
	}

    /// <summary>
    /// Win or lose music starts 0.35s after EndFight, and the result screen appears 2s after it.
    /// </summary>
    IEnumerator WaitAndShowResultScreen()
    {
		yield return new WaitForSeconds(0.35f);
		Audio.AudioManager.PlayMusic(PlayerKO ? loseMusic : winMusic);
		yield return new WaitForSeconds(1.65f);

        UI.UIManager.ShowView<ResultScreen>(UI.ViewLayers.Main);
    }
    
    public void ReturnToCombatCam(float time)
    {
        Manager<CameraManager>.Instance.ChangeContext(combatCam, time);
    }
    
    /// <summary>
    /// Plays the effect's target and source FX on the matching fighter and rebuilds the modifiers.
    /// Target or source values other than Opponent and Player play no FX.
    /// </summary>
    public void ActivateCombatEffect(CombatEffect effect)
    {
        ActiveCombatEffect newEffect = new ActiveCombatEffect(effect);

        activeEffects.Add(newEffect);
        
        switch (newEffect.Target)
        {
            case CombatEffect.TargetType.Opponent:
                newEffect.targetFXInstance = enemyHero.PlayFX(newEffect.effect.targetFX);
                break;
                
            case CombatEffect.TargetType.Player:
                newEffect.targetFXInstance = playerHero.PlayFX(newEffect.effect.targetFX);
                break;
                
        }
        
        switch (newEffect.Source)
        {
            case CombatEffect.TargetType.Opponent:
                newEffect.sourceFXInstance = enemyHero.PlayFX(newEffect.effect.sourceFX);
                break;
                
            case CombatEffect.TargetType.Player:
                newEffect.sourceFXInstance = playerHero.PlayFX(newEffect.effect.sourceFX);
                break;
        }

        UpdateCombatModifiers();
    }
    
    /// <summary>
    /// Saves the current mash for SwitchCharacterBack, hides the HUD, and sets isCharacterSwitched
    /// and waitingForActionEnd so RunFight holds. After 0.5s the Quit animation plays; 1s later the
    /// new mash is set, its intro plays after 0.1s, and a special with its QTE skipped fires 2s
    /// after that.
    /// </summary>
    public void SwitchCharacter(CharacterSwitch character)
    {	
		combatHUD.SetVisible(false);
		combatHUD.SetItemsVisibility(false);
		TimeManager.Reset();
		
		// Only an enemy with head id 1004 raises the multiplier, and it stays raised until
		// SwitchCharacterBack.
		if (enemyHero.MashDef.headId == 1004)
		{
			DamageMultiplier = 1.25f;
		}
		
		isCharacterSwitched = true;
		waitingForActionEnd = true;
		initialPlayerMashData = new MashedCharacterData();
		initialPlayerMashData.CopyFrom(playerHero.MashDef);
		playerHero.ForceIdle();
		enemyHero.ForceIdle();
        StartCoroutine(WaitAndSwitch(character.switchToCharacter.Id));

    }
	
	IEnumerator WaitAndSwitch(int idToSwitch)
	{
		yield return new WaitForSeconds(0.5f);
		playerHero.Animator.SetTrigger("Quit");
		StartCoroutine(WaitForSwitchEnter(idToSwitch, 1));
	}
	
	/// <summary>
	/// Restores the saved mash 1s after the Quit animation, replays the intro, and 2s later
	/// releases the turn loop through DelayOpponentTurn.
	/// </summary>
	public void SwitchCharacterBack()
	{
		DamageMultiplier = 1f;
		
		playerHero.Animator.SetTrigger("Quit");
		StartCoroutine(WaitForSwitchOut(1));
	}

    IEnumerator WaitForSwitchEnter(int idToSwitch, float time)
    {
        yield return new WaitForSeconds(time);
		playerHero.gameObject.SetActive(false);
		
		var mash = new MashedCharacterData(idToSwitch);
		playerHero.SetMash(mash, true);
		
		// Invoked by name after 0.1s, so the deactivated character comes back with its new mash.
		Invoke("PlayCharacterIntro", 0.1f);
		
		StartCoroutine(DelayAttack(2f));
    }
	
	IEnumerator WaitForSwitchOut(float time)
	{
		yield return new WaitForSeconds(time);
		playerHero.gameObject.SetActive(false);
		
		playerHero.SetMash(initialPlayerMashData, true);

		Invoke("PlayCharacterIntro", 0.1f);
		
		StartCoroutine(DelayOpponentTurn(2f));
	}
	
	IEnumerator DelayAttack(float time)
	{
		yield return new WaitForSeconds(time);
		
		DoPlayerSpecial(true);
	}	
	
	/// <summary>
	/// Releases RunFight through OnActionDone and clears the switch flag; if the enemy has already
	/// fallen, the player plays its win animation.
	/// </summary>
	IEnumerator DelayOpponentTurn(float time)
	{
		yield return new WaitForSeconds(time);
		HideCinematicBorder();
		OnActionDone();
		isCharacterSwitched = false;
        if(enemyHero.Hp <=0)
        {
            playerHero.Animator.SetTrigger("WinBattle");
        }
	}
	
	void PlayCharacterIntro()
	{
		playerHero.gameObject.SetActive(true);
		playerHero.Animator.SetTrigger("HeroIntro");
	}
    #region Combat Effect Methods
    /// <summary>
    /// Rebuilds the modifiers from scratch as the sum of each active effect's modifiers.
    /// </summary>
    public void UpdateCombatModifiers()
    {
        modifiers.Reset();
        for (int i = 0, count = activeEffects.Count; i < count; i++)
        {
            modifiers += activeEffects[i].effect.combatModifiers;
        }
    }
    
    /// <summary>
    /// With afterOpponent true, effects sourced from the player tick; with false, those from the
    /// opponent tick. Modifiers are rebuilt from the effects still active. Finished effects are
    /// collected first and removed afterwards, so the list is not changed while it is being
    /// iterated.
    /// </summary>
    public void AdvanceTurn(bool afterOpponent)
    {
        List<ActiveCombatEffect> doneEffects = new List<ActiveCombatEffect>();

        modifiers.Reset();

        for (int i = 0, count = activeEffects.Count; i < count; i++)
        {
            if ((activeEffects[i].Source == CombatEffect.TargetType.Player && afterOpponent) || 
                (activeEffects[i].Source == CombatEffect.TargetType.Opponent && !afterOpponent))
            {
                activeEffects[i].TurnCount++;
            }

            if (activeEffects[i].IsDone)
            {
                doneEffects.Add(activeEffects[i]);
            }
            else
            {
                modifiers += activeEffects[i].effect.combatModifiers;
            }
        }

        for (int i = 0, count = doneEffects.Count; i < count; i++)
        {
            if (doneEffects[i].targetFXInstance != null)
            {
                Destroy(doneEffects[i].targetFXInstance);
                doneEffects[i].targetFXInstance = null;
            }

            activeEffects.Remove(doneEffects[i]);
        }
    }
    
    /// <summary>
    /// OnCharacterKO calls this on every KO, so effects do not carry over to the next opponent or a
    /// revive.
    /// </summary>
    public void ClearAllCombatEffects()
    {
        modifiers.Reset();

        activeEffects.Clear();
    }
    #endregion
	
	/// <summary>
	/// A watched video raises today's respawn count, steps the enemy index back to undo
	/// OnCharacterKO's increment, and revives the player; declining ends the fight as a loss.
	/// </summary>
	public void OnPostDeathVideoPrompt(bool watchedVideo)
	{
		if (watchedVideo)
		{
			// log
			Manager<ELVOFENAnalyticsManager>.Instance.LogAdActionEvent(MoPubHelper.GetAdvertisingId(), "rewarded_video", "continue_life_video_offer", float.NaN, "reward_received", string.Empty, string.Empty, string.Empty, string.Empty);
			
			// keep track...
			DailyRespawn dailyTracker = (DailyRespawn)Preference.ActiveProfile.GetValue(ReferenceManager.DAILY_RESPAWN_KEY);
			dailyTracker.respawnCount++;
			Preference.ActiveProfile.SetValue(ReferenceManager.DAILY_RESPAWN_KEY, dailyTracker);
			
			mCurrentEnemyIndex--;
			StartCoroutine(ReviveCharacter(playerHero));
			hasBeenRespawned = true;
		}
		else
		{
			EndFight(playerHero);
		}
	}
}
