/*
 * Holds the tuning values for one combat as a Unity asset: reward money, rhythm and special-move
 * timings, damage and power-gain ratios, odds for specials and mash brawls, and a list of
 * EnemySetting entries with each enemy's HP, damage, power and usable items. Most values are
 * serialized privately and exposed only through read-only properties. DifficultyModifier is the
 * one value meant to change at runtime: setting it on the combat settings writes the same value
 * into every EnemySetting, where it scales only EnemyHP. Clone builds a separate instance by
 * copying fields one by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatSettings : ScriptableObject
{
    /// <summary>
    /// Serialized so it can be set in the inspector, but at runtime it can only be read through Id.
    /// </summary>
    [SerializeField]
    private int id;
    public Audio.AudioItem Music;

    public List<EnemySetting> EnemySettings;

    public int moneyMin;
    public int moneyMax;
    public int moneyGameLost;

    /// <summary>
    /// Public tuning fields like this one skip the property pattern, so any caller can change them
    /// at runtime.
    /// </summary>
    public float DefenseQTESpeed = 1.25f;

    public float SpiderManMaxInputTime = 2.5f;

    /// <summary>
    /// Range only limits the inspector slider to 2..6; values assigned from code are not clamped.
    /// </summary>
    [Range(2,6)]
    public int SpidermanWebToShoot = 6;

    [Range(0,2)]
    public float GrootMagnetStrength = .75f;

    [Range(.01f,2)]
    public float ThorHammerSpeedMultiplier = .5f;

    [SerializeField]
    [Inspector.Descriptor("Player chance to go first", "1 is 100% : Odds that the player will attack first when Rythm Attack Phase begins.")]
    private float playerChanceToGoFirst = .5f;
    


    [Inspector.Help(Inspector.HelpType.Info, "Regular Attack Params")]

    [Inspector.Descriptor("Player attack input time", "")]
    [SerializeField]
    private float playerAttackInputTime = 2.2f;

    /// <summary>
    /// The descriptors read these as fractions of a hero's power. With power 120, the defaults give
    /// 30 to 60 for a successful hit and 6 to 28.8 for a blocked one.
    /// </summary>
    [SerializeField]
    [Inspector.Descriptor("Successful attack min damage ratio", "1 is 100% : Minimum percentage of a hero's power that will be applied as damage to the target of a successful hit")]    
    private float successfulAttackMinDamageRatio = .25f;

    [SerializeField]
    [Inspector.Descriptor("Successful attack max damage ratio", "1 is 100% : Maximum percentage of a hero's power that will be applied as damage to the target of a successful hit")]
    private float successfulAttackMaxDamageRatio = .5f;

    [SerializeField]
    [Inspector.Descriptor("Blocked attack min damage ratio", "1 is 100% : Minimum percentage of a hero's power that will be applied as damage to the target of a blocked hit")]
    private float blockedAttackMinDamageRatio = .05f;

    [SerializeField]
    [Inspector.Descriptor("Blocked attack max damage ratio", "1 is 100% : Maximum percentage of a hero's power that will be applied as damage to the target of a blocked hit")]
    private float blockedAttackMaxDamageRatio = .24f;

    

    [Inspector.Help(Inspector.HelpType.Info, "Power gain")]

    [SerializeField]
    [Inspector.Descriptor("Successful attack power gain", "1 is 100% : Percentage of characater's power value added to power gauge on successful hit")]
    private float successfulAttackPowerGainRatio = 1f;

    [SerializeField]
    [Inspector.Descriptor("Receive successful hit power gain", "1 is 100% : Percentage of characater's power value added to power gauge on receiving a successful hit")]
    private float receiveSuccessfulAttackPowerGainRatio = .05f;
    
    [SerializeField]
    [Inspector.Descriptor("Receive blocked hit power gain", "1 is 100% : Percentage of characater's power value added to power gauge on receiving a blocked hit")]
    private float receiveBlockedAttackPowerGainRatio = .1f;
    

    /// <summary>
    /// The energy caps are floats, even though their descriptors label them int.
    /// </summary>
    [Inspector.Help(Inspector.HelpType.Info, "Special moves")]

    [Inspector.Descriptor("Player max special move energy", "int")]
    [SerializeField]
    private float playerMaxSpecialMoveEnergy = 400f;

    [SerializeField]
    [Inspector.Descriptor("Enemy max special move energy", "int")]
    private float enemyMaxSpecialMoveEnergy = 400f;

    [SerializeField]
    [Inspector.Descriptor("Enemy base chance of doing special", "1 is 100%  : Base odds that the enemy will trigger his special move when his meter is full")]
    private float enemyBaseChanceOfDoingSpecial = .75f;
    
    /// <summary>
    /// Per its descriptor, this is added each time the enemy skips a special it could have done, so
    /// from .75 the odds go .8, .85 and so on.
    /// </summary>
    [SerializeField]
    [Inspector.Descriptor("Enemy chance of doing special increment", "1 is 100%  : Percentage by which to increment the odds that the enemy will do his special if he didn't do it when he could")]
    private float enemyChanceOfDoingSpecialIncrement = .05f;



    [SerializeField]
    [Inspector.Descriptor("Player Special Damage Coeff", "1 is 100%")]
    private float specialDamageCoeff = 5f;

    [SerializeField]
    [Inspector.Descriptor("Enemy Special Damage Coeff", "1 is 100%")]
    private float enemySpecialDamageCoeff = 2f;



    [Inspector.Help(Inspector.HelpType.Info, "Mash Brawl")]

    [Inspector.Descriptor("Base chance to start mash brawl", "1 is 100%")]
    [SerializeField]
    private float baseChanceToStartMashBrawl = .25f;

    /// <summary>
    /// Works the same way for brawls: .25, then .35, then .45 after each start that did not happen.
    /// </summary>
    [Inspector.Descriptor("Increment chance to start mash brawl", "1 is 100%")]
    [SerializeField]
    private float incrementChanceToStartMashBrawl = .1f;

    [Inspector.Descriptor("Mash brawl winner damage coeff", "1 is 100%")]
    [SerializeField]
    private float brawlWinnerDamageCoeff = 1.2f;

    [Inspector.Descriptor("Mash brawl max difficulty)", "")]
    [SerializeField]
    private float mashBrawlDifficulty = 3.0f;

    /// <summary>
    /// This field is private and not serialized, so every loaded asset starts at 1, and it changes
    /// only through DifficultyModifier or Clone.
    /// </summary>
    private float difficultyModifier = 1f;
    
    

    
    #region Properties
    public int Id
    {
        get { return id; }
    }

    public float PlayerChanceToGoFirst
    {
        get { return playerChanceToGoFirst; }
    }

    public float PlayerAttackInputTime
    {
        get { return playerAttackInputTime; }
    }

    public float SuccessfulAttackMinDamageRatio
    {
        get { return successfulAttackMinDamageRatio; }
    }

    public float SuccessfulAttackMaxDamageRatio
    {
        get { return successfulAttackMaxDamageRatio; }
    }

    public float BlockedAttackMinDamageRatio
    {
        get { return blockedAttackMinDamageRatio; }
    }

    public float BlockedAttackMaxDamageRatio
    {
        get { return blockedAttackMaxDamageRatio; }
    }

    public float SuccessfulAttackPowerGainRatio
    {
        get { return successfulAttackPowerGainRatio; }
    }

    public float ReceiveSuccessfulAttackPowerGainRatio
    {
        get { return receiveSuccessfulAttackPowerGainRatio; }
    }

    public float ReceiveBlockedAttackPowerGainRatio
    {
        get { return receiveBlockedAttackPowerGainRatio; }
    }

    public float PlayerMaxSpecialMoveEnergy
    {
        get { return playerMaxSpecialMoveEnergy; }
    }

    public float EnemyMaxSpecialMoveEnergy
    {
        get { return enemyMaxSpecialMoveEnergy; }
    }

    public float EnemyBaseChanceOfDoingSpecial
    {
        get { return enemyBaseChanceOfDoingSpecial; }
    }

    public float EnemyChanceOfDoingSpecialIncrement
    {
        get { return enemyChanceOfDoingSpecialIncrement; }
    }

    public float SpecialDamageCoeff
    {
        get { return specialDamageCoeff; }
    }

    public float EnemySpecialDamageCoeff
    {
        get { return enemySpecialDamageCoeff; }
    }

    public float BaseChanceToStartMashBrawl
    {
        get { return baseChanceToStartMashBrawl; }
    }

    public float IncrementChanceToStartMashBrawl
    {
        get { return incrementChanceToStartMashBrawl; }
    }

    public float BrawlWinnerDamageCoeff
    {
        get { return brawlWinnerDamageCoeff; }
    }
    public float MashBrawlDifficulty
    {
        get
        {
            return mashBrawlDifficulty;
        }
    }
    /// <summary>
    /// The setter loops over EnemySettings, so that list must be non-null when a value is assigned;
    /// with an empty list the value is only stored here.
    /// </summary>
    public float DifficultyModifier
    {
        get
        {
            return difficultyModifier;
        }
        set
        {
            difficultyModifier = value;
            for (int i = 0; i < EnemySettings.Count; i++)
            {
                EnemySettings[i].DifficultyModifier = difficultyModifier;
            }
        }
    }

    #endregion

    /// <summary>
    /// Copies every serialized value plus difficultyModifier into a new instance. The EnemySettings
    /// list is new, but its entries are the same EnemySetting objects as in the source, so setting
    /// DifficultyModifier or enemy values on the clone also changes what the source sees.
    /// </summary>
    public static CombatSettings Clone(CombatSettings settings)
    {
        CombatSettings newSettings = new CombatSettings();

        newSettings.id = settings.id;
        newSettings.DefenseQTESpeed = settings.DefenseQTESpeed;

        newSettings.SpiderManMaxInputTime = settings.SpiderManMaxInputTime;
        newSettings.SpidermanWebToShoot = settings.SpidermanWebToShoot;

        newSettings.GrootMagnetStrength = settings.GrootMagnetStrength;
        newSettings.ThorHammerSpeedMultiplier = settings.ThorHammerSpeedMultiplier;

        newSettings.EnemySettings = new List<EnemySetting>(settings.EnemySettings);
        newSettings.playerChanceToGoFirst = settings.playerChanceToGoFirst;

        // Regular attack parameters
        newSettings.playerAttackInputTime = settings.playerAttackInputTime;
        newSettings.successfulAttackMinDamageRatio = settings.successfulAttackMinDamageRatio;
        newSettings.successfulAttackMaxDamageRatio = settings.successfulAttackMaxDamageRatio;
        newSettings.blockedAttackMinDamageRatio = settings.blockedAttackMinDamageRatio;
        newSettings.blockedAttackMaxDamageRatio = settings.blockedAttackMaxDamageRatio;

        // Power Gain on Attack
        newSettings.successfulAttackPowerGainRatio = settings.successfulAttackPowerGainRatio;
        newSettings.receiveSuccessfulAttackPowerGainRatio = settings.receiveSuccessfulAttackPowerGainRatio;
        newSettings.receiveBlockedAttackPowerGainRatio = settings.receiveBlockedAttackPowerGainRatio;


        // Special moves
        newSettings.playerMaxSpecialMoveEnergy = settings.playerMaxSpecialMoveEnergy;
        newSettings.enemyMaxSpecialMoveEnergy = settings.enemyMaxSpecialMoveEnergy;
        newSettings.enemyBaseChanceOfDoingSpecial = settings.enemyBaseChanceOfDoingSpecial;
        newSettings.enemyChanceOfDoingSpecialIncrement = settings.enemyChanceOfDoingSpecialIncrement;
        
        newSettings.specialDamageCoeff = settings.specialDamageCoeff;
        newSettings.enemySpecialDamageCoeff = settings.enemySpecialDamageCoeff;


        // Mash brawl
        newSettings.baseChanceToStartMashBrawl = settings.baseChanceToStartMashBrawl;
        newSettings.incrementChanceToStartMashBrawl = settings.incrementChanceToStartMashBrawl;
        newSettings.brawlWinnerDamageCoeff = settings.brawlWinnerDamageCoeff;
        newSettings.mashBrawlDifficulty = settings.mashBrawlDifficulty;
        newSettings.moneyMin = settings.moneyMin;
        newSettings.moneyMax = settings.moneyMax;
        newSettings.moneyGameLost = settings.moneyGameLost;
        newSettings.difficultyModifier = settings.difficultyModifier;

        return newSettings;
    }

    
}
/// <summary>
/// One enemy's entry, serialized inline inside the settings lists; of its values, only HP reacts to
/// the difficulty modifier.
/// </summary>
[Serializable]
public class EnemySetting
{
    [SerializeField]
    [Inspector.Descriptor("Enemy Mash", "")]
    MashedCharacterData enemyMash;

    [SerializeField]
    [Inspector.Descriptor("Enemy HP", "")]
    private float enemyHP = 1800f;

    [SerializeField]
    [Inspector.Descriptor("Enemy Damage", "")]
    private float enemyDamage = 600f;

    [SerializeField]
    [Inspector.Descriptor("Enemy Power", "")]
    private float enemyPower = 120f;

    [Inspector.Restrict("GetItems")]
    public List<SubItemType> itemList;

    /// <summary>
    /// Not serialized, so it reads 1 until the parent's DifficultyModifier setter writes it.
    /// </summary>
    float difficultyModifier = 1f;

    /// <summary>
    /// The getter scales the stored base value, but the setter stores the raw value. With base 1800
    /// and modifier 1.5 the getter reads 2700; assigning that 2700 back stores 2700, which then
    /// reads as 4050.
    /// </summary>
    public float EnemyHP
    {
        get { return enemyHP * difficultyModifier; }
        set { enemyHP = value; }
    }
    public float EnemyDamage
    {
        get { return enemyDamage; }
        set { enemyDamage = value; }
    }
    public float EnemyPower
    {
        get { return enemyPower; }
        set { enemyPower = value; }
    }

    public float DifficultyModifier
    {
        get
        {
            return difficultyModifier;
        }
        set
        {
            difficultyModifier = value;
           
        }
    }

    public MashedCharacterData EnemyMash
    {
        get { return enemyMash; }
        set { enemyMash = value; }
    }

    /// <summary>
    /// Referenced by name from the Restrict attribute on itemList, so renaming it breaks that link.
    /// It walks the store products from last to first, so it returns the item types of products
    /// flagged enemyCanUseItem in reverse store order.
    /// </summary>
    System.Collections.IList GetItems()
    {
        List<SubItemType> values = new List<SubItemType>();
        StoreProduct[] products = Manager<StoreManager>.Instance.LoadAndGetStoreProducts();

        for (int i = products.Length - 1; i >= 0; --i)
        {
            if (products[i].enemyCanUseItem)
            {
                values.Add(products[i].itemType);
            }
        }

        return values;
    }
}
