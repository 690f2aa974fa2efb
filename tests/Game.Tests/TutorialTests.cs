using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UI;
using Xunit;

public class TutorialTests
{
	static Dictionary<string, string> Only(string key)
	{
		Dictionary<string, string> config = new Dictionary<string, string>(GameStart.NoTutorials);
		config[key] = "isOn=true";
		return config;
	}

	/// <summary>A new game with the main tutorial on, through the in-app warning and the age gate.</summary>
	static string StartWithMainTutorial()
	{
		string folder = GameStart.NewFolder();
		GameStart.Boot(folder, Only("tutorial_main"));
		GameStart.Tap(GameStart.WaitFor<InAppWarningPrompt>(10f), "okButton");
		AgeGatePrompt gate = GameStart.WaitFor<AgeGatePrompt>(3f);
		gate.GetComponentInChildren<UInputField>().text = "1990";
		gate.Submit();
		return folder;
	}

	static int Visuals()
	{
		return UIManager.GetInstance<TutorialModal>().visualParent.childCount;
	}

	[Fact]
	public void RestartDuringTheIntroBeginsItAgain()
	{
		string folder = StartWithMainTutorial();
		GameStart.WaitFor<ComicStripScreen>(5f);

		GameStart.Boot(folder, Only("tutorial_main"));

		// Nothing of the intro was saved, the first-run answers neither.
		Assert.Equal(0, Manager<TutorialManager>.Instance.GetTutorial(ETutorials.MAIN).GetCurrentStepID());
		GameStart.Tap(GameStart.WaitFor<InAppWarningPrompt>(10f), "okButton");
		AgeGatePrompt gate = GameStart.WaitFor<AgeGatePrompt>(3f);
		gate.GetComponentInChildren<UInputField>().text = "1990";
		gate.Submit();
		GameStart.WaitFor<ComicStripScreen>(5f);
	}

	[Fact]
	public void AComicPageOfOneCellReachesItsEnd()
	{
		GameStart.Boot(GameStart.NewFolder());
		bool ended = false;
		WaitForEvent pageEnd = new WaitForEvent("PageEndReached");
		pageEnd.OnActionDone += () => ended = true;
		pageEnd.DoAction();
		GameObject cell = new GameObject("Cell");
		cell.SetActive(false);
		StripPage page = new GameObject("Page").AddComponent<StripPage>();
		CombatTests.Set(page, "cells", new List<StripCell> { cell.AddComponent<StripCell>() });
		EngineHost.Step();

		Assert.True(cell.activeSelf);
		Assert.True(ended);
	}

	[Fact]
	public void RemoteConfigurationSwitchesTheMainTutorialOff()
	{
		GameStart.Boot(GameStart.NewFolder(), new Dictionary<string, string> { { "tutorial_main", "isOn=false" } });

		Assert.False(Manager<TutorialManager>.Instance.IsInMainTutorial());
		Assert.False(Preference.Suspended);
	}

	/// <summary>A change made while the tutorials hold saving is written once saving resumes.</summary>
	[Fact]
	public void AChangeWhileSavingIsSuspendedIsSavedWhenItResumes()
	{
		string folder = GameStart.ToMenu();
		Preference.Suspended = true;
		Preference.ActiveProfile.SetValue(ReferenceManager.PLAYER_MASH_CONFIGURATION_KEY, new MashedCharacterData(3));
		Preference.Suspended = false;

		GameStart.Boot(folder);
		Assert.Equal(3, Preference.ActiveProfile.GetValue<MashedCharacterData>(ReferenceManager.PLAYER_MASH_CONFIGURATION_KEY).headId);
	}

	/// <summary>
	/// Plays the guided fight as a player following the hands: taps each attack target, answers the
	/// paused defense and rhythm inputs, taps the special button when it is pointed at, and goes on
	/// until the result screen opens.
	/// </summary>
	static void PlayIntroFight()
	{
		QuickTimeEventManager qte = Manager<QuickTimeEventManager>.Instance;
		CombatHUDScreen hud = UIManager.GetInstance<CombatHUDScreen>();
		AttackQteFX tapped = null;
		CombatTests.Until(delegate
		{
			AttackQteFX target = Object.FindObjectOfType<AttackQteFX>();
			if (target != null && target != tapped && CombatTests.Get<Animator>(target, "mAnimator") != null)
			{
				tapped = target;
				target.SendMessage("OnMouseDown");
			}
			DefenseQTE defense = qte.GetDefenseQTE();
			QTEHulk hulk = qte.GetHulkQTE();
			if (defense != null && CombatTests.Get<bool>(defense, "paused") && !CombatTests.Get<bool>(defense, "inputBlocked")
				|| hulk != null && (hulk.IsPaused() || hulk.GetTimeMultiplier() < 1f) && Visuals() == 1)
			{
				CombatTests.Click();
			}
			if (qte.blockPlayerAttackSequence && Visuals() == 1)
			{
				GameStart.Tap(hud, "SpecialMove");
			}
			return UIManager.GetInstance<ResultScreen>() != null;
		}, 120f);
	}

	/// <summary>
	/// The intro from the start: the comic pages, the guided fight with four hinted targets in its
	/// first turn, the result screen's Mash Lab button; the finished step and the win are saved, and
	/// a restart resumes at the Mash Lab step. There the chest is dragged onto the player's hero,
	/// then Next, the story (no other story's card opens), the level and the pizza lead to the guided fight.
	/// </summary>
	[Fact]
	public void MainTutorialLeadsFromTheIntroThroughTheMashLabToTheGuidedFight()
	{
		string folder = StartWithMainTutorial();
		ComicStripScreen comic = GameStart.WaitFor<ComicStripScreen>(5f);
		EngineHost.Step();
		Assert.True(Preference.Suspended);
		Assert.False(comic.automaticNavigation);
		Assert.False(comic.nextButton.activeSelf);
		for (int page = 0; page < 2; page++)
		{
			// The page's last cell shows, then the hand points at Next.
			CombatTests.Until(() => comic.nextButton.activeSelf, 3f);
			Assert.Equal(1, Visuals());
			GameStart.Tap(comic, "BtnNext");
			Assert.Equal(0, Visuals());
		}

		CombatHUDScreen hud = GameStart.WaitFor<CombatHUDScreen>(20f);
		EngineHost.Step();
		Assert.False(hud.transform.Find("TopHUD/BtnPause").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.False(hud.transform.Find("BottomHUD/SpecialMove").GetComponent<UnityEngine.UI.Button>().enabled);
		// The guided first turn: four targets, each under a hand, then the first defense paused under one.
		AttackQteFX tapped = null;
		for (int target = 0; target < 4; target++)
		{
			CombatTests.Until(() => Object.FindObjectOfType<AttackQteFX>() != tapped && CombatTests.Get<Animator>(Object.FindObjectOfType<AttackQteFX>(), "mAnimator") != null && Visuals() == 1, 10f);
			tapped = Object.FindObjectOfType<AttackQteFX>();
			tapped.SendMessage("OnMouseDown");
		}
		CombatTests.Until(() => Manager<QuickTimeEventManager>.Instance.GetDefenseQTE() != null && CombatTests.Get<bool>(Manager<QuickTimeEventManager>.Instance.GetDefenseQTE(), "paused") && Visuals() == 1, 10f);
		PlayIntroFight();

		ResultScreen result = UIManager.GetInstance<ResultScreen>();
		CombatTests.Until(() => Visuals() == 1, 10f);
		Assert.False(result.transform.Find("PanelRight/BtnNextWrapper/BtnNext").GetComponent<UnityEngine.UI.Button>().interactable);
		GameStart.Tap(result, "BtnMixlab");
		GameStart.WaitFor<MashLabScreen>(10f);
		Assert.False(Preference.Suspended);
		Assert.Equal(1, Manager<TutorialManager>.Instance.GetTutorial(ETutorials.MAIN).GetCurrentStepID());

		GameStart.Boot(folder, Only("tutorial_main"));

		Tutorial main = Manager<TutorialManager>.Instance.GetTutorial(ETutorials.MAIN);
		Assert.Equal(1, main.GetCurrentStepID());
		Assert.True(main.launchingFirstStep);
		Assert.NotEqual(LevelManager.Medal.None, Manager<LevelManager>.Instance.GetStory(3).levels[0].CurrentMedal);
		MashLabScreen lab = GameStart.WaitFor<MashLabScreen>(10f);
		EngineHost.Advance(1f);
		Assert.False(lab.transform.Find("ContainerRight/Buttons/BTNNext").GetComponent<UButton>().Interactable);
		Assert.Equal(1, Visuals());

		// Only the pointed hero answers; tapping it takes the hand away.
		foreach (MashLabHeroSelector selector in lab.GetComponentsInChildren<MashLabHeroSelector>())
		{
			Assert.Equal(selector.Hero.Id == 4, selector.GetComponent<UButton>().interactable);
			if (selector.Hero.Id == 4)
			{
				selector.GetComponent<UButton>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
			}
		}
		EngineHost.Advance(2f);

		// The hero is loaded: the hand gives way to the arrow from the preview's body to the player's.
		Assert.NotNull(UIManager.GetInstance<TutorialModal>().visualParent.GetComponentInChildren<DragArrow>());
		Assert.Null(UIManager.GetInstance<TutorialModal>().visualParent.Find("HandTap(Clone)"));

		// A drag from the locked head leaves it; the drag along the arrow swaps the chest; the hand moves
		// to Next; the head, free again, is dragged too; the lab's time and mix are saved.
		Camera camera = Manager<CameraManager>.Instance.MainCameraBehaviour.Camera;
		MashedCharacterData Drag(string from, string to)
		{
			EngineHost.SetMousePosition(camera.WorldToScreenPoint(Manager<MashLabManager>.Instance.GetPreviewHeroGameObject().transform.Find(from).position));
			EngineHost.SetMouseButton(0, true);
			EngineHost.Step();
			EngineHost.SetMousePosition(camera.WorldToScreenPoint(Manager<MashLabManager>.Instance.GetPlayerHeroGameObject().transform.Find(to).position));
			EngineHost.SetMouseButton(0, false);
			EngineHost.Step();
			return Manager<CombatManager>.Instance.playerMashData;
		}
		MashedCharacterData mash = Drag("RigCharacter_Bone_Head", "HK_Body(Clone)");
		Assert.Equal(new[] { 3, 3 }, new[] { mash.headId, mash.chestId });
		Assert.False(lab.transform.Find("ContainerRight/Buttons/BTNNext").GetComponent<UButton>().Interactable);
		mash = Drag("GR_Body(Clone)", "HK_Body(Clone)");
		Assert.Equal(new[] { 3, 4 }, new[] { mash.headId, mash.chestId });
		Assert.True(lab.transform.Find("ContainerRight/Buttons/BTNNext").GetComponent<UButton>().Interactable);
		Assert.Equal(1, Visuals());
		mash = Drag("RigCharacter_Bone_Head", "RigCharacter_Bone_Head");
		Assert.Equal(new[] { 4, 4, 3 }, new[] { mash.headId, mash.chestId, mash.leftArmId });
		FuseStatsData stats = Preference.ActiveProfile.GetValue<FuseStatsData>("SAVE_FUSE_STATS");
		Assert.False(stats.neverMixed);
		Assert.True(stats.totalMashLabTime > 0f);

		// Only the tutorial's story opens: no button of another story's card answers.
		StorySelector[] stories = StoryTests.ToStorySelect();
		EngineHost.Advance(1f);
		foreach (UnityEngine.UI.Button button in stories.Where(s => s.Story.id != 3).SelectMany(s => s.GetComponentsInChildren<UnityEngine.UI.Button>()))
		{
			button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
		}
		EngineHost.Advance(1f);
		Assert.Null(UIManager.GetInstance<ComicStripScreen>());
		Assert.Null(UIManager.GetInstance<CharacterBuyPrompt>());
		GameStart.Tap(StoryTests.ToMap(stories.First(s => s.Story.id == 3))[1], "levelButton");
		ItemLoadoutPrompt loadout = GameStart.WaitFor<ItemLoadoutPrompt>(3f);
		EngineHost.Advance(0.5f);
		GameStart.Tap(LoadoutTests.Selector(loadout, SubItemType.Pizza3), "buyButton");
		GameStart.Tap(loadout, "BtnNext");
		GameStart.WaitFor<CombatHUDScreen>(20f);
		Assert.Equal(2, main.GetCurrentStepID());
	}

	/// <summary>
	/// A save whose main tutorial resumes at the guided fight, as a quit there leaves it: the start
	/// loads the fight with the pizza in the loadout; the boost hint's item heals, and the special's
	/// hint follows.
	/// </summary>
	[Fact]
	public void RestartInTheGuidedFightUsesThePizzaAndReachesTheSpecialHint()
	{
		string folder = StartWithMainTutorial();
		GameStart.WaitFor<ComicStripScreen>(5f);
		Preference.ActiveProfile.SetValue("Tutorial_MAIN", new TutorialSave { TutorialStepID = 1 });
		Preference.ActiveProfile.SetValue(ReferenceManager.PLAYER_MASH_CONFIGURATION_KEY, new MashedCharacterData(3));
		Preference.Save();

		GameStart.Boot(folder, Only("tutorial_main"));
		CombatHUDScreen hud = GameStart.WaitFor<CombatHUDScreen>(20f);
		CombatTests.Play(() => Visuals() == 1 && hud.transform.Find("BottomHUD/BoostUser/Boost1/item0").gameObject.activeInHierarchy, true, true);
		Character player = Manager<CombatManager>.Instance.playerHero;
		player.Hp = 100f;
		GameStart.Tap(hud, "item0");
		Assert.Equal(player.MaxHP, player.Hp);
		CombatTests.Until(() => Manager<QuickTimeEventManager>.Instance.blockPlayerAttackSequence && Visuals() == 1, 20f);
		Assert.True(Preference.Suspended);
		// No mash brawl can start in the guided fight, whatever the random draws.
		Assert.Equal(0f, CombatTests.Get<float>(Manager<CombatManager>.Instance, "mashBrawlChances"));
	}

	/// <summary>
	/// A new game with only that input tutorial on, a fight with a mash of the hero, and its special
	/// fired from the HUD; gives the special's QTE once it is up.
	/// </summary>
	static QTE FireSpecial(string tutorial, int heroId)
	{
		string folder = GameStart.NewFolder();
		GameStart.Boot(folder, Only(tutorial));
		GameStart.Tap(GameStart.WaitFor<InAppWarningPrompt>(10f), "okButton");
		AgeGatePrompt gate = GameStart.WaitFor<AgeGatePrompt>(3f);
		gate.GetComponentInChildren<UInputField>().text = "1990";
		gate.Submit();
		EngineHost.Advance(3f);
		CombatManager combat = Manager<CombatManager>.Instance;
		combat.mCurrentStoryHeroId = 3;
		new SetPlayerMashData(heroId).DoAction();
		new LoadFight(3, 0, LevelManager.Difficulty.Easy).DoAction();
		CombatTests.Until(() => combat.CombatHud != null && combat.CombatHud.bottomCanvasGroup.alpha == 1f, 20f);

		combat.FillSpecialMoveMeter();
		GameStart.Tap(combat.CombatHud, "SpecialMove");
		CombatTests.Until(() => Object.FindObjectOfType<QTE>() != null, 5f);
		return Object.FindObjectOfType<QTE>();
	}

	[Fact]
	public void GrootInputTutorialStopsTimeUntilTheMagnetIsHeldAndIsDoneAfterwards()
	{
		FireSpecial("tutorial_groot", 4);
		CombatTests.Until(() => Visuals() == 1, 5f);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(Object.FindObjectOfType<QTEMagnet>());
		Assert.False(Manager<TutorialManager>.Instance.IsTutorialDone(ETutorials.GROOT_INPUT));

		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();

		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, Visuals());
		Assert.True(Manager<TutorialManager>.Instance.IsTutorialDone(ETutorials.GROOT_INPUT));
	}

	/// <summary>
	/// Five drags, each shown from the web to its target: the web count is raised to six, the first two
	/// hold the target until a good drag, the third runs slowed.
	/// </summary>
	[Fact]
	public void SpiderManInputTutorialShowsFiveDragsAndIsDoneAfterwards()
	{
		QTESpider spider = (QTESpider)FireSpecial("tutorial_spiderman", 2);
		for (int drag = 0; drag < 5; drag++)
		{
			CombatTests.Until(() => CombatTests.Get<bool>(spider, "waitingForInput") && Visuals() == 1, 5f);
			Assert.Equal(6, CombatTests.Get<int>(spider, "webToShoot"));
			Assert.Equal(drag < 2, spider.waitForGoodInput);
			Assert.Equal(drag == 2 ? 0.3f : 1f, spider.timeMultiplier);
			Assert.NotNull(UIManager.GetInstance<TutorialModal>().visualParent.GetComponentInChildren<DragArrow>());
			SpecialMoveTests.SwipeTowardTarget(spider);
			EngineHost.Step();
		}
		CombatTests.Until(() => Manager<TutorialManager>.Instance.IsTutorialDone(ETutorials.SPIDER_MAN_INPUT), 5f);
		Assert.Equal(0, Visuals());
		Assert.False(spider.waitForGoodInput);
	}

	/// <summary>
	/// A hand on each of the five nodes: the first two with time stopped and only hits counted, the
	/// third slowed, the last two at full speed.
	/// </summary>
	[Fact]
	public void IronManInputTutorialPointsAtEachNodeAndIsDoneAfterwards()
	{
		QTEIronMan ironMan = (QTEIronMan)FireSpecial("tutorial_ironman", 1);
		float[] timeScales = { 0f, 0f, 0.3f, 1f, 1f };
		for (int node = 0; node < 5; node++)
		{
			CombatTests.Until(() => Visuals() == 1, 5f);
			Assert.Equal(timeScales[node], Time.timeScale);
			Assert.Equal(node < 2, ironMan.allowOnlySuccess);
			CombatTests.Click();
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0, Visuals());
		}
		Assert.True(Manager<TutorialManager>.Instance.IsTutorialDone(ETutorials.IRON_MAN_INPUT));
		Assert.Equal(5, CombatTests.Get<int>(ironMan, "SuccessCount"));
	}

	/// <summary>
	/// A hand on each of the three target zones: the first two pause the rhythm, the third slows it.
	/// </summary>
	[Fact]
	public void CaptainInputTutorialPausesTwoZonesSlowsTheThirdAndIsDoneAfterwards()
	{
		QTEHulk captain = (QTEHulk)FireSpecial("tutorial_captainamerica", 5);
		for (int zone = 0; zone < 3; zone++)
		{
			CombatTests.Until(() => Visuals() == 1, 5f);
			Assert.Equal(zone < 2, captain.IsPaused());
			Assert.Equal(zone == 2, captain.GetTimeMultiplier() < 1f);
			CombatTests.Click();
			Assert.Equal(0, Visuals());
			Assert.False(captain.IsPaused());
			Assert.Equal(1f, captain.GetTimeMultiplier());
		}
		Assert.True(Manager<TutorialManager>.Instance.IsTutorialDone(ETutorials.CAPTAIN_INPUT));
	}
}
