using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Special event manager.
/// </summary>
public class SpecialEventManager : Manager<SpecialEventManager> {

    public Localization.TextID missionRequirementText;

    private List<SpecialEvent> specialEvents = new List<SpecialEvent>();
    /// <summary>
    /// Keyed first by story id, then by the level's story index; each level may hold several
    /// overrides.
    /// </summary>
    private Dictionary<int, Dictionary<int, List<LevelSpecialEvent>>> levelEventByStoryId = new Dictionary<int, Dictionary<int, List<LevelSpecialEvent>>>();
    private SpecialEvent activeEvent;
    private List<int> specialEventStories = new List<int>();
    private List<SpecialEventStepReward> toAwardAtResultScreen = new List<SpecialEventStepReward>();

    public SpecialEvent ActiveEvent {
        get { return activeEvent; }
        set { activeEvent = value; }
    }

    public event Action SpecialEventRewardAwarded;

    /// <summary>
    /// Initialize subscriptions.
    /// </summary>
    void Start () {
        Preference.OnProfileLoaded += OnProfileLoaded;
    }

    /// <summary>
    /// Raises the profile loaded event.
    /// </summary>
    void OnProfileLoaded() {
        Preference.OnProfileLoaded -= OnProfileLoaded;
        // Runs on Universe's coroutine host, so the wait does not depend on this manager's own
        // coroutine state.
        Universe.Instance.StartCoroutine(WaitForBSFManager());
    }

    /// <summary>
    /// Wait for B/s/f manager to be initialised
    /// </summary>
    /// <returns>The for BS f manager.</returns>
    IEnumerator WaitForBSFManager()
    {
        // The loading screen's end stands for the manager's initialisation; the tutorials exist
        // by then.
        while (!Manager<CameraManager>.Instance.loadingComplete)
            yield return null;
        OnBSFInitCompleted();
    }

    /// <summary>
    /// Raises the B/s/f init completed event.
    /// </summary>
    void OnBSFInitCompleted()
    {
        // Events are not loaded during the main tutorial, so event lookups return null until a
        // later load.
        if(!Manager<TutorialManager>.Instance.IsInMainTutorial())
            LoadEvents();
    }

    /// <summary>
    /// Gets the mission by identifier.
    /// </summary>
    /// <returns>The mission by identifier.</returns>
    /// <param name="specialEventType">Special event type.</param>
    /// <param name="missionId">Mission identifier.</param>
    public SpecialEventMission GetMissionById(Type specialEventType, int missionId)
    {
        SpecialEvent specialEvent = GetSpecialEvent(specialEventType);
        // Throws if no event of that type is loaded, because GetSpecialEvent returns null then.
        return specialEvent.GetMissionById(missionId);
    }

    /// <summary>
    /// Gets the special event.
    /// </summary>
    /// <returns>The special event.</returns>
    /// <param name="eventType">Event type.</param>
    public SpecialEvent GetSpecialEvent(Type eventType)
    {
        // Searches from the end, so when several instances share a type the most recently added
        // one wins.
        for (int i = specialEvents.Count - 1; i >= 0; i--)
        {
            SpecialEvent se = specialEvents[i];
            if (se.GetType() == eventType)
            {
                return se;
            }
        }
        return null;
    }

    public bool IsSpecialEventRunning(){
        for (int i = 0; i < specialEvents.Count; i++) {
            // Status is compared as a raw string; any value other than exactly "on" counts as not
            // running.
            if(specialEvents[i].eventStatus == SpecialEvent.EVENT_STATUS_ON){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the special event.
    /// </summary>
    /// <returns>The special event.</returns>
    public SpecialEvent GetSpecialEvent<T>()
    {
        for (int i = specialEvents.Count - 1; i >= 0; i--)
        {
            SpecialEvent se = specialEvents[i];
            if (se.GetType() == typeof(T))
            {
                return se;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads the events.
    /// </summary>
    public void LoadEvents () {
        // Each asset is instantiated so status changes do not touch the shared resource. Calling
        // this twice appends duplicates and subscribes the handler twice.
        SpecialEvent[] seArray = UnityEngine.Resources.LoadAll<SpecialEvent>("SpecialEvents");
        for (int i = seArray.Length - 1; i >= 0; i--) {
            SpecialEvent se = UnityEngine.Object.Instantiate<SpecialEvent>(seArray[i]);
            se.eventStatus = SpecialEvent.EVENT_STATUS_OFF;
            specialEvents.Add(se);
        }

        LoadFuseGameConfig (Manager<FuseManager>.Instance.GameConfiguration);
        FuseManager.OnFuseConfigurationUpdated += LoadFuseGameConfig;
    }

    /// <summary>
    /// Loads the fuse game config.
    /// </summary>
    /// <param name="fuseConfig">Fuse config.</param>
    private void LoadFuseGameConfig (Dictionary<string, string> fuseConfig) {
        if (fuseConfig != null) {
            for (int i = 0; i < specialEvents.Count; i++) {
                // Remote values take precedence and are also saved to the profile, so they survive
                // a later load without remote config.
                if(fuseConfig.ContainsKey(specialEvents[i].fuseKey)){
                    SpecialEvent se = specialEvents[i];

                    //Verify Save and start respawn timer
                    string checkKey = se.GetSaveKey () + "_status";

                    //get fuse status
                    string fuseStatus = fuseConfig[se.fuseKey];
                    // update bundle config:
                    fuseStatus = fuseStatus.Substring(1, fuseStatus.Length - 1);
                    // Together with the line above this drops the first and last character, e.g.
                    // "[on]" becomes "on". Values shorter than two characters throw.
                    fuseStatus = fuseStatus.Substring(0, fuseStatus.Length - 1);
                    Preference.ActiveProfile.SetValue(checkKey, fuseStatus);

                    se.eventStatus = fuseStatus;
                    se.InitEvent();
                }else{
                    SpecialEvent se = specialEvents[i];
                    //Verify Save and start respawn timer
                    string checkKey = se.GetSaveKey () + "_status";
                    if (Preference.ActiveProfile.HasKey (checkKey)) {
                        specialEvents[i].eventStatus = Preference.ActiveProfile.GetValue<string> (checkKey);
                        specialEvents[i].InitEvent();
                    } else {
                        // With neither a remote nor a saved status, Holiday events start on and
                        // every other event starts off.
                        if(specialEvents[i] is Holiday){
                            specialEvents[i].eventStatus = SpecialEvent.EVENT_STATUS_ON;
                        }else{
                            specialEvents[i].eventStatus = SpecialEvent.EVENT_STATUS_OFF;
                        }
                        specialEvents[i].InitEvent();
                    }
                }
            }
        } else {
            // Without remote config each event falls back to its saved status, or to the same
            // defaults as above.
            for (int i = 0; i < specialEvents.Count; i++) {
                SpecialEvent se = specialEvents[i];

                //Verify Save and start respawn timer
                string checkKey = se.GetSaveKey () + "_status";
                if (Preference.ActiveProfile.HasKey (checkKey)) {
                    specialEvents[i].eventStatus = Preference.ActiveProfile.GetValue<string> (checkKey);
                    specialEvents[i].InitEvent();
                } else {
                    if(specialEvents[i] is Holiday){
                        specialEvents[i].eventStatus = SpecialEvent.EVENT_STATUS_ON;
                    }else{
                        specialEvents[i].eventStatus = SpecialEvent.EVENT_STATUS_OFF;
                    }
                    specialEvents[i].InitEvent();
                }

            }
        }
    }

    /// <summary>
    /// Adds the special event story.
    /// </summary>
    /// <param name="story">Story.</param>
    public void AddSpecialEventStory(HeroStory story) {
        // Duplicates are kept; IsEventStoryActive only checks presence.
        specialEventStories.Add(story.id);
    }

    /// <summary>
    /// Determines if is event story active the specified storyId.
    /// </summary>
    /// <returns><c>true</c> if is event story active the specified storyId; otherwise, <c>false</c>.</returns>
    /// <param name="storyId">Story identifier.</param>
    public bool IsEventStoryActive(int storyId) {
        return specialEventStories.IndexOf(storyId) != -1;
    }

    /// <summary>
    /// Adds the level special event.
    /// </summary>
    /// <param name="levelSpecialEvent">Level special event.</param>
    public void AddLevelSpecialEvent(LevelSpecialEvent levelSpecialEvent) {
        if(!levelEventByStoryId.ContainsKey(levelSpecialEvent.storyId)) {
            levelEventByStoryId[levelSpecialEvent.storyId] = new Dictionary<int, List<LevelSpecialEvent>>();
        }

        Dictionary<int, List<LevelSpecialEvent>> currentStory = levelEventByStoryId[levelSpecialEvent.storyId];

        int levelId = levelSpecialEvent.level.GetStoryIndex();
        // Same key as levelId; the list is created once per level and then appended to.
        if(!currentStory.ContainsKey(levelSpecialEvent.level.GetStoryIndex())){
            currentStory[levelId] = new List<LevelSpecialEvent>();
        }
        currentStory[levelId].Add(levelSpecialEvent);
    }

    /// <summary>
    /// Clears the level special events.
    /// </summary>
    public void ClearLevelSpecialEvents() {
        levelEventByStoryId.Clear();
    }

    /// <summary>
    /// Does the story contain event.
    /// </summary>
    /// <returns><c>true</c>, if story contain event was does, <c>false</c> otherwise.</returns>
    /// <param name="storyId">Story identifier.</param>
    public bool DoesStoryContainEvent(int storyId) {
        return levelEventByStoryId.ContainsKey(storyId);
    }

    /// <summary>
    /// Does the level contain event.
    /// </summary>
    /// <returns><c>true</c>, if level contain event was does, <c>false</c> otherwise.</returns>
    /// <param name="storyId">Story identifier.</param>
    /// <param name="levelIndex">Level index.</param>
    public bool DoesLevelContainEvent(int storyId, int levelIndex) {
        Dictionary<int, List<LevelSpecialEvent>> story;
        levelEventByStoryId.TryGetValue(storyId, out story);
        if(story != null) {
            List<LevelSpecialEvent> levelEvents;
            story.TryGetValue(levelIndex, out levelEvents);
            // A level whose entry exists but whose list is empty counts as having no event.
            return levelEvents != null && levelEvents.Count != 0;
        }
        return false;
    }

    /// <summary>
    /// Adds the reward to award.
    /// </summary>
    /// <param name="reward">Reward.</param>
    public void AddRewardToAward(SpecialEventStepReward reward) {
        // Deferred rewards wait for AwardResultScreenRewards; all others are awarded at once.
        if(reward.awardOnNextResultScreen) {
            toAwardAtResultScreen.Add(reward);
        } else {
            reward.Award();
        }
    }

    /// <summary>
    /// Awards the result screen rewards.
    /// </summary>
    public void AwardResultScreenRewards() {
        if(toAwardAtResultScreen.Count > 0) {
            // Rewards are awarded from the end of the list, one at a time, each waiting for its
            // OnAwardDone.
            SpecialEventStepReward reward = toAwardAtResultScreen[toAwardAtResultScreen.Count - 1];
            reward.OnAwardDone += OnResultScreenAwardDone;
            reward.Award();
        } else if(SpecialEventRewardAwarded != null){
            SpecialEventRewardAwarded.Invoke();
        }
    }

    /// <summary>
    /// Raises the result screen award done event.
    /// </summary>
    void OnResultScreenAwardDone() {
        // Assumes the reward just finished is still last in the list; adding rewards mid-award
        // breaks that pairing.
        toAwardAtResultScreen[toAwardAtResultScreen.Count - 1].OnAwardDone -= OnResultScreenAwardDone;
        toAwardAtResultScreen.RemoveAt(toAwardAtResultScreen.Count - 1);
        StartCoroutine(WaitAndAwardNextReward());
    }

    /// <summary>
    /// Waits the and award next reward.
    /// </summary>
    /// <returns>The and award next reward.</returns>
    IEnumerator WaitAndAwardNextReward() {
        // A one-frame pause between rewards lets the previous award finish before the next starts.
        yield return null;
        if(toAwardAtResultScreen.Count > 0) {
            AwardResultScreenRewards();
        } else if(SpecialEventRewardAwarded != null){
            SpecialEventRewardAwarded.Invoke();
        }
    }

    /// <summary>
    /// Sets the combat settings.
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="aDifficulty">A difficulty.</param>
    public void SetCombatSettings(LevelDefinition level, LevelManager.Difficulty aDifficulty) {
        // Difficulties other than these three leave the current CombatSettings unchanged.
        switch(aDifficulty) {
        case LevelManager.Difficulty.Easy:
            Manager<CombatManager>.Instance.CombatSettings = level.GetEasySetting();
            break;
        case LevelManager.Difficulty.Normal:
            Manager<CombatManager>.Instance.CombatSettings = level.GetNormalSetting();
            break;
        case LevelManager.Difficulty.Hard:
            Manager<CombatManager>.Instance.CombatSettings = level.GetHardSetting();
            break;
        }

        Dictionary<int, List<LevelSpecialEvent>> story;
        levelEventByStoryId.TryGetValue(level.GetStoryId(), out story);

        if(story != null) {
            List<LevelSpecialEvent> levelEvents;
            story.TryGetValue(level.GetStoryIndex(), out levelEvents);
            if(levelEvents != null && levelEvents.Count != 0) {
                // Only the first override for a level is used; any later ones added for the same
                // level are ignored.
                LevelSpecialEvent levelEvent = levelEvents[0];
                // Clones before overriding so the level's shared base setting is not modified;
                // only enemies and music are replaced.
                CombatSettings combatSetting = CombatSettings.Clone(Manager<CombatManager>.Instance.CombatSettings);
                CombatSettingsOverride specialEventCombatSettings = levelEvent.GetCombatSettingForDifficulty(aDifficulty);
                combatSetting.EnemySettings = specialEventCombatSettings.EnemySettings;
                combatSetting.Music = specialEventCombatSettings.Music;
                Manager<CombatManager>.Instance.CombatSettings = combatSetting;
            }
        }
    }

    public string GetRemainingTime()
    {
        if (activeEvent != null)
        {
            DateTime currentTime = DateTime.Now;
            TimeSpan span = activeEvent.endTime - currentTime;
            // Rounds up to whole days: 1.5 days left shows "2", and 3 hours left shows "1". Once
            // the end time has passed by a full day or more, "0" is returned.
            int days = span.Days + 1;

            if (days > 0)
            {
                return days.ToString();
            }
            else
            {
                return "0";
            }
        }
        else
        {
            return "0";
        }
    }

    public SpecialEventManager GetInstance()
    {
        return this;
    }
}
