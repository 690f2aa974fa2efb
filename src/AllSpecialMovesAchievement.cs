using System.Collections.Generic;
using Social;

public class AllSpecialMovesAchievement : AchievementBase{

    Dictionary<int,bool> heroCheckList;

    public override void Start()
    {
        base.Start();
        heroCheckList = new Dictionary<int, bool>();
        Manager<CharacterManager>.Instance.OnUnlockedHeroesLoaded += OnHeroesLoaded;
        CombatManager.OnCombatStart += BattleStart;
        CombatManager.OnCombatLost += BattleEnd;
        CombatManager.OnCombatWon += BattleEnd;
    }

    void BattleStart()
    {
        
    }

    void BattleEnd()
    {
        
    }

    void AddHeroDone(int id)
    {
        heroCheckList[id] = true;
    }

    /// <summary>
    /// Reports 100 only when every entry in heroCheckList is true. An empty list also counts as all
    /// done.
    /// </summary>
    void CheckIfAchieved()
    {
        bool allHeroDone = true;
        // Looks up keys 0 to Count-1, which matches the keys that OnHeroesLoaded adds.
        for (int i = 0; i < heroCheckList.Count; i++ )
        {
            if (!heroCheckList[i])
            {
                allHeroDone = false;
                break;
            }
        }
        if(allHeroDone)
            Progress = 100;
        else
            Progress = 0;
    }

    void OnHeroesLoaded()
    {
        // Adds one key per unlocked hero, indexed by list position rather than by hero id. Calling
        // it a second time throws on a duplicate key.
        for(int i = 0; i < Manager<CharacterManager>.Instance.UnlockedHeroesIdList.Count; i++ )
        {
            heroCheckList.Add(i, false);
        }
    }
}
