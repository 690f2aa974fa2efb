/*
 * Completes when a single hit on the enemy hero deals at least damageToDo while the static
 * isSpecialDamage flag is set.
 */
using Social;
using System;
using Inspector;
using UnityEngine;

public class SpecialMoveDamageAchievement : AchievementBase {

    [Inspect]
    public float damageToDo;

    public static bool isSpecialDamage = false;

    public override void Start()
    {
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
        if (isSpecialDamage && damage >= damageToDo)
        {
            Progress = 100;
        }

        // The flag is cleared after every hit, so it must be set again before each hit it should
        // cover.
        isSpecialDamage = false;
    }
}
