using UnityEngine;
using System;
using System.Collections.Generic;
using Inspector;

/// <summary>
/// Handles the 'Rate our Game' concerns: which events to display the reminder and the reminder window.
/// </summary>
public class RateManager : Manager<RateManager>
{
    //################################################################//
    // You May Edit These Values to Set up Fuse Adjustments
    //################################################################//
    public string fuseKey = string.Empty;   // Set in prefab to be able to read from Fuse, use Bundle Key
    public int daysBeforeReminder = 2;          // Number of Days passed for displaying reminder again
    public int victoriesBeforeReminder = 6;     // Number of victories passed to display reminder again

    //################################################################//
    // Do Not Edit Values Below This Comment
    //################################################################//
    private bool remindToRate = false;
    [Inspect]
    [ReadOnly]
    private RateState state = new RateState();


    /// <summary>
    /// Keeps whether or not the game should remind the user to rate the game
    /// </summary>
    /// <value><c>true</c> if remind to rate; otherwise, <c>false</c>.</value>
    public bool RemindToRate { get { return remindToRate; } }

    /// <summary>
    /// Reloads the information about the Rate when Profile has been loaded.
    /// </summary>
    void Start()
    {
        Preference.OnProfileLoaded += LoadState;
        CombatManager.OnCombatWon += OnVictory;
    }

    private void LoadFuseGameConfig(Dictionary<string, string> fuseConfig)
    {
        if (fuseConfig != null)
        {
            if (fuseConfig.ContainsKey(fuseKey))
            {
                string fuseValue = fuseConfig[fuseKey];
                fuseValue = fuseValue.Substring(1, fuseValue.Length - 2);
                string[] strArr = fuseValue.Split(new string[] { ", ", "; " }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < strArr.Length; i++)
                {
                    string[] tmpArr = strArr[i].Split('=');
                    string str = tmpArr[0];
                    switch (str)
                    {
                        case "DAYS":
                            int dayTempValue = 0;
                            if (Int32.TryParse(tmpArr[1], out dayTempValue)) {
                                if (dayTempValue > 0)
                                    daysBeforeReminder = dayTempValue;
                            }
                            break;
                        case "VICTORY":
                            int victoryTempValue = 0;
                            if (Int32.TryParse(tmpArr[1], out victoryTempValue))
                            {
                                if (victoryTempValue > 0)
                                    victoriesBeforeReminder = victoryTempValue;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        else
        {
            // When Fuse fails to load, we should leave the loaded values there (if any)
        }
    }

    /// <summary>
    /// Loads the state of the rate.
    /// </summary>
    void LoadState()
    {
        if (Preference.ActiveProfile.HasKey(ReferenceManager.RATE_KEY))
            this.state = Preference.ActiveProfile.GetValue<RateState>(ReferenceManager.RATE_KEY);
        else
            state = new RateState(DateTime.Now, false, true, 0);
        LoadFuseGameConfig(Manager<FuseManager>.Instance.GameConfiguration);
        FuseManager.OnFuseConfigurationUpdated += LoadFuseGameConfig;
    }

    /// <summary>
    /// Manages the Rate when an event happens.
    /// </summary>
    public void Maybe()
    {
        state.date = DateTime.Now;
        state.isEvaluated = false;
        state.victoryCount = 0;
        Preference.ActiveProfile.SetValue(ReferenceManager.RATE_KEY, state);
    }

    /// <summary>
    /// Keeps track of victory counts
    /// </summary>
    private void OnVictory()
    {
        state.victoryCount++;
        Preference.ActiveProfile.SetValue(ReferenceManager.RATE_KEY, state);
        Manager<RateManager>.Instance.Remind(false);
    }

    /// <summary>
    /// Defines the Player has Rated the Game
    /// </summary>
    public void Rated()
    {
        state.hasRated = true;
        Preference.ActiveProfile.SetValue(ReferenceManager.RATE_KEY, state);
    }

    /// <summary>
    /// Verifies if the game should remind the user as well as the conditions of the day and reminder times.
    /// </summary>
    /// <param name="remindImmediately">If set to <c>true</c> procs immediately, otherwise needs to wait a number of days</param>
    public void Remind(bool remindImmediately = true)
    {
        if (state.hasRated)
            return;

        remindToRate = false;

        if (!state.isEvaluated)
        {
            if ((DateTime.Now - state.date).Days >= daysBeforeReminder)
                state.isEvaluated = true;
        }

        if (state.isEvaluated)
        {
            if (state.victoryCount >= victoriesBeforeReminder)
                remindToRate = true;
            else if (remindImmediately)
                remindToRate = true;
        }

        Preference.ActiveProfile.SetValue(ReferenceManager.RATE_KEY, state);
    }

    //################################################################//
    // State for the Rate Windows (Serializable)
    //################################################################//
    [System.Serializable]
    public struct RateState
    {
        public DateTime date;                   // Stores the date this window was spwaned
        public bool hasRated;                   // Whether the Player has rated	
        public bool isEvaluated;                // Is Reminded to Rate the game
        public int victoryCount;                // How many victories passed since the last time rate was displayed               


        /// <summary>
        /// Initializes a new instance of the <see cref="RateManager+RateState"/> struct.
        /// </summary>
        /// <param name="date">Date.</param>
        /// <param name="hasRated">If set to <c>true</c> has rated.</param>
        public RateState(DateTime date, bool hasRated, bool isEvaluated, int victoryCount)
        {
            this.date = date;
            this.hasRated = hasRated;
            this.isEvaluated = isEvaluated;
            this.victoryCount = victoryCount;
        }

    }
}
