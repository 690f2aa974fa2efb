/*
 * Covers the menu's settings and prompts: language and sound kept across restarts, the age gate
 * before outside links, the rate prompt's timing, and the first start on a French device. OpenMenu
 * closes any daily reward prompt and shows the menu, OpenSettings goes through it, and Find looks
 * up a named child, inactive ones included. Win calls only the rate manager's handler on
 * CombatManager's static won event, so wins are counted without a fight.
 */
using System;
using System.Reflection;
using Audio;
using TMPro;
using UnityEngine;
using UI;
using Xunit;

public class MenuSettingsTests
{
	/// <summary>A new game past the first-run prompts, with the menu open over it.</summary>
	static MenuPrompt OpenMenu()
	{
		// Any daily reward prompt is closed before the menu is shown.
		foreach (DailyRewardPrompt reward in UnityEngine.Object.FindObjectsOfType<DailyRewardPrompt>())
		{
			UIManager.CloseView(reward);
		}
		UIManager.ShowView<MenuPrompt>(ViewLayers.Prompt);
		return GameStart.WaitFor<MenuPrompt>(3f);
	}

	static SettingsPrompt OpenSettings()
	{
		GameStart.Tap(OpenMenu(), "settingsButton");
		SettingsPrompt settings = GameStart.WaitFor<SettingsPrompt>(3f);
		EngineHost.Advance(0.5f);
		return settings;
	}

	static T Find<T>(Component view, string name) where T : Component
	{
		// The true argument reaches inactive children as well; Array.Find returns null when no
		// name matches.
		return Array.Find(view.GetComponentsInChildren<T>(true), c => c.name == name);
	}

	[Fact]
	public void SwitchingTheLanguageChangesTheTextsAndIsKeptAfterARestart()
	{
		string folder = GameStart.ToMenu();
		SettingsPrompt settings = OpenSettings();

		GameStart.Tap(settings, "flagsButton");
		GameStart.Tap(settings, "frButton");
		GameStart.Tap(settings, "confirmButton");
		// The choice is stored under INITIAL_LOC_SET, and the flag shown switches to the texture
		// named fr.
		Assert.Equal("fr", Preference.ActiveProfile.GetValue<string>("INITIAL_LOC_SET"));
		Assert.Equal("fr", Find<UnityEngine.UI.RawImage>(settings, "Flag").texture.name);

		GameStart.Boot(folder);
		EngineHost.Advance(10f);
		settings = OpenSettings();
		GameStart.Tap(settings, "creditsButton");
		// After the reboot the credits text comes back in French, so the saved choice was read at
		// start.
		Assert.Equal("Moteur 5.3.4", Find<TextMeshProUGUI>(settings, "UnityVersion").text);
	}

	[Fact]
	public void TheSoundToggleIsSavedAndReadBackOnARestart()
	{
		string folder = GameStart.ToMenu();
		SettingsPrompt settings = OpenSettings();
		Assert.True(Find<UToggleButton>(settings, "soundButton").ToggleState);

		GameStart.Tap(settings, "soundButton");
		// Turning sound off sets the SFX category to zero at once, and the reboot must read it
		// back as off.
		Assert.Equal(0f, AudioManager.GetCategory("SFX").Volume);
		EngineHost.Advance(1f);

		GameStart.Boot(folder);
		EngineHost.Advance(10f);
		Assert.Equal(0f, AudioManager.GetCategory("SFX").Volume);
		Assert.False(Find<UToggleButton>(OpenSettings(), "soundButton").ToggleState);
	}

	[Fact]
	public void ALinkBehindTheAgeGateOpensOnlyAfterARightAnswer()
	{
		GameStart.ToMenu();
		GameStart.Tap(OpenMenu(), "moreButton");
		AgeGatePrompt gate = GameStart.WaitFor<AgeGatePrompt>(3f);
		// A birth year of 2020 must fail the gate, so no More prompt opens.
		gate.GetComponentInChildren<UInputField>().text = "2020";
		gate.Submit();
		EngineHost.Advance(1f);
		Assert.Null(UIManager.GetInstance<MorePrompt>());

		GameStart.Tap(OpenMenu(), "moreButton");
		gate = GameStart.WaitFor<AgeGatePrompt>(3f);
		// Born in the year that turns 13 this year, whatever leap days the 13 years hold.
		gate.GetComponentInChildren<UInputField>().text = (DateTime.Now.Year - 13).ToString();
		gate.Submit();
		GameStart.Tap(GameStart.WaitFor<MorePrompt>(3f), "privacyButton");
		GameStart.Tap(GameStart.WaitFor<LeavingAppPrompt>(3f), "leaveButton");

		Assert.Equal(Manager<LinkManager>.Instance.privacyPolicyLink, EngineHost.LastURL);
	}

	/// <summary>The rate manager's part of a won fight, as CombatManager.OnCombatWon calls it.</summary>
	static void Win(int times)
	{
		// Reads the private static event field by reflection; the rate manager must already have
		// subscribed, or Find below returns null.
		Delegate won = (Delegate)typeof(CombatManager).GetField("OnCombatWon", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		Delegate victory = Array.Find(won.GetInvocationList(), d => d.Target is RateManager);
		for (int i = 0; i < times; i++)
		{
			// DynamicInvoke with no arguments calls the handler as a won fight would.
			victory.DynamicInvoke();
		}
	}

	[Fact]
	public void TheRatePromptComesAfterTheWinsAndDaysAsked()
	{
		string folder = GameStart.ToMenu();
		// Four wins leave no reminder; the fifth turns it on.
		Win(4);
		Assert.False(Manager<RateManager>.Instance.RemindToRate);
		Win(1);
		Assert.True(Manager<RateManager>.Instance.RemindToRate);

		UIManager.ShowView<RateGamePrompt>(ViewLayers.Prompt);
		RateGamePrompt prompt = GameStart.WaitFor<RateGamePrompt>(3f);
		// After Yes and then Later, five more wins on the same day bring no reminder.
		GameStart.Tap(prompt, "yesButton");
		GameStart.Tap(prompt, "laterButton");
		Win(5);
		Assert.False(Manager<RateManager>.Instance.RemindToRate);

		RateManager.RateState state = Preference.ActiveProfile.GetValue<RateManager.RateState>(ReferenceManager.RATE_KEY);
		// Backdating the saved state by three days and rebooting makes a single win enough.
		state.date = state.date.AddDays(-3);
		Preference.ActiveProfile.SetValue(ReferenceManager.RATE_KEY, state);
		Preference.Save();
		GameStart.Boot(folder);
		EngineHost.Advance(5f);
		Win(1);
		Assert.True(Manager<RateManager>.Instance.RemindToRate);
	}

	/// <summary>Starts the game as GameStart.Boot does, on a device set to that language before the start.</summary>
	[Fact]
	public void TheFirstStartOnAFrenchDeviceAsksForTheLanguageThenWarnsOnceAndTheNextLoadsIt()
	{
		string folder = GameStart.NewFolder();
		// The third argument sets the device language; with no saved choice, the first start opens
		// the settings to pick one.
		GameStart.Boot(folder, null, SystemLanguage.French);
		SettingsPrompt settings = GameStart.WaitFor<SettingsPrompt>(10f);
		EngineHost.Advance(0.5f);

		GameStart.Tap(settings, "frButton");
		GameStart.Tap(settings, "confirmButton");
		GameStart.Tap(GameStart.WaitFor<InAppWarningPrompt>(10f), "okButton");
		EngineHost.Advance(1f);
		Assert.Null(UIManager.GetInstance<InAppWarningPrompt>());
		Assert.Equal("fr", Preference.ActiveProfile.GetValue<string>("INITIAL_LOC_SET"));

		// On the second start the saved choice skips the language prompt, goes to the age gate and
		// loads French.
		GameStart.Boot(folder, null, SystemLanguage.French);
		GameStart.WaitFor<AgeGatePrompt>(10f);
		Assert.Null(UIManager.GetInstance<SettingsPrompt>());
		Assert.Equal("fr", Localization.LocalizationManager.Language);
	}
}
