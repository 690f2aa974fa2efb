/*
 * Adds up the damage dealt to the enemy hero across battles, hooking its hit event at each combat
 * start and unhooking it at each end.
 */
using Social;
using Inspector;
using System;
using UnityEngine;

public class DamageDoneAchievement : AchievementBase {

    [Inspect]
    public float damageToDo;

    public float damageDone;

    public override void Start()
    {
        // Restores the running total from saved Progress, so 25% of a 1000 goal gives 250.
        damageDone = damageToDo * Progress / 100;
        CombatManager.OnCombatStart += BattleStart;
        CombatManager.OnCombatLost += BattleEnd;
        CombatManager.OnCombatWon += BattleEnd;
    }

    private void BattleStart()
    {
        Manager<CombatManager>.Instance.enemyHero.OnReceiveHit += OnDamageDone;
    }

    private void BattleEnd()
    {
        Manager<CombatManager>.Instance.enemyHero.OnReceiveHit -= OnDamageDone;
    }

    void OnDamageDone(object player, float damage)
    {
        damageDone += damage;
        Progress = damageDone / damageToDo * 100;
        // Overshoot is capped, so Progress stays at 100 once the goal is met.
        if (damageDone >= damageToDo)
            Progress = 100;
    }

}
