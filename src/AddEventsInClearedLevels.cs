using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places event fights on up to maxOnMap cleared levels of the regular stories, picked at random.
/// Each gets one fight, the same index in the easy, normal and hard lists. A filter keeps one level
/// (story id, index in the story) out.
/// </summary>
public class AddEventsInClearedLevels : GameAction
{
	private int maxOnMap;
	private List<CombatSettingsOverride> easyCombatSettings;
	private List<CombatSettingsOverride> normalCombatSettings;
	private List<CombatSettingsOverride> hardCombatSettings;
	private int filterStoryID = -1;
	private int filterLevelIndex = -1;

	public AddEventsInClearedLevels(int maxOnMap, List<CombatSettingsOverride> easyCombatSettings, List<CombatSettingsOverride> normalCombatSettings, List<CombatSettingsOverride> hardCombatSettings)
	{
		this.maxOnMap = maxOnMap;
		this.easyCombatSettings = easyCombatSettings;
		this.normalCombatSettings = normalCombatSettings;
		this.hardCombatSettings = hardCombatSettings;
	}

	public void SetFilter(int storyID, int levelIndex)
	{
		filterStoryID = storyID;
		filterLevelIndex = levelIndex;
	}

	public override void DoAction()
	{
		List<LevelDefinition> levels = new List<LevelDefinition>();
		List<HeroStory> stories = Manager<LevelManager>.Instance.GetRegularStories();
		for(int i = 0; i < stories.Count; i++)
		{
			foreach(LevelDefinition level in stories[i].GetClearedLevels())
			{
				if(level.GetStoryId() != filterStoryID || level.GetStoryIndex() != filterLevelIndex)
					levels.Add(level);
			}
		}

		for(int placed = 0; placed < maxOnMap && levels.Count > 0; placed++)
		{
			LevelDefinition level = levels[Random.Range(0, levels.Count)];
			levels.Remove(level);
			int fight = Random.Range(0, easyCombatSettings.Count);
			Manager<SpecialEventManager>.Instance.AddLevelSpecialEvent(new LevelSpecialEvent(level.GetStoryId(), level, easyCombatSettings[fight], normalCombatSettings[fight], hardCombatSettings[fight]));
		}
		ActionDone();
	}
}
