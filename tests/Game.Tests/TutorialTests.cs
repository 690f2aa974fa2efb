using System.Collections.Generic;
using UnityEngine;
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

	static void Until(System.Func<bool> condition, float seconds)
	{
		for (float t = 0; !condition(); t += EngineHost.FrameTime)
		{
			Assert.True(t < seconds);
			EngineHost.Step();
		}
	}

	static int Visuals()
	{
		return UIManager.GetInstance<TutorialModal>().visualParent.childCount;
	}

	[Fact]
	public void IntroStepGuidesTheComicPagesFromTheStart()
	{
		StartWithMainTutorial();
		ComicStripScreen comic = GameStart.WaitFor<ComicStripScreen>(5f);
		EngineHost.Step();

		Assert.True(Preference.Suspended);
		Assert.False(comic.automaticNavigation);
		Assert.False(comic.nextButton.activeSelf);
		for (int page = 0; page < 2; page++)
		{
			// The page's last cell shows, then the hand points at Next.
			Until(() => comic.nextButton.activeSelf, 3f);
			Assert.Equal(1, Visuals());
			GameStart.Tap(comic, "BtnNext");
			Assert.Equal(0, Visuals());
		}

		CombatHUDScreen hud = GameStart.WaitFor<CombatHUDScreen>(20f);
		EngineHost.Step();
		Assert.False(hud.transform.Find("TopHUD/BtnPause").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.False(hud.transform.Find("BottomHUD/SpecialMove").GetComponent<UnityEngine.UI.Button>().enabled);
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

	[Theory]
	[InlineData(null, true)]
	[InlineData("IsOn=TRUE", true)]
	[InlineData("isOn=false", false)]
	public void RemoteConfigurationSwitchesTheMainTutorial(string value, bool on)
	{
		Dictionary<string, string> config = new Dictionary<string, string>();
		if (value != null)
		{
			config["tutorial_main"] = value;
		}
		GameStart.Boot(GameStart.NewFolder(), config);

		Assert.Equal(on, Manager<TutorialManager>.Instance.IsInMainTutorial());
		Assert.Equal(on, Preference.Suspended);
	}

	[Fact]
	public void ResumesAtTheMashLabStepAfterARestart()
	{
		string folder = GameStart.ToMenu();
		TutorialSave save = new TutorialSave();
		save.TutorialStepID = 0;
		Preference.ActiveProfile.SetValue("Tutorial_MAIN", save);
		Preference.Save();

		GameStart.Boot(folder, Only("tutorial_main"));

		Tutorial main = Manager<TutorialManager>.Instance.GetTutorial(ETutorials.MAIN);
		Assert.Equal(1, main.GetCurrentStepID());
		Assert.True(main.launchingFirstStep);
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
	}
}
