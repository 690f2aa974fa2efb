/*
 * Loads character definitions from two Resources folders into a map keyed by id. It tracks which
 * heroes the active profile has unlocked and which are still unreleased, and from these builds
 * playable hero lists, random part mashes and per-part prefab references. Start fills the map
 * before reading the game configuration, because image keys are found through the definitions. The
 * unlocked list is reloaded whenever a profile loads. Unlocks are written back to the active
 * profile, reported as a CharactersOwned count and announced through events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Inspector;

public class CharacterManager : Manager<CharacterManager> {
    [Inspect]
    public CharacterDefinition[] defaultHeroes = new CharacterDefinition[0];
    public static bool RandomMash = false;
    private const string HEROES_PATH = "CharacterDefinitions/Heroes";
    private const string VILLAINS_PATH = "CharacterDefinitions/Villains";
    public const string unlockedHeroesKey= "UnlockedHeroes";
    public const string playerConfigurationsKey = "PlayerConfigurations";
    public const string lastHeroUsedKey = "LastHeroUsed";

    /// <summary>
    /// Built in Start, so lookups before Start would meet a null map.
    /// </summary>
    private Dictionary<int, CharacterDefinition> characterDefMap;
    /// <summary>
    /// Only filled for ids whose image key is present in the configuration; entries are overwritten
    /// on updates but never removed.
    /// </summary>
    private Dictionary<int, string> characterImageByHeroId = new Dictionary<int, string>();

    public event GenericEventHandler OnUnlockedHeroesLoaded;

    private List<int> unlockedHeroesList = new List<int>();

    /// <summary>
    /// Ids hidden from the playable list until unlocked or released.
    /// </summary>
    private List<int> unreleasedCharacters = new List<int>{ 12 };

    public List<int> UnlockedHeroesIdList
    {
        get { return unlockedHeroesList; }
    }

    public static event Action OnCharacterUnlocked;

    private void Start()
    {
        // Definitions must be loaded before LoadFuseGameConfig, which looks each playable id up in
        // this map.
        characterDefMap = new Dictionary<int, CharacterDefinition>();
        LoadCharacterDefinitions();
        Preference.OnProfileLoaded += LoadUnlockedHeroIds;
        LoadFuseGameConfig(Manager<FuseManager>.Instance.GameConfiguration);
        FuseManager.OnFuseConfigurationUpdated += LoadFuseGameConfig;
    }

    private void LoadFuseGameConfig(Dictionary<string, string> fuseConfig)
    {
        var lHeroList = GetPlayableHeroIds();
        for (int i = 0; i < lHeroList.Count; i++)
        {
            int id = lHeroList[i].headId;
            var def = GetCharacterDefinitionById(id);
            // A definition without an image key is skipped, so GetCharacterImageURL returns an
            // empty string for it.
            if (def.fuseImageKey !=null && def.fuseImageKey != string.Empty)
            {
                if (fuseConfig != null && fuseConfig.ContainsKey(def.fuseImageKey))
                {
                    var image = fuseConfig[def.fuseImageKey];
                    characterImageByHeroId[id] = image;
                }
            }
        }
    }

    public string GetCharacterImageURL(int heroId)
    {
        if (characterImageByHeroId.ContainsKey(heroId))
        {
            string returnVal = characterImageByHeroId[heroId];
            // The first and last characters are dropped, so "xabcx" becomes "abc"; a value shorter
            // than two characters makes the second Substring throw.
            returnVal = returnVal.Substring(1, returnVal.Length - 1);
            returnVal = returnVal.Substring(0, returnVal.Length - 1);
            return returnVal;
        }

        return string.Empty;
    }

    public void ReleaseCharacter(int id)
    {
        if(unreleasedCharacters.IndexOf(id) != -1)
        {
            // Once removed, the id shows up in GetPlayableHeroIds even if it has not been
            // unlocked.
            unreleasedCharacters.Remove(id);
        }
    }

    public List<int> GetUnreleasedHeroId()
    {
        // Returns the field itself, so changes made by callers affect this manager.
        return unreleasedCharacters;
    }

    public List<MashedCharacterData> GetPlayableHeroIds()
    {
        var list = new List<MashedCharacterData>();
        foreach (var item in characterDefMap)
        {
            // A character is left out only when it is unreleased and also not unlocked; with 12
            // unreleased and not unlocked it is skipped, and it is included once unlocked.
            if (unreleasedCharacters.IndexOf(item.Value.Id) != -1 && unlockedHeroesList.IndexOf(item.Value.Id) == -1)
            {  
                continue;
            }

            // Only ids below 1000 become entries, each a mash whose six parts share that id.
            if (item.Value.Id < 1000)
            {
                list.Add(GetMash(item.Value.Id)); 
            }
        }

        // Sorted by id, because dictionary order is not guaranteed.
        list = list.OrderBy(x =>
        {
            return x.headId;
        }).ToList();
        return list;
    }

    public MashedCharacterData GetMash(int id = -1)
    {
        // With -1, each of the six parts is drawn separately from the unlocked list, so parts can
        // differ; any other id fills all six with it.
        return new MashedCharacterData
        {
            headId = id != -1 ? id : Manager<CharacterManager>.Instance.GetRandomUnlockedHeroId(),
            chestId = id != -1 ? id : Manager<CharacterManager>.Instance.GetRandomUnlockedHeroId(),
            rightArmId = id != -1 ? id : Manager<CharacterManager>.Instance.GetRandomUnlockedHeroId(),
            leftArmId = id != -1 ? id : Manager<CharacterManager>.Instance.GetRandomUnlockedHeroId(),
            rightLegId = id != -1 ? id : Manager<CharacterManager>.Instance.GetRandomUnlockedHeroId(),
            leftLegId = id != -1 ? id : Manager<CharacterManager>.Instance.GetRandomUnlockedHeroId()
        };
    }

    private void LoadCharacterDefinitions()
    {
        var lConfigs = Resources.LoadAll<CharacterDefinition>(HEROES_PATH).ToList();
        // Heroes are added before villains, so for a duplicated id the first loaded definition is
        // kept and later ones are skipped.
        lConfigs.AddRange(Resources.LoadAll<CharacterDefinition>(VILLAINS_PATH).ToList());

        for (int i = 0; i < lConfigs.Count; i++)
        {
            var config = lConfigs[i];

            if (characterDefMap.ContainsKey(config.Id))
                continue;

            characterDefMap.Add(config.Id, config);
        }
    }

    public void LoadUnlockedHeroIds()
    {
        if (Preference.ActiveProfile.HasKey(unlockedHeroesKey))
        {
            // The saved list replaces the current one before the defaults are merged in.
            unlockedHeroesList = (List<int>) Preference.ActiveProfile.GetValue(unlockedHeroesKey);
        }

        foreach (var item in defaultHeroes)
        {
            if(item != null)
            {
                if (!unlockedHeroesList.Contains(item.Id))
                {
                    unlockedHeroesList.Add(item.Id);
                }
                // Written back only when a non-null default exists; duplicates are never added
                // here.
                Preference.ActiveProfile.SetValue(unlockedHeroesKey, unlockedHeroesList);
            }
        }

        // The count is taken after the defaults are merged.
        Manager<FuseManager>.Instance.RegisterEvent(FuseManager.SegmentationEvent.CharactersOwned, Manager<CharacterManager>.Instance.UnlockedHeroesIdList.Count);

        if (OnUnlockedHeroesLoaded != null)
        {
            OnUnlockedHeroesLoaded();
        }
    }

    public CharacterDefinition GetCharacterDefinitionById(int id)
    {
        if (characterDefMap.ContainsKey(id))
        {
            return characterDefMap[id];
        }

        return null;
    }

    public List<GameObjectRef> GetHeroPartObjectRef(int aId, AbstractPart.BodyPartsType aPartType)
    {
        List<GameObjectRef> result = new List<GameObjectRef>();
        // An unknown id gives an empty list.
        if (characterDefMap.ContainsKey(aId))
        {
            var def = this.GetCharacterDefinitionById(aId);
            switch (aPartType)
            {
                case AbstractPart.BodyPartsType.Head:
                    result.Add(def.Head.Prefab);
                    break;
                case AbstractPart.BodyPartsType.Chest:
                    result.Add(def.Chest.ChestPrefab);
                    break;
                // Arms return upper arm then forearm, plus the equipment prefab only when it
                // references an object; legs return leg then thigh.
                case AbstractPart.BodyPartsType.LeftArm:
                    result.Add(def.LeftArm.UpperArmPrefab);
                    result.Add(def.LeftArm.ForeArmPrefab);
                    if (def.LeftArm.EquipmentPrefab.Object != null)
                    {
                        result.Add(def.LeftArm.EquipmentPrefab);
                    }

                    break;
                case AbstractPart.BodyPartsType.LeftLeg:
                    result.Add(def.LeftLeg.LegPrefab);
                    result.Add(def.LeftLeg.ThighPrefab);
                    break;
                case AbstractPart.BodyPartsType.RightArm:
                    result.Add(def.RightArm.UpperArmPrefab);
                    result.Add(def.RightArm.ForeArmPrefab);
                    if (def.RightArm.EquipmentPrefab.Object != null)
                    {
                        result.Add(def.RightArm.EquipmentPrefab);
                    }

                    break;
                case AbstractPart.BodyPartsType.RightLeg:
                    result.Add(def.RightLeg.LegPrefab);
                    result.Add(def.RightLeg.ThighPrefab);
                    break;
            }
        }

        return result;
    }

    public bool IsIdUnlocked(int id)
    {
        return unlockedHeroesList.Contains(id);
    }

    public void AddUnlockedId(int id)
    {
        // The id is appended without a presence check, unlike the default merge in
        // LoadUnlockedHeroIds.
        unlockedHeroesList.Add(id);
        HeroStory story = Manager<LevelManager>.Instance.GetStory(id);
        // Marks the hero's story so its unlock animation plays.
        if (story != null)
            story.MustPlayUnlockAnim = true;

        Preference.ActiveProfile.SetValue(unlockedHeroesKey, unlockedHeroesList);

        Manager<FuseManager>.Instance.RegisterEvent(FuseManager.SegmentationEvent.CharactersOwned, Manager<CharacterManager>.Instance.UnlockedHeroesIdList.Count);


        if (OnCharacterUnlocked != null)
        {
            OnCharacterUnlocked();
        }
    }

    public int GetRandomUnlockedHeroId()
    {
        // Needs at least one unlocked hero; Random.Range with ints excludes the upper bound, so
        // every index is reachable.
        return unlockedHeroesList[UnityEngine.Random.Range(0, unlockedHeroesList.Count)];
    }

    public int GetOtherRandomUnlockedId(int id)
    {
        int lResutlId = -1;
        int lIndex = unlockedHeroesList.IndexOf(id);
        if (lIndex != -1)
        {
            // The id is removed temporarily so it cannot be picked, then put back at its place.
            // With no other unlocked hero the result stays -1.
            unlockedHeroesList.RemoveAt(lIndex);
            if (unlockedHeroesList.Count > 0)
            {
                lResutlId = unlockedHeroesList[UnityEngine.Random.Range(0, unlockedHeroesList.Count)];
            }
            unlockedHeroesList.Insert(lIndex, id);
        }
        else
        {
            // If the id is not unlocked, any unlocked hero may be returned.
            lResutlId = GetRandomUnlockedHeroId();
        }
        return lResutlId;
    }
}
