/*
 * Holds the stat caps and coin multiplier, decides whether a daily reward is due, and forces a
 * combat pause whenever the app pauses or loses focus. Awake subscribes to remote config updates,
 * and the handler for those updates overwrites coinMultiplier, which is also settable directly.
 * Update maps keyboard keys to currency grants, prompts and a combat pause.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using UI;

[Inspector.AdvancedInspector]
public class GameManager : Manager<GameManager>
{
	public const string GAME_KEY = "BUF";
	public const string ID_FUSE_COIN_MULTIPLIER = "Coin_Multiplier";
	public const string ID_FUSE_DAILY_REWARD_ORDER = "Daily_Reward_Order";
	public const string ID_FUSE_DAILY_REWARD_DROPRATE = "Daily_Reward_DropRate";

	public const string DATE = "date";

	[SerializeField][Inspector.Inspect] private int maxHeroId = 5;
	[Inspector.Inspect][SerializeField] private int maxVillainId = 1002;
	[Inspector.Inspect][SerializeField] private int maxHP = 2000;
	[Inspector.Inspect][SerializeField] private int maxDamage = 1200;
	[Inspector.Inspect][SerializeField] private int maxPower = 190;
    [Inspector.Inspect][SerializeField] private float coinMultiplier = 1;

    public int MaxHeroId { get { return maxHeroId; } }
    public int MaxVillainId { get { return maxVillainId; } }
    public int MaxHP { get { return maxHP; } }
    public int MaxDamage { get { return maxDamage; } }
    public int MaxPower { get { return maxPower; } }
    public float CoinMultiplier { get { return coinMultiplier; } set { coinMultiplier = value; } }



	public static bool HasDayChanged(DateTime day)
	{
		bool isnewday = true;

		DateTime oldDate = day;
		DateTime newDate = DateTime.Now;

		// Compares calendar days in local time, not elapsed hours, so 23:59 and 00:01 the next day
		// count as a new day, while a date from exactly one year earlier differs by Year.
		if (newDate.Year == oldDate.Year)
			if (newDate.DayOfYear == oldDate.DayOfYear)
				isnewday = false;

        return isnewday;
	}
	public bool HasDailyReward()
	{
		// Suppress daily reward during the main tutorial
		if( Manager<TutorialManager>.Instance.IsInMainTutorial() )
		{
			return false;
		}

		if (Preference.ActiveProfile.HasKey( ReferenceManager.DAILY_REWARD_KEY ))
		{
			// The stored value is cast straight to DateTime, so it must have been saved as one.
			// This method only reads the date and never records it.
			DateTime oldDate = (DateTime)Preference.ActiveProfile.GetValue(ReferenceManager.DAILY_REWARD_KEY);
			DateTime newDate = DateTime.Now;
			
			if (newDate.Year == oldDate.Year)
				if (newDate.DayOfYear == oldDate.DayOfYear)
					return false;
		}

		// The analytics event fires on every call that returns true.
		Kochava.FireEvent("Days played", "first session of the day");

		return true;
	}

	void Awake()
    {
		FuseManager.OnFuseConfigurationUpdated += OnFuseGameConfigReceived;

		Input.multiTouchEnabled = false;
    }

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.A))
		{
			Manager<InventoryManager>.Instance.addCurrency(500);
		}
		if (Input.GetKeyUp(KeyCode.S))
		{
			UIManager.ShowView<HowToPrompt>(ViewLayers.Main, null);
		}
		if (Input.GetKey(KeyCode.G))
		{
			UIManager.ShowView<AgeGatePrompt>(ViewLayers.Prompt, new AgeGateInfo(13));
		}
		if (Input.GetKey(KeyCode.W) && Manager<CombatManager>.Instance.isInCombat)
		{
			Manager<CombatManager>.Instance.CombatHud.ForcePause();
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			// Focus loss below can pause combat too, so ForcePause may run twice for one switch
			// away.
			if (Manager<CombatManager>.Instance.isInCombat)
				Manager<CombatManager>.Instance.CombatHud.ForcePause();
		}
	}
	void OnApplicationFocus( bool focus )
	{
		if( !focus ) {
			if( Manager<CombatManager>.Instance.isInCombat ) {
				Manager<CombatManager>.Instance.CombatHud.ForcePause();
			}
		}
	}
    void OnFuseGameConfigReceived(Dictionary<string, string> config)
	{
        // A null config, a missing key or a value under two characters leaves the current
        // multiplier unchanged.
        if (null != config)
		{
			if (config.ContainsKey(ID_FUSE_COIN_MULTIPLIER) && config[ID_FUSE_COIN_MULTIPLIER].Length > 1)
			{
				string confn = config[ID_FUSE_COIN_MULTIPLIER];
				// Drops the first and last characters before parsing, so "\"1.5\"" becomes 1.5;
				// the invariant culture keeps the dot as the decimal separator in every locale.
				this.coinMultiplier = float.Parse(confn.Substring(1, confn.Length - 2), CultureInfo.InvariantCulture);
			}
        }
	}
}
