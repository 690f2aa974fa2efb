using System;
using UnityEngine;
using UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartReachesTheMashLabAndARestartGoesStraightThere()
	{
		string folder = MashLabStart.ToMashLab();
		Assert.Equal(Manager<CharacterManager>.Instance.UnlockedHeroesIdList[0], Manager<MashLabManager>.Instance.PlayerHero.MashDef.headId);
		Assert.True(Preference.ActiveProfile.GetValue<bool>("IN_APP_WARNING_SHOWN"));
		Assert.True(Preference.ActiveProfile.GetValue<bool>("MOPUB_QUALIFIED"));

		GameStart.Boot(folder);
		for (float t = 0; t < 10f && UIManager.GetInstance<MashLabScreen>() == null; t += EngineHost.FrameTime)
		{
			Assert.Null(UIManager.GetInstance<InAppWarningPrompt>());
			Assert.Null(UIManager.GetInstance<AgeGatePrompt>());
			Assert.Null(UIManager.GetInstance<DailyRewardPrompt>());
			EngineHost.Step();
		}
		Assert.NotNull(UIManager.GetInstance<MashLabScreen>());
	}

	/// <summary>A change of screen, or of scene, that names no screen opens the Mash Lab and lifts the gate.</summary>
	[Fact]
	public void ATransitionWithNoScreenOpensTheMashLabAndLiftsTheGate()
	{
		MashLabStart.ToMashLab();
		TransitionModal.TransitionTo((Type)null);
		GameStart.WaitFor<TransitionModal>(3f);
		CombatTests.Until(() => UIManager.GetInstance<TransitionModal>() == null, 10f);

		TransitionModal.TransitionTo("MashLab", null);
		GameStart.WaitFor<TransitionModal>(3f);
		CombatTests.Until(() => UIManager.GetInstance<TransitionModal>() == null, 10f);
		Assert.NotNull(UIManager.GetInstance<MashLabScreen>());
	}
}

/// <summary>
/// The first start up to the Mash Lab: the prompts, the daily reward (a cover, then Continue) and
/// the transition.
/// </summary>
public static class MashLabStart
{
	public static string ToMashLab()
	{
		string folder = GameStart.ToMenu();
		DailyRewardPrompt reward = GameStart.WaitFor<DailyRewardPrompt>(3f);
		GameStart.Tap(reward, "Cover1");
		GameStart.Tap(GameStart.WaitFor<ReturnTomorrowPrompt>(5f), "BTNContinue");
		WaitForLab();
		return folder;
	}

	/// <summary>Runs frames until the Mash Lab screen is open and its heroes are built.</summary>
	public static MashLabScreen WaitForLab()
	{
		MashLabScreen screen = GameStart.WaitFor<MashLabScreen>(10f);
		for (float t = 0; t < 5f && (!Manager<MashLabManager>.Instance.Initializated || UIManager.GetInstance<TransitionModal>() != null); t += EngineHost.FrameTime)
		{
			EngineHost.Step();
		}
		if (!Manager<MashLabManager>.Instance.Initializated)
		{
			throw new Exception("the Mash Lab did not start");
		}
		return screen;
	}

	/// <summary>Taps the hero's selector on the Mash Lab screen.</summary>
	public static void SelectHero(int id)
	{
		foreach (MashLabHeroSelector selector in UIManager.GetInstance<MashLabScreen>().GetComponentsInChildren<MashLabHeroSelector>())
		{
			if (selector.Hero.Id == id)
			{
				selector.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
				EngineHost.Advance(0.5f);
				return;
			}
		}
		throw new Exception("no selector for hero " + id);
	}
}
