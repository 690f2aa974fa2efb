/// <summary>
/// An event fight placed on one level of a story: it replaces the enemies and music of the
/// level's combat, per difficulty.
/// </summary>
public class LevelSpecialEvent
{
	public int storyId;
	public LevelDefinition level;
	public CombatSettingsOverride easySetting;
	public CombatSettingsOverride normalSetting;
	public CombatSettingsOverride hardSetting;

	public LevelSpecialEvent(int storyId, LevelDefinition level, CombatSettingsOverride easySetting, CombatSettingsOverride normalSetting, CombatSettingsOverride hardSetting)
	{
		this.storyId = storyId;
		this.level = level;
		this.easySetting = easySetting;
		this.normalSetting = normalSetting;
		this.hardSetting = hardSetting;
	}

	public CombatSettingsOverride GetCombatSettingForDifficulty(LevelManager.Difficulty difficulty)
	{
		switch(difficulty)
		{
		case LevelManager.Difficulty.Easy:
			return easySetting;
		case LevelManager.Difficulty.Hard:
			return hardSetting;
		default:
			return normalSetting;
		}
	}
}
