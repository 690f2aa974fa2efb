/*
 * Tests the Mash Lab: swapping a part, auto mixing, hero locks and the stats it reports. SavedMash
 * reads the mash stored in the active profile, so a test can compare what the lab shows with what
 * a restart would load. Most tests start from MashLabStart.ToMashLab, whose mash begins with hero
 * 1's parts.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using Xunit;

public class MashLabTests
{
	static MashedCharacterData SavedMash()
	{
		return (MashedCharacterData)Preference.ActiveProfile.GetValue(ReferenceManager.PLAYER_MASH_CONFIGURATION_KEY);
	}

	[Fact]
	public void SwappingAPartAndAutoMixingChangeTheSavedMashAndTheStats()
	{
		string folder = MashLabStart.ToMashLab();
		MashLabManager lab = Manager<MashLabManager>.Instance;
		Assert.Equal(1, lab.PlayerHero.MashDef.chestId);
		Assert.Equal(0.9f, lab.GetHealthPercentage(), 3);

		MashLabStart.SelectHero(2);
		Assert.Equal(2, lab.CurrentPreviewID);
		lab.DoubleClickPart(AbstractPart.BodyPartsType.Chest);
		EngineHost.Step();

		Assert.Equal(2, SavedMash().chestId);
		Assert.Equal(1, SavedMash().headId);
		Assert.Equal(2, lab.PlayerHero.ChestCharDef.Id);
		// Hero 2's chest replaces one part: five parts at 300 plus 250 over 2000 gives 0.875 for
		// health, and (5*150+180)/1200 gives 0.775 for damage.
		Assert.Equal((5 * 300 + 250) / 2000f, lab.GetHealthPercentage(), 3);
		Assert.Equal((5 * 150 + 180) / 1200f, lab.GetDamagePercentage(), 3);

		GameStart.Tap(UIManager.GetInstance<MashLabScreen>(), "BTNShuffle");
		MashedCharacterData mixed = SavedMash();
		List<int> unlocked = Manager<CharacterManager>.Instance.UnlockedHeroesIdList;
		// Every part auto mixing picks must come from an unlocked hero.
		foreach (int id in new[] { mixed.headId, mixed.chestId, mixed.leftArmId, mixed.rightArmId, mixed.leftLegId, mixed.rightLegId })
		{
			Assert.Contains(id, unlocked);
		}
		Assert.True(mixed.Compare(lab.PlayerHero.MashDef));

		EngineHost.Advance(1f);
		// Rebooting the same folder after the mix checks that the profile kept it.
		GameStart.Boot(folder);
		MashLabStart.WaitForLab();
		Assert.True(mixed.Compare(Manager<MashLabManager>.Instance.PlayerHero.MashDef));
	}

	[Fact]
	public void AnotherRandomHeroLeavesTheHeroAskedAboutInItsPlace()
	{
		GameStart.ToMenu();
		CharacterManager heroes = Manager<CharacterManager>.Instance;
		List<int> unlocked = heroes.UnlockedHeroesIdList;
		int first = unlocked[0];
		// Drawing another hero must not reorder the list it draws from.
		Assert.NotEqual(first, heroes.GetOtherRandomUnlockedId(first));
		Assert.Equal(first, unlocked[0]);

		unlocked.RemoveRange(1, unlocked.Count - 1);
		// With only one hero left there is no other to pick, so -1 comes back and the list is left
		// as it was.
		Assert.Equal(-1, heroes.GetOtherRandomUnlockedId(first));
		Assert.Equal(new List<int> { first }, unlocked);
	}

	[Fact]
	public void ALockedHerosPartCannotBeTaken()
	{
		MashLabStart.ToMashLab();
		MashLabManager lab = Manager<MashLabManager>.Instance;
		Assert.False(Manager<CharacterManager>.Instance.IsIdUnlocked(7));

		MashLabStart.SelectHero(7);
		Assert.Equal(7, lab.CurrentPreviewID);
		Assert.True(UIManager.GetInstance<MashLabScreen>().transform.Find("LockedCharacter").gameObject.activeSelf);
		// A double click on a locked hero's part changes neither the saved mash nor the hero.
		lab.DoubleClickPart(AbstractPart.BodyPartsType.Head);

		Assert.Equal(1, SavedMash().headId);
		Assert.Equal(1, lab.PlayerHero.HeadCharDef.Id);

		// An unlocked hero next: the lock panel plays out and the Mash Lab's buttons come back.
		MashLabStart.SelectHero(1);
		EngineHost.Advance(1f);
		Transform screen = UIManager.GetInstance<MashLabScreen>().transform;
		Assert.False(screen.Find("LockedCharacter").gameObject.activeSelf);
		Assert.True(screen.Find("ContainerRight").gameObject.activeSelf);
	}

	[Fact]
	public void TheStatsPromptShowsTheMashsPercentages()
	{
		MashLabStart.ToMashLab();
		GameStart.Tap(UIManager.GetInstance<MashLabScreen>(), "BTN_Info");
		GameStart.WaitFor<StatsPrompt>(2f);

		// With the starting mash, health is 0.9, damage 900/1200 = 0.75 and power 150/190, about
		// 0.789.
		Assert.Equal(0.9f, StatsPrompt.healthPercentage, 3);
		Assert.Equal(900 / 1200f, StatsPrompt.damagePercentage, 3);
		Assert.Equal(150 / 190f, StatsPrompt.powerPercentage, 3);
	}

	[Fact]
	public void NextOpensTheStorySelect()
	{
		MashLabStart.ToMashLab();
		GameStart.Tap(UIManager.GetInstance<MashLabScreen>(), "BTNNext");
		Assert.NotNull(GameStart.WaitFor<StorySelectorScreen>(3f));
	}
}
