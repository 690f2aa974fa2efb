using System.Linq;
using UnityEngine;
using UI;
using Xunit;

/// <summary>
/// Story select, the intro comic, the level map and the locked cases.
/// </summary>
public class StoryTests
{
	/// <summary>A new game through the daily reward to the Mash Lab, wearing that hero's mash; returns the save folder.</summary>
	public static string ToMashLab(int heroId = 1)
	{
		string folder = GameStart.ToMenu();
		GameStart.Tap(GameStart.WaitFor<DailyRewardPrompt>(5f), "Cover1");
		GameStart.Tap(GameStart.WaitFor<ReturnTomorrowPrompt>(5f), "BTNContinue");
		GameStart.WaitFor<MashLabScreen>(10f);
		EngineHost.Advance(2f);
		Manager<CombatManager>.Instance.playerMashData = new MashedCharacterData(heroId);
		return folder;
	}

	/// <summary>Next from the Mash Lab: the story select screen.</summary>
	public static StorySelector[] ToStorySelect()
	{
		GameStart.Tap(UIManager.GetInstance<MashLabScreen>(), "BTNNext");
		return GameStart.WaitFor<StorySelectorScreen>(3f).GetComponentsInChildren<StorySelector>();
	}

	/// <summary>Selects the story and pages through its intro comic to its level map.</summary>
	public static LevelNode[] ToMap(int storyId = 1)
	{
		return ToMap(ToStorySelect().First(s => s.Story.id == storyId));
	}

	/// <summary>Taps the story's card and pages through its intro comic to its level map.</summary>
	public static LevelNode[] ToMap(StorySelector story)
	{
		GameStart.Tap(story, "StorySelector(Clone)");
		ComicStripScreen comic = GameStart.WaitFor<ComicStripScreen>(3f);
		EngineHost.Advance(0.5f);
		while (comic.GetComponentInChildren<ComicStrip>().HasNextPage())
		{
			GameStart.Tap(comic, "BtnNext");
		}
		GameStart.Tap(comic, "BtnNext");
		LevelScreen map = GameStart.WaitFor<LevelScreen>(5f);
		EngineHost.Advance(1.5f);
		return map.GetComponentsInChildren<LevelNode>();
	}

	public static bool Open(LevelNode node)
	{
		return node.transform.Find("levelButton").GetComponent<UButton>().Interactable;
	}

	[Fact]
	public void AStoryPlaysItsIntroComicPageByPageThenShowsItsMap()
	{
		ToMashLab();
		GameStart.Tap(ToStorySelect().First(s => s.Story.id == 1), "StorySelector(Clone)");

		ComicStripScreen comic = GameStart.WaitFor<ComicStripScreen>(3f);
		EngineHost.Advance(0.5f);
		ComicStrip strip = comic.GetComponentInChildren<ComicStrip>();
		GameStart.Tap(comic, "BtnNext");
		Assert.True(strip.HasNextPage());
		GameStart.Tap(comic, "BtnNext");
		Assert.False(strip.HasNextPage());
		GameStart.Tap(comic, "BtnNext");

		LevelScreen map = GameStart.WaitFor<LevelScreen>(5f);
		EngineHost.Advance(1.5f);
		LevelNode[] nodes = map.GetComponentsInChildren<LevelNode>();
		Assert.Equal(6, nodes.Length);
		Assert.Equal(3, map.GetComponentsInChildren<CinematicNode>().Length);
		Assert.True(Open(nodes[0]));
		Assert.False(Open(nodes[1]));
		// The spotlight button shows on the first level only, which the player plays next.
		Assert.Equal(new[] { true, false, false, false, false, false }, nodes.Select(n => n.transform.Find("spotlightButton").gameObject.activeSelf));

		GameStart.Tap(nodes[0], "levelButton");
		GameStart.WaitFor<ItemLoadoutPrompt>(3f);
		Assert.Same(Manager<LevelManager>.Instance.GetStory(1).levels[0], Manager<LevelManager>.Instance.selectedLevel);
	}

	[Fact]
	public void TheMapShowsTheFirstLevelsCinematicAndLinksEachNodeTowardTheNext()
	{
		ToMashLab();
		HeroStory story = Manager<LevelManager>.Instance.GetStory(1);
		story.levels[0].cinematic = story.levels[1].cinematic;
		// The third level lies up and to the left of the second.
		story.levels[2].position = new Vector2(0.4f, 0.3f);
		ToMap();

		LevelScreen map = UIManager.GetInstance<LevelScreen>();
		Assert.Equal(4, map.GetComponentsInChildren<CinematicNode>().Length);
		Transform links = map.transform.Find("Carrousel/Map/Links"), nodes = map.transform.Find("Carrousel/Map/Nodes");
		for (int i = 0; i < links.childCount; i++)
		{
			Vector2 toNext = ((RectTransform)nodes.GetChild(i + 1)).anchoredPosition - ((RectTransform)nodes.GetChild(i)).anchoredPosition;
			Assert.True(Vector2.Dot(links.GetChild(i).localRotation * Vector3.right, toNext) > 0f);
		}
	}

	[Fact]
	public void LockedStoriesAndAnotherHeadAnswerAsTheCodeSays()
	{
		ToMashLab();
		StorySelector[] selectors = ToStorySelect();
		Assert.Equal(new[] { 1, 2, 3, 4, 6, 7 }, selectors.Select(s => s.Story.id));

		// Unlocked only by clearing the story before it, or by its event's mission: nothing opens.
		selectors[1].SelectStory();
		selectors[4].SelectStory();
		EngineHost.Advance(1f);
		Assert.Null(UIManager.GetInstance<CharacterBuyPrompt>());
		Assert.Null(UIManager.GetInstance<ComicStripScreen>());

		// Locked behind a hero the player doesn't own: the buy prompt for that hero.
		GameStart.Tap(selectors[5], "StorySelector(Clone)");
		GameStart.WaitFor<CharacterBuyPrompt>(3f);
		Assert.Equal(7, CharacterBuyPrompt.heroID);
		Assert.Equal(CharacterBuyPrompt.OccurrenceType.UnlockForStory, CharacterBuyPrompt.occurrenceType);
		UIManager.CloseAllViewOfLayer(ViewLayers.Prompt);
		EngineHost.Advance(1f);

		// Another head than the story's bonus head: the reminder to equip it.
		Manager<CombatManager>.Instance.playerMashData = new MashedCharacterData(2);
		GameStart.Tap(selectors[0], "StorySelector(Clone)");
		GameStart.WaitFor<CharacterBuyPrompt>(3f);
		Assert.Equal(1, CharacterBuyPrompt.heroID);
		Assert.Equal(CharacterBuyPrompt.OccurrenceType.EquipHeadForBonus, CharacterBuyPrompt.occurrenceType);
		Assert.Null(UIManager.GetInstance<ComicStripScreen>());
	}
}
