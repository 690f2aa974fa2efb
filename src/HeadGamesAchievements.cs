/*
 * Saves each distinct special move id seen in battle to the active profile and reports Progress as
 * the share of five ids. The HUD hook is added at combat start and removed at combat end.
 */
using Social;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Record 5 different special moves to complete achievment
/// </summary>
public class HeadGamesAchievements : AchievementBase
{

    List<int> heroSpecialMoveDone = new List<int>();

    public override void Start()
    {
        // The list key combines KEY with the achievement's id, so each achievement keeps its own
        // saved list.
        if (Preference.ActiveProfile.HasKey(KEY + Description.id + "SpecialMoveDone"))
            heroSpecialMoveDone = Preference.ActiveProfile.GetValue<List<int>>(KEY + Description.id + "SpecialMoveDone");
        else
            heroSpecialMoveDone = new List<int>();

        CombatManager.OnCombatStart += BattleStart;
        CombatManager.OnCombatLost += OnBattleEnd;
        CombatManager.OnCombatWon += OnBattleEnd;
    }

    void OnBattleEnd()
    {
        Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated -= OnSpecialMove;
    }
    
    public void BattleStart()
    {
        Manager<CombatManager>.Instance.CombatHud.OnSpecialActivated += OnSpecialMove;
    }

    public void OnSpecialMove(int specialMoveID)
    {
        // A repeated id is neither added nor saved again.
        if (heroSpecialMoveDone.IndexOf(specialMoveID) == -1)
        {
            heroSpecialMoveDone.Add(specialMoveID);
            Preference.ActiveProfile.SetValue(KEY + Description.id + "SpecialMoveDone", heroSpecialMoveDone);
        }

        // Progress is rounded to an integer, so 2 ids give 40.
        Progress = Mathf.RoundToInt(100 * (heroSpecialMoveDone.Count / 5F));
    }
}
