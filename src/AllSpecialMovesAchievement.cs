/*
 * Marks the achievement complete once every unlocked hero id has come through the combat HUD's
 * special event. Each combat start hooks that event, and each win or loss unhooks it and
 * re-checks. The ids seen so far are kept only in memory from Start onward.
 */
using System.Collections.Generic;
using Social;

public class AllSpecialMovesAchievement : AchievementBase{

    /// <summary>
    /// Keys are the ids received from the HUD, and the value is only ever set to true, so only a
    /// key's presence matters.
    /// </summary>
    Dictionary<int,bool> heroCheckList;

    public override void Start()
    {
        base.Start();
        heroCheckList = new Dictionary<int, bool>();
        CombatManager.OnCombatStart += BattleStart;
        CombatManager.OnCombatLost += BattleEnd;
        CombatManager.OnCombatWon += BattleEnd;
    }

    void BattleStart()
    {
        Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated += AddHeroDone;
    }

    void BattleEnd()
    {
        Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated -= AddHeroDone;
        CheckIfAchieved();
    }

    void AddHeroDone(int id)
    {
        heroCheckList[id] = true;
    }

    /// <summary>
    /// Reports 100 only when the special of every hero the player owns was used.
    /// </summary>
    void CheckIfAchieved()
    {
        bool allHeroDone = true;
        foreach (int id in Manager<CharacterManager>.Instance.UnlockedHeroesIdList)
        {
            if (!heroCheckList.ContainsKey(id))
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
}
