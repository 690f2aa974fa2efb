/*
 * Asset describing one story: its levels, cinematics, texts, textures and head-bonus settings,
 * plus the rules that decide whether it is unlocked. Level queries walk the levels array; unlock
 * checks fetch the requirement story's live instance from LevelManager by id and test whether it
 * is cleared at difficulty index 0, with owning characterToBuy as a second route. InitLevels gives
 * each level its index and this story's id, which later lookups read back from the level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Inspector;

[AdvancedInspector(InspectDefaultItems = true)]
public class HeroStory : ScriptableObject
{
	public CharacterDefinition characterToBuy;

	public HeroStory oldRequirementStory;

	public HeroStory currentRequirementStory;

	public Cinematic intro;
	
	public Cinematic outro;

	public Localization.TextID storyName;

	public Localization.TextID buyCharacterNowText;

	public Localization.TextID buyNowText;

	public Localization.TextID congratText;

	public Localization.TextID damageText;

	public Localization.TextID previousStoryName;

	public Localization.TextID unlockStoryText;

	public TextureReference bannerBackground;

	public TextureReference bannerIcon;

	public TextureReference storyProgressA;

	public TextureReference storyProgressB;

	public TextureReference storyProgressC;

	public TextureReference storyProgressD;

	public TextureReference storySelectorBackground;

	public TextureReference storySelectorLabel;

	[Collection(3)]
	public TextureReference[] backgrounds;

	[SerializeField]
	private string analyticsTag;

	[Inspect]
	[SerializeField]
	private bool useSpecialEventMedal;

	[SerializeField]
	private bool mustPlayUnlockAnim;

	/// <summary>
	/// Private without SerializeField, so Unity does not save it and it lasts only for the session;
	/// when set, IsUnlocked returns true without further checks.
	/// </summary>
	private bool hasBeenPreviouslyUnlocked;

	public int storyOrderId;

	public bool eventStory;

	[NonSerialized]
	[HideInInspector]
	public bool introPlayed;

	[NonSerialized]
	[HideInInspector]
	public bool outroPlayed;

	[HideInInspector]
	public bool unlockAnimPlayed;

	[HideInInspector]
	public bool spotlightNextNode = false;

	public bool unlockedThroughProgressionOnly;

	public bool unlockMopub;

	public string bundleName;

	public LevelDefinition[] levels = new LevelDefinition[0];

	[Inspect]
	[SerializeField]
	private bool hasHeadBonus = true;

	[SerializeField]
	[Inspect("HasHeadBonus")]
	private float headBonusMultiplier = 1.25f;

	[Inspect("HasHeadBonus")]
	[SerializeField]
	private int bonusHeadId = -1;

	public int id = -1;

	public string fuseKey = string.Empty;

	public string AnalyticsTag
	{
		get
		{
			return analyticsTag;
		}
	}

	public bool UseSpecialEventMedal
	{
		get
		{
			return useSpecialEventMedal;
		}
	}

	public bool MustPlayUnlockAnim
	{
		get
		{
			return mustPlayUnlockAnim;
		}
		set
		{
			mustPlayUnlockAnim = value;
		}
	}

	public bool HasHeadBonus
	{
		get
		{
			return hasHeadBonus;
		}
	}

	public float HeadBonusMultiplier
	{
		get
		{
			return headBonusMultiplier;
		}
	}

	public int BonusHeadId
	{
		get
		{
			return bonusHeadId;
		}
	}

	public bool HasBeenPreviouslyUnlocked
	{
		get
		{
			return hasBeenPreviouslyUnlocked;
		}
		set
		{
			hasBeenPreviouslyUnlocked = value;
		}
	}

	public List<LevelDefinition> GetClearedLevels()
	{
		List<LevelDefinition> clearedLevels = new List<LevelDefinition>();
		// Walks from the last level down, so the returned list is in reverse level order.
		for (int i = levels.Length - 1; i >= 0; --i)
		{
			if (levels[i].IsCleared)
			{
				clearedLevels.Add(levels[i]);
			}
		}
		return clearedLevels;
	}

	public int GetMedals(LevelManager.Medal medalType)
	{
		int count = 0;
		for (int i = 0; i < levels.Length; i++)
		{
			LevelManager.Medal currentMedal = levels[i].CurrentMedal;
			// Counts levels whose medal is at least the requested one by enum order; a level with
			// no medal never counts.
			if (currentMedal != LevelManager.Medal.None && (int)medalType <= (int)currentMedal)
			{
				count++;
			}
		}
		return count;
	}

	public virtual int GetTotalMedalCount()
	{
		return Manager<LevelManager>.Instance.GetTotalMedalCount();
	}

	public void InitLevels()
	{
		for (int i = levels.Length - 1; i >= 0; --i)
		{
			// Each level learns its position and this story's id; LevelDefinition keeps both at 0
			// until this runs.
			levels[i].Init(i, id);
		}
	}

	public bool IsCleared()
	{
		// An empty levels array counts as cleared.
		bool complete = true;

		for (int i = 0; i < levels.Length; i++)
		{
			if (!levels[i].IsCleared)
			{
				complete = false;
				break;
			}
		}

		return complete;
	}

	public bool IsClearedAtDifficulty(int difficulty)
	{
		bool complete = true;

		for (int i = 0; i < levels.Length; i++)
		{
			// Every level needs a difficulty entry at this index.
			if (!levels[i].difficulty[difficulty].isCleared)
			{
				complete = false;
				break;
			}
		}

		return complete;
	}


	public virtual bool HasBeenUnlockedUsingOldProgression()
	{
		if(oldRequirementStory != null)
		{
			// The requirement is resolved by id through LevelManager rather than read from the
			// referenced asset.
			HeroStory storyRequirement = Manager<LevelManager>.Instance.GetStory(oldRequirementStory.id);
			if(storyRequirement.IsClearedAtDifficulty(0))
			{
				return true;
			}
			else if(characterToBuy != null && Manager<CharacterManager>.Instance.IsIdUnlocked(characterToBuy.Id) && unlockedThroughProgressionOnly == false)
			{
				return true;
			}

			return false;
		}

		// A story with no old requirement counts as unlocked.
		return true;
	}

	public virtual bool IsUnlocked()
	{
		if(hasBeenPreviouslyUnlocked)
		{
			return true;
		}
		if(currentRequirementStory != null)
		{
			HeroStory storyRequirement = Manager<LevelManager>.Instance.GetStory(currentRequirementStory.id);
			if(storyRequirement.IsClearedAtDifficulty(0))
			{
				return true;
			}
			else if(characterToBuy != null && Manager<CharacterManager>.Instance.IsIdUnlocked(characterToBuy.Id) && 
				unlockedThroughProgressionOnly == false && !MustPlayUnlockAnim)
			{
				// Owning characterToBuy also unlocks the story, unless it must unlock through
				// progression or an unlock animation is still pending.
				return true;
			}

			return false;
		}

		// No current requirement means unlocked.
		return true;
	}
}
