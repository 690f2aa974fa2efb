/*
 * Drives the on-screen combat interface: life bars, special move button, item slots, enemy
 * portraits, combo and input feedback, the versus banner, the countdown and the pause flow. Start
 * fills the portraits and loadout slots and keeps both canvas groups transparent. It then
 * registers itself as CombatManager.CombatHud and dispatches CombatHudInitDone, so outside code
 * calls in only after that. The usual order is ShowVS, PlayCountdown, then HideVersusAndShowHud;
 * the countdown callback starts the fight. Pause state is shared through
 * MashLabManager.isPauseOpen and the static PausePrompt events, so every path that opens the
 * prompt subscribes both handlers and every path out removes both.
 */
using Audio;
using Inspector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class CombatHUDScreen : View
{
	public bool doingQTE;
	/// <summary>
	/// Stored by SetSpecialVisual and passed to OnSpecialActivated subscribers when the special
	/// button is clicked.
	/// </summary>
	private int currentSpecialHeroID;

	private bool hudVisible;
	[SerializeField, Inspect] private List<CombatHudItem> playerItemList;

	[SerializeField, Inspect] private GameObject vs;
	[SerializeField, Inspect] private FightBeginCountdown countdown;

	[Inspect, SerializeField] private List<ComboFeedback> feedbackList;
	private List<bool> defenseQTEResults = new List<bool>();
	private ComboFeedback currentFeedback;

	[Inspect, SerializeField] private RawImage heroIcon;
	[SerializeField, Inspect] private List<EnemyIcon> enemyIconList;

	private bool isLeavingCombat;

	public LifeBar playerLifeBar;
	public LifeBar enemyLifeBar;

	public CanvasGroup topCanvasGroup;
	public CanvasGroup bottomCanvasGroup;

	public GameObject cinematicBars;

	public SpecialInputFeedback specialInputFeedback;

	public List<ComboFeedback> comboObjectsList;

	public MashBrawlUI mashBrawlUI;

	public SpecialMoveButton specialButton;

	/// <summary>
	/// Upper limit handed to the special button's progress display for the player hero; it stays 1
	/// until CapSpecialMeter changes it.
	/// </summary>
	private float specialMeterCap = 1;

	public event Action<int> OnSpecialActivated;

	public void CapSpecialMeter(float maxValue)
	{
		specialMeterCap = maxValue;
	}

	/// <summary>
	/// Both canvas groups start at alpha 0 and become visible only through HideVersusAndShowHud,
	/// SetVisible or SetBottomUIVisibility. The life bars are synced with a delta of 0, which
	/// updates the bars without showing a damage or heal number.
	/// </summary>
	private void Start()
	{
		SetProps();
		topCanvasGroup.alpha = 0.0f;
		bottomCanvasGroup.alpha = 0.0f;

		Manager<CameraManager>.Instance.MainCameraBehaviour.gameObject.GetComponent<Camera>().enabled = true;

		var heroStory = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId);
		string heroTag = heroStory.AnalyticsTag;
		string headTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		string levelTag = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;

		// Analytics
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = heroTag + "_" + headTag + "_level_" + levelTag + "_combat";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		UpdateEnemy(Manager<CombatManager>.Instance.enemyHero, 0);
		UpdatePlayer(Manager<CombatManager>.Instance.playerHero, 0);
		// The difficulty is sent one-based, so a selectedDifficulty of 0 is logged as "1".
		Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "game_start", string.Empty, (Manager<LevelManager>.Instance.selectedDifficulty + 1).ToString());

		// Registration happens last, after the bars and props are set, so anything reacting to
		// CombatHudInitDone finds a filled HUD.
		Manager<CombatManager>.Instance.CombatHud = this;
		GameAction.DispatchEvent("CombatHudInitDone");
	}

	public void PlayCountdownSound(int countdownIndex)
	{
		// countdownIndex must be a valid index into the countdown sound list.
		AudioManager.Play(Manager<CombatManager>.Instance.combatAudio.countdownSFXList[countdownIndex]);
	}

	/// <summary>
	/// Slots with no Product are skipped, so a used or never-filled slot stays hidden when the
	/// items are shown again.
	/// </summary>
	public void SetItemsVisibility(bool visible)
	{
		for (int i = 0; i < playerItemList.Count; i++)
		{
			if (playerItemList[i].Product == null)
				continue; // this slot is not filled...

			playerItemList[i].gameObject.SetActive(visible);
		}
	}

	public void ShowVS()
	{
		vs.SetActive(true);
	}

	public void HideVS()
	{
		vs.SetActive(false);
	}

	public void PlayCountdown()
	{
		// The handler is removed again in OnCountdownDone, so each countdown starts the fight
		// exactly once.
		countdown.onCountdownDone += OnCountdownDone;
		countdown.StartCountDown();
	}

	void OnCountdownDone()
	{
		countdown.onCountdownDone -= OnCountdownDone;
		Manager<CombatManager>.Instance.StartFight();
	}

	void SetProps()
	{
		heroIcon.texture = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerHero.HeadCharDef.Id).headIconDefault;
		SetEnemiesFaces();

		// Loadout slot i maps to playerItemList[i], and -1 marks an empty slot that keeps its
		// default active state.
		var loadoutItems = Manager<InventoryManager>.Instance.GetLoadoutItems();
		for (var i = 0; i < loadoutItems.Length; i++)
		{
			if (loadoutItems[i] == -1) continue;
			var item = Manager<StoreManager>.Instance.GetProductByUniqueID(loadoutItems[i]);
			playerItemList[i].gameObject.SetActive(true);
			playerItemList[i].SetItem(item);
		}
	}

	/// <summary>
	/// Clearing Product after use stops later SetItemsVisibility(true) calls from showing the spent
	/// slot again.
	/// </summary>
	public void OnPlayerBoostTouched(int id)
	{
		UseItem(playerItemList[id].Product);
		playerItemList[id].gameObject.SetActive(false);
		playerItemList[id].Product = null;
	}

	/// <summary>
	/// Icons are filled starting at the current enemy and wrap around the enemy list. For example,
	/// with 3 enemies and current index 1, icon 0 shows enemy 1, icon 1 shows enemy 2 and icon 2
	/// shows enemy 0. Only enemy 0 gets its dead marker, because only its index is below the
	/// current one. Icons beyond the enemy count are hidden.
	/// </summary>
	void SetEnemiesFaces()
	{
		var localEnemySettings = Manager<CombatManager>.Instance.CombatSettings.EnemySettings;
		var index = Manager<CombatManager>.Instance.CurrentEnemyIndex;
		var size = localEnemySettings.Count;

		for (var i = 0; i < size; ++i)
		{
			enemyIconList[i].enemyFace.texture =
				Manager<CharacterManager>.Instance.GetCharacterDefinitionById(localEnemySettings[index].EnemyMash.headId)
					.headIconDefault;

			enemyIconList[i].deadIcon.SetActive(index < Manager<CombatManager>.Instance.CurrentEnemyIndex);
			index = (index + 1) >= size ? 0 : index + 1; // iterate without modulo
		}

		for (var i = size; i < enemyIconList.Count; ++i)
		{
			enemyIconList[i].gameObject.SetActive(false);
		}
	}

	public void UpdateEnemyHead()
	{
		SetEnemiesFaces();
	}

	/// <summary>
	/// Any feedback still tracked as current is force-hidden first, so a new result replaces the
	/// old one at once.
	/// </summary>
	public void PlayFeedback(int result, string aText)
	{
		if (currentFeedback)
		{
			currentFeedback.ForceHide();
			currentFeedback = null;
		}

		feedbackList[result].Spawn(aText);
		// The coroutine is started by name with result as its argument.
		StartCoroutine("HideFeedback", result);
	}

	/// <summary>
	/// Records the feedback as current, then hides it after one second of scaled time.
	/// </summary>
	IEnumerator HideFeedback(int result)
	{
		currentFeedback = feedbackList[result];
		yield return new WaitForSeconds(1.0f);
		feedbackList[result].Hide();
	}

	public void PlaySpecialInputResult(int aResult, Vector2 viewportPos)
	{
		RectTransform rectTrans = specialInputFeedback.GetComponent<RectTransform>();
		// viewportPos is read as 0 to 1 fractions of the canvas size. For example, (0.5, 0.25) on
		// a 1920x1080 canvas becomes an anchored position of (960, 270).
		rectTrans.anchoredPosition = new Vector2(viewportPos.x * UIManager.Canvas.GetComponent<RectTransform>().sizeDelta.x, viewportPos.y * UIManager.Canvas.GetComponent<RectTransform>().sizeDelta.y);
		specialInputFeedback.Spawn(aResult);
	}

	public void SetSpecialVisual(int heroId)
	{
		currentSpecialHeroID = heroId;
		specialButton.SetImage(heroId);
	}

	/// <summary>
	/// Logs analytics, consumes the item through InventoryManager and dispatches OnUseItem with the
	/// item type as an int. The remaining count logged is GetItemAmount minus one.
	/// </summary>
	public void UseItem(StoreProduct product)
	{
		var heroStory = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId);
		string heroTag = heroStory.AnalyticsTag;
		string headTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		string levelTag = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;

		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, product.AnalyticsTag + "_used", heroTag + "_" + headTag + "_level_" + levelTag + "_combat");

		Manager<InventoryManager>.Instance.UseItem(product.itemType);
		Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "use_item", product.AnalyticsTag + "_item", (Manager<LevelManager>.Instance.selectedDifficulty + 1).ToString());
		Manager<ELVOFENAnalyticsManager>.Instance.LogInAppAction(product.AnalyticsTag, "1", Manager<CombatManager>.Instance.playerMashData.headId.ToString(), product.AnalyticsTag, "-1", "item", "consumable", heroTag + "_level_" + levelTag, (Manager<InventoryManager>.Instance.GetItemAmount(product.itemType) - 1).ToString(), Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag);

		GameAction.DispatchEvent("OnUseItem", (int)product.itemType);
	}

	/// <summary>
	/// The special meter is refreshed only when the character is the player hero. The delta picks
	/// the popup: a negative delta shows damage and a positive one shows healing. Its magnitude is
	/// truncated, so -12.7 shows "12".
	/// </summary>
	public void UpdatePlayer(Character player, float delta)
	{
		playerLifeBar.SetHp(player.Hp, player.MaxHP);

		if (player == Manager<CombatManager>.Instance.playerHero)
		{
			specialButton.SetProgress(player, specialMeterCap);
		}

		if (delta == 0)
			return;

		if (delta < 0)
		{
			playerLifeBar.Damage(((int)Mathf.Abs(delta)).ToString());
		}
		else
		{
			playerLifeBar.Heal(((int)delta).ToString());
		}
	}

	public void UpdateEnemy(Character enemy, float delta)
	{
		enemyLifeBar.SetHp(enemy.Hp, enemy.MaxHP);

		if (delta == 0)
			return;

		if (delta < 0)
		{
			enemyLifeBar.Damage(((int)Mathf.Abs(delta)).ToString());
		}
		else
		{
			enemyLifeBar.Heal(((int)delta).ToString());
		}
	}

	/// <summary>
	/// The hero_power action is logged only when OnSpecialActivated has subscribers, but the
	/// OnSpecialActivated game action is always dispatched.
	/// </summary>
	public void OnSpecialButtonClicked()
	{
		AudioManager.Play(Manager<CombatManager>.Instance.combatAudio.specialActivated);

		var heroStory = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId);
		string heroTag = heroStory.AnalyticsTag;
		string headTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		string levelTag = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;

		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, headTag + "_power", heroTag + "_" + headTag + "_level_" + levelTag + "_combat");

		if ( OnSpecialActivated != null )
		{
			OnSpecialActivated(currentSpecialHeroID);
			Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "hero_power", headTag + "_power", (Manager<LevelManager>.Instance.selectedDifficulty + 1).ToString());
		}

		GameAction.DispatchEvent("OnSpecialActivated");
	}

	/// <summary>
	/// Returns early while leaving combat or while any pause prompt is already open, so the prompt
	/// and its handlers are never stacked.
	/// </summary>
	public void ShowPause()
	{
		if(isLeavingCombat || Manager<MashLabManager>.Instance.isPauseOpen)
			return;

		Manager<MashLabManager>.Instance.isPauseOpen = true;

		var heroStory = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId);
		string heroTag = heroStory.AnalyticsTag;
		string headTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		string levelTag = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;

		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "pause_button", heroTag + "_" + headTag + "_level_" + levelTag + "_pause_menu");
		UIManager.ShowView<PausePrompt>(ViewLayers.Prompt);
		// The PausePrompt events are static, so these subscriptions outlive the prompt and must be
		// removed in OnPauseClosed or OnLeaveCombat.
		PausePrompt.OnClose += OnPauseClosed;
		PausePrompt.OnLeaveCombat += OnLeaveCombat;
		TimeManager.Pause = true;
	}

	/// <summary>
	/// When a PausePrompt is shown, this handler removes itself from UIManager.OnShowedView and
	/// pauses time.
	/// </summary>
	private void OnViewLoading(IView screen, IViewInfo viewInfo)
	{
		if (screen is PausePrompt)
		{
			UIManager.OnShowedView -= OnViewLoading;
			TimeManager.Pause = true;
		}
	}

	/// <summary>
	/// Same as ShowPause, but without the navigation analytics event.
	/// </summary>
	public void ForcePause()
	{
		if ( isLeavingCombat || Manager<MashLabManager>.Instance.isPauseOpen )
			return;

		Manager<MashLabManager>.Instance.isPauseOpen = true;
		UIManager.ShowView<PausePrompt>(ViewLayers.Prompt);
		PausePrompt.OnClose += OnPauseClosed;
		PausePrompt.OnLeaveCombat += OnLeaveCombat;
		TimeManager.Pause = true;
	}

	private void OnPauseClosed()
	{
		Manager<MashLabManager>.Instance.isPauseOpen = false;
		PausePrompt.OnClose -= OnPauseClosed;
		PausePrompt.OnLeaveCombat -= OnLeaveCombat;
		TimeManager.Pause = false;

		// Analytics
		var heroStory = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId);
		string heroTag = heroStory.AnalyticsTag;
		string headTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		string levelTag = Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag;

		// this page changed while paused, set it again so it's accurate 
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = heroTag + "_" + headTag + "_level_" + levelTag + "_combat";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
	}

	private void OnLeaveCombat()
	{
		// Both static handlers are removed and time is unpaused before StopCombat and the menu
		// load, so nothing calls back into this screen while the scene changes.
		isLeavingCombat = true; // dont want to open again while we are leaving
		Manager<MashLabManager>.Instance.isPauseOpen = false;
		Manager<CombatManager>.Instance.isInCombat = false;

		// Analytics
		Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "game_end", "quit", (Manager<LevelManager>.Instance.selectedDifficulty + 1).ToString());

		PausePrompt.OnClose -= OnPauseClosed;
		PausePrompt.OnLeaveCombat -= OnLeaveCombat;
		TimeManager.Pause = false;
		Manager<CombatManager>.Instance.StopCombat();
		Manager<LevelManager>.Instance.LoadMenu(typeof(LevelScreen));
	}

	public void SetBottomUIVisibility( bool visible )
	{
		bottomCanvasGroup.alpha = visible ? 1 : 0;
		SetSpecialButtonVisibility( visible );
	}

	public void SetSpecialButtonVisibility( bool visible )
	{
		specialButton.SetVisible(visible);
	}

	/// <summary>
	/// isOnBrawl is set before the brawl UI starts and cleared in OnMashBrawlEnd. The special
	/// button stays hidden for the whole brawl.
	/// </summary>
	public void StartMashBrawl()
	{
		Manager<CombatManager>.Instance.isOnBrawl = true;

		SetSpecialButtonVisibility(false);

		mashBrawlUI.onMashBrawlDone += OnMashBrawlEnd;

		mashBrawlUI.StartMashBrawl(Manager<CombatManager>.Instance.CombatSettings.MashBrawlDifficulty);
	}

	/// <summary>
	/// The handler removes itself, restores the special button and filled item slots, then forwards
	/// the outcome to OnMashBrawlQTEDone if it is set.
	/// </summary>
	public void OnMashBrawlEnd(bool playerWon)
	{
		mashBrawlUI.onMashBrawlDone -= OnMashBrawlEnd;

		Manager<CombatManager>.Instance.isOnBrawl = false;

		SetSpecialButtonVisibility(true);

		SetItemsVisibility(true);

		if (OnMashBrawlQTEDone != null)
		{
			OnMashBrawlQTEDone(playerWon);
		}
	}

	public Action<bool> OnMashBrawlQTEDone;

	/// <summary>
	/// value is a one-based combo count. For example, value 3 hides comboObjectsList[1] and spawns
	/// comboObjectsList[2]. A value of 1 has no previous object to hide. The caption is picked at
	/// random from CombatManager.comboText.
	/// </summary>
	public void ShowCombo(int value)
	{
		string text = (string)Manager<CombatManager>.Instance.comboText[UnityEngine.Random.Range(0, Manager<CombatManager>.Instance.comboText.Count)];

		if (value >= 2)
			comboObjectsList[value - 2].Hide();

		comboObjectsList[value - 1].Spawn(text);
	}

	public void HideCombo()
	{
		for (int i = 0; i < comboObjectsList.Count; i++)
			comboObjectsList[i].Hide();
	}

	/// <summary>
	/// Fully shows both canvas groups and the filled item slots, then dispatches ShowCombatHud.
	/// </summary>
	public void HideVersusAndShowHud()
	{
		topCanvasGroup.alpha = 1f;
		bottomCanvasGroup.alpha = 1f;
		SetItemsVisibility(true);

		GameAction.DispatchEvent("ShowCombatHud");
	}

	public void SetVisible( bool aVisible )
	{
		topCanvasGroup.alpha = aVisible ? 1 : 0;
		bottomCanvasGroup.alpha = aVisible ? 1 : 0;
	}

	public void HideSpecialMoveBtn()
	{
		SetSpecialButtonVisibility(false);
	}

	public void SetCinematicBorderVisible( bool aVisible )
	{
		cinematicBars.SetActive(aVisible);
	}

	public void SetBlockerAlpha(double value)
	{

	}
}
