/*
 * Holds project-wide constants (profile and save keys, a scene name, aspect ratios, counts) along
 * with inspector-assigned audio, texture and localized text references. Other managers read these
 * through the class name or the manager instance; RateManager, for example, uses RATE_KEY for its
 * saved state.
 */
using System;
using Audio;
using Localization;

/// <summary>
/// Store references in here if Project Specific
/// </summary>
public class ReferenceManager : Manager<ReferenceManager>
{
    //Constants.
    public const string DAILY_DOUBLE_REWARD_KEY = "DAILY_DOUBLE_REWARD_KEY";
    public const string DAILY_INTERSTITIAL_KEY = "DAILY_INTERSTITIAL_KEY";
    public const string DAILY_RESPAWN_KEY = "DAILY_RESPAWN_KEY";
    public const string DAILY_REWARD_KEY = "DAILY_REWARD_KEY";
    public const string END_GAME_SHOWN_KEY = "END_GAME_SHOWN";
    public const string IN_APP_WARNING_SHOWN_KEY = "IN_APP_WARNING_SHOWN";
    public const string MOPUB_QUALIFIED_KEY = "MOPUB_QUALIFIED";
    public const string PLAYER_MASH_CONFIGURATION_KEY = "PLAYER_MASH_CONFIGURATION";
    /// <summary>
    /// RateManager stores its serialized RateState in the active profile under this key. If the key
    /// is renamed, existing saves are not found, and LoadState starts a fresh state with
    /// isEvaluated true and zero victories.
    /// </summary>
    public const string RATE_KEY = "RATE_KEY";

    public const string MASHLAB_SCENE = "MashLab";

    public const string LEVEL_PROGRESSION_KEY = "Progress";

    /// <summary>
    /// These are 4/3 (1.333…) and 16/9 (1.777…) cut to two decimals.
    /// </summary>
    public const float ASPECT_4_3 = 1.33f;
    public const float ASPECT_16_9 = 1.77f;
    public const int DAILY_RESPAWN_COUNT = 3;

    //Variables.
    public AudioItem sfxBtnGeneric;
    public AudioItem sfxComicStrip;
    public AudioItem sfxLoseBattle;
    public AudioItem sfxWinBattle;
    public const int INTERSTITIAL_VICTORY_RANGE = 2;

    public TextureReference heroPortraitAvailable;
    public TextureReference heroPortraitLocked;
    public TextureReference rectangleRedButton;
    public TextureReference rectangleGreenButton;

    public TextureReference medalBronze;
    public TextureReference medalGold;
    public TextureReference medalSilver;

    public TextID failedTitle;
    
    public TextID newVersionContent;
    public TextID newVersionTitle;

    public TextID purchaseCanceledContent;
    public TextID purchaseCanceledTitle;

    public TextID restorationFailed;
    public TextID restorationSuccess;
    public TextID successTitle;
}
