/*
 * Asset with only the EnemySettings and Music fields that CombatSettings also has.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatSettingsOverride : ScriptableObject
{
    public List<EnemySetting> EnemySettings;
    public Audio.AudioItem Music;
}
