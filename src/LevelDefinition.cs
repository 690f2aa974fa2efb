/*
 * Serializable data for one level: scene, per-difficulty combat settings, map data and clear
 * state. Clear state lives in the difficulty array, one entry per difficulty, and the medal is
 * kept only in memory. The Get*Setting methods return the override settings instead of the base
 * ones once the linked special event is loaded with status done, and only when
 * overrideSettingsAfterEvent is set.
 */
using UnityEngine;
using Inspector;

[System.Serializable]
public class LevelDefinition
{
	[Restrict("GetScenes")]
	[Inspect]
	public string scene;

	[Expandable(false)]
	public CombatSettings EasyCombatSetting;

	[Expandable(false)]
	public CombatSettings MediumCombatSetting;

	[Expandable(false)]
	public CombatSettings HardCombatSetting;

	private int storyId;
	private int storyIndex;
	public ELevelWeather weather;
	public Localization.TextID name;
	public string AnalyticsTag;
	public Vector2 position;
	public Cinematic cinematic;
	public bool IsUnlocked;

	public bool overrideSettingsAfterEvent;

	[Inspect("OverrideSettingsAfterEvent", true)]
	[SerializeField]
	[Expandable(false)]
	public SpecialEvent specialEvent;

	[Inspect("OverrideSettingsAfterEvent", true)]
	[Expandable(false)]
	[SerializeField]
	public CombatSettings OverrideEasyCombatSetting;
	[SerializeField]
	[Inspect("OverrideSettingsAfterEvent", true)]
	[Expandable(false)]
	public CombatSettings OverrideMediumCombatSetting;
	[SerializeField]
	[Expandable(false)]
	[Inspect("OverrideSettingsAfterEvent", true)]
	public CombatSettings OverrideHardCombatSetting;

	public LevelDifficulty[] difficulty = new LevelDifficulty[0];
	[System.NonSerialized]
	private LevelManager.Medal medal = LevelManager.Medal.None;
	
	public void Init(int storyIndex, int storyId)
	{
		this.storyIndex = storyIndex;
		this.storyId = storyId;
	}

	public bool OverrideSettingsAfterEvent()
	{
		return overrideSettingsAfterEvent;
	}

	public int GetStoryIndex()
	{
		return storyIndex;
	}

	public int GetStoryId()
	{
		return storyId;
	}

	public bool IsCleared
	{
		get
		{
			// A level counts as cleared if any one difficulty is cleared; with no entries it is
			// not.
			for (int i = 0; i < difficulty.Length; i++)
			{
				if (difficulty[i].isCleared)
				{
					return true;
				}
			}
			return false;
		}
	}

	public LevelManager.Medal CurrentMedal
	{
		get
		{
			return medal;
		}
		set
		{
			medal = value;
		}
	}

	public void Clear(int aDifficulty)
	{
		// aDifficulty is an index into the difficulty array.
		difficulty[aDifficulty].isCleared = true;
	}

	public CombatSettings GetEasySetting()
	{
		if(mustOverrideSettings())
		{
			// A missing override falls back to the base setting for that difficulty.
			return OverrideEasyCombatSetting == null ? EasyCombatSetting : OverrideEasyCombatSetting;
		}
		else
		{
			return EasyCombatSetting;
		}
	}

	public CombatSettings GetNormalSetting()
	{
		if(mustOverrideSettings())
		{
			return OverrideMediumCombatSetting == null ? MediumCombatSetting : OverrideMediumCombatSetting;
		}
		else
		{
			return MediumCombatSetting;
		}
	}

	public CombatSettings GetHardSetting()
	{
		if(mustOverrideSettings())
		{
			return OverrideHardCombatSetting == null ? HardCombatSetting : OverrideHardCombatSetting;
		}
		else
		{
			return HardCombatSetting;
		}
	}

	private bool mustOverrideSettings()
	{
		bool mustOverride = false;
		if(overrideSettingsAfterEvent && specialEvent != null)
		{
			// The live event is looked up by this asset's runtime type, so the status checked is
			// the running event's, not the referenced asset's.
			SpecialEvent liveEvent = Manager<SpecialEventManager>.Instance.GetSpecialEvent(specialEvent.GetType());
			if(liveEvent != null && liveEvent.eventStatus == SpecialEvent.EVENT_STATUS_DONE)
				mustOverride = true;
		}

		return mustOverride;
	}
}
