/*
 * Tracks up to three missions at once; each asks the player to raise one statistic by a goal
 * amount over a snapshot taken when the mission starts. Missions are drawn at random from the
 * serialized definition list and filtered by a phase, by type (no two active missions share one),
 * by prerequisites and by unlocked game mode. Each mission is stored in its own fixed slot of
 * statistics through SaveMission and read back through LoadMission. Start waits for the backend's
 * first sync and then registers puzzle and statistics callbacks. Those callbacks only set flags,
 * and Update acts on them: it reloads missions first, then checks for completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour{
    
    /// <summary>
    /// SelectNewMission only picks definitions whose phase equals the phase it computes, and it
    /// only ever computes Phase1, Phase2, Generic or one of the rank phases, so Disabled and Test
    /// definitions are never selected.
    /// </summary>
    public enum MissionPhase {
        Generic = 0,
        Phase1,
        Phase2,
        AboveRank5,
        AboveRank10,
        AboveRank20,
        Disabled,
        Test,
    }
    
    /// <summary>
    /// Compared against a uniform roll between 0 and 1, so 0.3 gives a player of rank 5 or more
    /// roughly a 30% chance of a rank phase instead of Generic.
    /// </summary>
    public float percentChanceOfHard;
    
    /// <summary>
    /// Two active missions may not share a type, as SelectNewMission enforces.
    /// </summary>
    public enum MissionTypes
    {
        BlobColorPopped = 0,
        ScoreObtained,
        CoinsCollected,
        NumberGamesPlayed,
        PowerUpUsed,
        SpecialsCollected,
        NonDefineable
    }
    
    [System.Serializable]
    public class MissionDefinition{
        public StatNames[] stats;
        /// <summary>
        /// None skips the unlock check; any other mode must be unlocked for the definition to be
        /// chosen.
        /// </summary>
        public GameFlowController.GameModeType requiredGameMode = GameFlowController.GameModeType.None;
        public StatRequirement[] prerequisites;
        public TransactionalNames[] prerequisitesTrans;
        public MissionPhase missionPhase;
	    /// <summary>
	    /// When set, NewGame resets the mission's snapshot at every new game, so only progress
	    /// within one game counts.
	    /// </summary>
	    public bool mustBeCompletedInASingleGame;
        public MissionTypes missionType;
        /// <summary>
        /// Both bounds are inclusive, and the rolled goal is then rounded down (see
        /// SelectNewMission).
        /// </summary>
        public int minimumGoal;
        public int maximumGoal;
        public bool showProgress;
        public string localizeFormatString;
    }
    
    [System.Serializable]
    public class MissionRewards{
        public TransactionalNames transactionalStat;
        public int lowAward;
        public int highAward;
    }
    
    [System.Serializable]
    public class StatRequirement{
        public StatNames stat;
        public int minimumRequiredValue;
    }
    
    [System.Serializable]
    public class StatStringOverride{
        public StatNames stat;
        public string overrideString;
    }
    
    /// <summary>
    /// Progress is the stat's current value minus valueAtMissionStart, and the mission completes
    /// once that difference reaches goal.
    /// </summary>
    public class Mission{
        public int baseDefinitionIndex;
        public StatNames stat;
        public long goal;
        public long valueAtMissionStart;
        public bool showProgress;
        public LevelSelect.Area requiredArea;
        public bool completed;
        /// <summary>
        /// Set on completion and cleared only by ClearMissionJustCompleted or by a reload, since it
        /// is never saved.
        /// </summary>
        public bool justCompleted;
    }

    public MissionDefinition[] missionList;
    public StatStringOverride[] statNameOverrides;
    
    /// <summary>
    /// List position maps to a save slot: position 0 to slot 1, position 1 to slot 2, position 2 to
    /// slot 3.
    /// </summary>
    private List<Mission> missions = new List<Mission>();

    /// <summary>
    /// Filled once in Awake from statNameOverrides.
    /// </summary>
    private Dictionary<StatNames, string> statNameLookup = new Dictionary<StatNames, string>();

    public BackendInterface backend;
    private Puzzle.NewGameCallback newGameCallback;
    private Puzzle.GameOverCallback gameOverCallback;
    private UnlockManager unlockManager;
    private Puzzle puzzle;
    
    /// <summary>
    /// Also the number of save slots that SaveMission and LoadMission handle.
    /// </summary>
    static private readonly int MAX_SIMULTANEOUS_MISSIONS = 3;

    
    /// <summary>
    /// Becomes true only after Start has finished its first reload and completion check.
    /// </summary>
    public bool MissionsLoaded { get { return missionsLoaded; } }
    
    public static MissionManager GetInstance(){
        return instance;
    }

    /// <summary>
    /// Sets the singleton before any Start runs; if statNameOverrides lists a stat twice, the later
    /// entry wins in the lookup.
    /// </summary>
    private void Awake(){
        Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
        instance = this;
        
        for( int i = 0; i < statNameOverrides.Length; i++) {
            statNameLookup[statNameOverrides[i].stat] = statNameOverrides[i].overrideString;
        }
    }
    /// <summary>
    /// Returns a new, unsaved mission compatible with currentMissions, or null when no definition
    /// passes every filter.
    /// </summary>
    private Mission SelectNewMission(List<Mission> currentMissions)
    {
        Mission missionToReturn = null;
        int i;
        int otherIndex;
        bool incompatibleMissionFound = false;
        bool preReqsMet;
        int missionToSelect;
        MissionDefinition missionDefinition;
        
        //1) ---Determine the phase, which represents groups of missions that should be selected together, based on the number of missions the player has completed.
        
        long missionsCompleted = Statistics.GetInstance().GetLong(StatNames.MissionsCompleted);
        // The first two missions sets are fixed phases: with 0 missions completed the phase is
        // Phase1, and with 1 it is Phase2.
        if(missionsCompleted == 0)
        {    
            currentPhase = MissionPhase.Phase1;
        }
        else if(missionsCompleted == 1)
        {
            currentPhase = MissionPhase.Phase2;
        }
        else
        {
            float rand = Random.Range( 0f, 1f );
            // Ranks are tested highest-threshold first with the same roll, so when rand is below
            // percentChanceOfHard the player's rank picks the hardest phase it has reached.
            if( Statistics.GetInstance().GetLong(StatNames.GameRank) >= 20 && rand < percentChanceOfHard ) {
                currentPhase = MissionPhase.AboveRank20;
            }
            else if( Statistics.GetInstance().GetLong(StatNames.GameRank) >= 10 && rand < percentChanceOfHard ) {
                currentPhase = MissionPhase.AboveRank10;
            }
            else if( Statistics.GetInstance().GetLong( StatNames.GameRank ) >= 5 && rand < percentChanceOfHard ) {
                currentPhase = MissionPhase.AboveRank5;
            }
            else {
                // Example: at rank 12 with percentChanceOfHard 0.25, a roll of 0.1 gives
                // AboveRank10, while a roll of 0.4 falls through to Generic.
                currentPhase = MissionPhase.Generic;
            }
        }   
        
        // Candidates are visited in the order of this list, not in definition order.
        List<int> missionIndices = Utils.RandomNonRepeatingValues(0, missionList.Length, missionList.Length);
        // The integer Range excludes its upper bound, so startIndex is a valid position in
        // missionIndices.
        int startIndex = Random.Range(0, missionIndices.Count);
        int validMissionIndex = -1;
        
        for (i = 0; i < missionList.Length; i++)
        {

            // Wraps around the list: with 5 definitions and startIndex 3, positions 3, 4, 0, 1 and
            // 2 are tried.
            missionToSelect = missionIndices[(startIndex + i)%missionList.Length];
            incompatibleMissionFound = false;

            missionDefinition = missionList[missionToSelect];

            //go through so we don't select the same kind of missions as the ones we already have.
            for (otherIndex = 0; otherIndex < currentMissions.Count; otherIndex++)
            {
                // A definition is rejected if any current mission comes from a definition of the
                // same type.
                if (missionList[currentMissions[otherIndex].baseDefinitionIndex].missionType == missionDefinition.missionType)
                {
                    incompatibleMissionFound = true;
                }
            }
            // The phase must match exactly, so an AboveRank20 roll never yields AboveRank10 or
            // Generic definitions.
            if (missionDefinition.missionPhase != currentPhase)
            {
                incompatibleMissionFound = true;
            }

            if(!incompatibleMissionFound)
            {
                preReqsMet = true;
                // Every stat prerequisite must reach its minimum, and checking stops at the first
                // failure.
                for(int statPreReqs = 0; statPreReqs < missionDefinition.prerequisites.Length; statPreReqs++)
                {
                    StatRequirement prereq = missionDefinition.prerequisites[statPreReqs];
                    if(Statistics.GetInstance().GetLong(prereq.stat) < prereq.minimumRequiredValue)
                    {
                        preReqsMet = false;
                        break;
                    }                        
                }
                // A transactional prerequisite counts as met whenever its value is nonzero.
                for (int transPreReqs = 0; transPreReqs < missionDefinition.prerequisitesTrans.Length; transPreReqs++)
                {
                    TransactionalNames prereq = missionDefinition.prerequisitesTrans[transPreReqs];
                    if (Statistics.GetInstance().GetTransactional(prereq) == 0)
                    {
                        preReqsMet = false;
                        break;
                    }
                }  
                if(preReqsMet)
                {
                    if(missionDefinition.requiredGameMode != GameFlowController.GameModeType.None)
                    {
                        if(!UnlockManager.GetInstance().IsGameModeUnlocked(missionDefinition.requiredGameMode))
                        {
                            // A locked mode skips only this candidate; the search goes on to the
                            // next one.
                            continue;
                        }
                    }
                    validMissionIndex = missionToSelect;
                    break;
                }
            }
        }        
        
        // When the search finds nothing, null is returned, and callers stop filling slots.
        if(validMissionIndex > -1)
        {
            MissionDefinition uniqueMission = missionList[validMissionIndex];
            missionToReturn = new Mission();
            missionToReturn.baseDefinitionIndex = validMissionIndex;
            // The integer Range excludes its upper bound, so any entry of stats can be chosen.
            missionToReturn.stat = uniqueMission.stats[Random.Range(0, uniqueMission.stats.Length)];
            
            // Taking the snapshot means only gains made after this moment count toward the goal.
            missionToReturn.valueAtMissionStart = Statistics.GetInstance().GetLong(missionToReturn.stat);
            // Adding one makes maximumGoal itself reachable, because the integer Range excludes
            // its upper bound.
            int tentativeGoal = Random.Range(uniqueMission.minimumGoal, uniqueMission.maximumGoal + 1);

            int finalGoal;
            // Rounds down to a tidy number: 123456 becomes 120000, 23456 becomes 23000, 2345
            // becomes 2300, 234 becomes 225, and 100 stays 100. Rounding can drop below
            // minimumGoal; for example, a minimum of 130 and a roll of 140 give 125.
            if (tentativeGoal > 100000)
            {
                finalGoal = tentativeGoal - (tentativeGoal % 10000);
            }
            else if (tentativeGoal > 10000)
            {
                finalGoal = tentativeGoal - (tentativeGoal % 1000);
            }
            else if (tentativeGoal > 1000)
            {
                finalGoal = tentativeGoal - (tentativeGoal % 100);
            }
            else if (tentativeGoal > 100)
            {
                finalGoal = tentativeGoal - (tentativeGoal % 25);
            }
            else
            {
                finalGoal = tentativeGoal;
            }
            missionToReturn.goal = finalGoal;
            // New missions always get Island; saved missions keep whatever area was stored.
            missionToReturn.requiredArea = LevelSelect.Area.Island;

            missionToReturn.showProgress = uniqueMission.showProgress;
            missionToReturn.completed = false;
            missionToReturn.justCompleted = false;
        }
        
        return missionToReturn;
    }
    
    /// <summary>
    /// Missions are restored from statistics, so nothing is touched until the backend's first state
    /// sync finishes. After that the callbacks are registered, and the first reload and check run
    /// directly instead of waiting for Update.
    /// </summary>
    IEnumerator Start()
    {
        yield return StartCoroutine(backend.WaitForFirstStateSync());
        puzzle = Puzzle.GetPuzzle();
        unlockManager = UnlockManager.GetInstance();
        newGameCallback = new Puzzle.NewGameCallback(NewGame);
        gameOverCallback = new Puzzle.GameOverCallback(GameOver);
        puzzle.RegisterNewGameCallback(newGameCallback);
        puzzle.RegisterGameOverCallback(gameOverCallback);
        Statistics.GetInstance().RegisterUpdateCallback(new Statistics.StatsUpdatedCallback(NotifyStatsUpdated));
        Statistics.GetInstance().RegisterChangedCallback(new Statistics.StatsChangedCallback(NotifyStatsChanged));
        ReloadMissions();
        CheckForCompletion();
        missionsLoaded = true;
    }

    /// <summary>
    /// A change only triggers a completion check; the mission list is not reloaded.
    /// </summary>
    private void NotifyStatsChanged() {
        stateDirty = true;
    }

    /// <summary>
    /// Both flags are set, so the next Update rebuilds missions from their saved slots before it
    /// checks them.
    /// </summary>
    public void NotifyStatsUpdated()
    {
        stateDirty = true;
        reloadMissions = true;
    }
    
    /// <summary>
    /// The flags merge any number of notifications into at most one reload and one check per frame.
    /// The reload runs first so the check sees the refreshed list.
    /// </summary>
    void Update()
    {       
        if (reloadMissions)
        {
            ReloadMissions();
            reloadMissions = false;
        }

        if (stateDirty)
        {
            // The flag is cleared before the check, so a notification raised during the check is
            // kept for the next frame.
            stateDirty = false;
            CheckForCompletion();
        }
    }
    
    /// <summary>
    /// Does nothing once every mission is complete; an empty list is never counted as complete, so
    /// the loop still runs and finds nothing. Each newly completed mission is saved and queued as a
    /// notification.
    /// </summary>
    public void CheckForCompletion()
    {
        
        Logger.Assert( missions.Count <= MAX_SIMULTANEOUS_MISSIONS, "More than 3 missions in flight!" );
        
        if(!GetMissionsComplete())
        {
            for( int i = 0; i < missions.Count; i++) 
            {
                Mission mission = missions[i];
                if(!mission.completed)
                {
                    MissionDefinition baseMissionDef = missionList[mission.baseDefinitionIndex];
                    long valueAtMissionStart = mission.valueAtMissionStart;
                    long valueNow = Statistics.GetInstance().GetLong( mission.stat );
                    // Example: a snapshot of 500, a current value of 1700 and a goal of 1000 give
                    // 1200 >= 1000, so the mission completes.
                    if( valueNow - valueAtMissionStart >= mission.goal )
                    {
                        mission.completed = true;
                        mission.justCompleted = true;
                        
                        SaveMission(i); 
                        
                        string notificationCenterTitleFormat = Localization.instance.Get("MissionNotificationFormat");
                        // The notification title uses the 1-based slot number.
                        string notificationCenterTitle = string.Format(notificationCenterTitleFormat, (i+1));
                     
                        string localizedString = Localization.instance.Get( baseMissionDef.localizeFormatString );
                        
                        // The arguments follow the format order of the definition: goal, stat
                        // name, mode string.
                        string msg = string.Format(localizedString, Utils.FormatNumber(mission.goal), GetStatString(mission.stat), GameFlowController.GetModeString(baseMissionDef.requiredGameMode));
                        
                        unlockManager.AddMissionNotificationToQueue(notificationCenterTitle, msg);
                    }
                }
            }
            
            // MissionsCompleted goes up when the last open mission finishes. Later calls skip
            // everything because the set is now complete, and a higher count moves later
            // selections out of Phase1 and Phase2.
            if(GetMissionsComplete())
            {
                Statistics.GetInstance().RecordAdditive( StatNames.MissionsCompleted, 1 );
                Analytics.LogEventWithValue(Analytics.Event.MissionCompleted, 1);
            }
        }       
    }
    
    /// <summary>
    /// Prefers an override key from statNameOverrides; otherwise it uses the stat's default name.
    /// Either key is passed through Localization.
    /// </summary>
    string GetStatString( StatNames stat ) {
        string statString;
        if( statNameLookup.ContainsKey( stat ) ) {
            statString = Localization.instance.Get(statNameLookup[stat]);
        }
        else {
            statString = Localization.instance.Get(Statistics.StatNamesToString(stat));
        }
        
        return statString;
    }
    
    /// <summary>
    /// Returns false, leaving empty instructions, 0 and false in the outputs, when index is out of
    /// range.
    /// </summary>
    public bool GetMissionInstructions(int index, out string instructions, out float percentage, out bool completed)
    {
        instructions = string.Empty;
        completed = false;
        percentage = 0;
        bool valid = true;
        if( index >= 0 && index < missions.Count )
        {
            completed = missions[index].completed;
            
            Mission mission = missions[index];
            MissionDefinition baseMissionDef = missionList[mission.baseDefinitionIndex];                        
            string localizedString = Localization.instance.Get( baseMissionDef.localizeFormatString );
            

            instructions = string.Format(localizedString, Utils.FormatNumber(mission.goal), GetStatString(mission.stat), GameFlowController.GetModeString(baseMissionDef.requiredGameMode));
 
            string progressFormat = Localization.instance.Get("UnlockProgressFormat");
            
            long valueAtMissionStart = mission.valueAtMissionStart;
            long valueNow = Statistics.GetInstance().GetLong( mission.stat );
            if(completed)
            {
                completed = true;
                percentage = 1.0f;
            }
            else
            {
                // Not clamped: it is 0.25 for a snapshot of 200, a current value of 450 and a goal
                // of 1000. It can go past 1 if the stat has passed the goal before
                // CheckForCompletion runs.
                percentage = (float)(valueNow - valueAtMissionStart) / (float)mission.goal;
            }
            // The progress suffix appears only for open missions whose definition asks for it.
            if(!completed && mission.showProgress)
            {
                instructions += " "+string.Format(progressFormat, Utils.FormatNumber(valueNow - valueAtMissionStart), Utils.FormatNumber(mission.goal));
            }
        } else {
            valid = false;
        }
        return valid;
    }
    
    /// <summary>
    /// Marks a mission complete whatever its stat says and saves it, but queues no notification.
    /// index must be a valid list position.
    /// </summary>
    public void SetMissionComplete(int index)
    {
        missions[index].completed = true;
        missions[index].justCompleted = true;
        SaveMission(index);        
        
        if(GetMissionsComplete())
        {
            Statistics.GetInstance().RecordAdditive( StatNames.MissionsCompleted, 1 );
            Analytics.LogEventWithValue(Analytics.Event.MissionCompleted, 1);
        }
    }

    /// <summary>
    /// Registered with the puzzle in Start and called as each game begins.
    /// </summary>
    void NewGame(Puzzle puzzle)
    {  
        for( int i = 0; i < missions.Count; i++) 
        {
            Mission mission = missions[i];
            MissionDefinition baseMissionDef = missionList[mission.baseDefinitionIndex];
            // Single-game missions take a fresh snapshot each new game, so progress from earlier
            // games does not count. The snapshot is saved, so a reload keeps it.
            if( baseMissionDef.mustBeCompletedInASingleGame )
            {
                mission.valueAtMissionStart = Statistics.GetInstance().GetLong( mission.stat );
                SaveMission(i);
            }
        }
    }
    
    /// <summary>
    /// Runs a completion check at the end of each game, separate from the flag-driven checks in
    /// Update.
    /// </summary>
    void GameOver(Puzzle puzzle)
    {
        CheckForCompletion();
    }
    
    /// <summary>
    /// Returns true only when the list is non-empty and every mission in it is complete.
    /// </summary>
    public bool GetMissionsComplete()
    {
        int completeCount = 0;

        for (int i = 0; i < missions.Count; i++) {
            if (missions[i].completed) {
                completeCount++;
            }
        }

        bool valid = completeCount == missions.Count && missions.Count > 0;
        
        return valid;
    }
    
    /// <summary>
    /// Returns true if any mission has a completion that has not yet been cleared.
    /// </summary>
    public bool GetNewMissionsCompleted()
    {
        bool returnVal = false;
        for (int i = 0; i < missions.Count; i++) {
            if (missions[i].justCompleted) {
                returnVal = true;
            }
        }
        
        return returnVal;
    }
    
    /// <summary>
    /// index must be a valid list position, since nothing here checks the range.
    /// </summary>
    public bool GetMissionJustCompleted( int index )
    {
        return missions[index].justCompleted;
    }
    
    public void ClearMissionJustCompleted( int index )
    {
        missions[index].justCompleted = false;
    }   

    /// <summary>
    /// Marks all three slots invalid first, so a slot that cannot be filled loads as null later.
    /// Each selection sees the missions already chosen, so their types differ. Filling stops at the
    /// first failure, so list positions always match the slots that were written.
    /// </summary>
    public void CreateNewMissions()
    {
        missions.Clear();
        Statistics.GetInstance().Record( StatNames.Mission1Valid, 0 );
        Statistics.GetInstance().Record( StatNames.Mission2Valid, 0 );
        Statistics.GetInstance().Record( StatNames.Mission3Valid, 0 );
        for(int i = 0; i <  MAX_SIMULTANEOUS_MISSIONS; i++)
        {
            Mission newMission = SelectNewMission(missions);
            if( newMission != null ) {
                missions.Add( newMission );
                SaveMission( i );    
            }
            else {
                break;
            }
        }
    }
    
    /// <summary>
    /// All three slots are read before the list is cleared. Until TutorialGamesPlayed is positive
    /// the list stays empty. If slot 1 is empty, every slot is regenerated.
    /// </summary>
    void ReloadMissions() {
        Mission m1 = LoadMission(0);
        Mission m2 = LoadMission(1);
        Mission m3 = LoadMission(2);

        missions.Clear();
        
        if( Statistics.GetInstance().GetLong( StatNames.TutorialGamesPlayed ) > 0 ) {
            if( m1 == null ) {
                CreateNewMissions();
            }
            else {
                missions.Add(m1);
                if( m2 != null ) {
                    missions.Add(m2);
                }
                else {
                    // A slot-2 mission chosen here must differ in type from the slot-1 mission
                    // already in the list.
                    Mission newMission2 = SelectNewMission( missions );
                    if( newMission2 != null ) {
                        missions.Add( newMission2 );
                        // Slot 1 was just added, so the new mission sits at list position 1, which
                        // SaveMission writes to slot 2.
                        SaveMission(1); 
                    }
                }      
                if( m3 != null ) {
                    missions.Add(m3);
                }
                else {
                    // If slot 2 could not be filled, a mission added here sits at list position 1
                    // and is saved to slot 2, the slot SaveMission gives that position.
                    Mission newMission3 = SelectNewMission( missions );
                    if( newMission3 != null ) {
                        missions.Add( newMission3 );
                        SaveMission(missions.Count - 1);                           
                    }
                }           
            }
        }
    }
      
    
    /// <summary>
    /// Writes the mission at list position index into that slot's statistics; 1 and 2 pick slots 2
    /// and 3, and any other index uses slot 1. The enum values are stored as integers, and each
    /// save marks the slot valid and stamps the current time.
    /// </summary>
    void SaveMission(int index) {
        Mission missionToSave = missions[index];
        StatNames baseIndexStat = StatNames.Mission1BaseIndex;
        StatNames statIndexStat = StatNames.Mission1StatIndex;
        StatNames goalStat      = StatNames.Mission1Goal;
        StatNames valueAtBeginStat = StatNames.Mission1ValueAtMissionStart;
        StatNames areaStat  = StatNames.Mission1Area;
        StatNames completeStat  = StatNames.Mission1Completed;
        StatNames validStat  = StatNames.Mission1Valid;
        StatNames timestampStat = StatNames.Mission1Timestamp;
        
        if( index == 1 ) {
            baseIndexStat = StatNames.Mission2BaseIndex;
            statIndexStat = StatNames.Mission2StatIndex;
            goalStat = StatNames.Mission2Goal;
            valueAtBeginStat = StatNames.Mission2ValueAtMissionStart;
            areaStat = StatNames.Mission2Area;
            completeStat = StatNames.Mission2Completed;
            validStat = StatNames.Mission2Valid;
            timestampStat = StatNames.Mission2Timestamp;
        }
        else if( index == 2 )
        {
            baseIndexStat = StatNames.Mission3BaseIndex;
            statIndexStat = StatNames.Mission3StatIndex;
            goalStat = StatNames.Mission3Goal;
            valueAtBeginStat = StatNames.Mission3ValueAtMissionStart;
            areaStat = StatNames.Mission3Area;
            completeStat = StatNames.Mission3Completed;
            validStat = StatNames.Mission3Valid;
            timestampStat = StatNames.Mission3Timestamp;
        } 
        
        Statistics stats = Statistics.GetInstance();
        stats.Record( baseIndexStat, missionToSave.baseDefinitionIndex );
        stats.Record( statIndexStat, (int)missionToSave.stat );
        stats.Record( goalStat, missionToSave.goal );
        stats.Record( valueAtBeginStat, missionToSave.valueAtMissionStart );
        stats.Record( areaStat, (int)missionToSave.requiredArea );
        stats.Record( completeStat, missionToSave.completed ? 1 : 0 );
        stats.Record( validStat, 1 );
        stats.Record( timestampStat, Utils.TimeSinceEpoch() );
    }
    
    /// <summary>
    /// Returns null when the slot is not marked valid, or when a stored base index, area or stat
    /// value is not below the size of its list or enum.
    /// </summary>
    Mission LoadMission(int index) {
        StatNames baseIndexStat = StatNames.Mission1BaseIndex;
        StatNames statIndexStat = StatNames.Mission1StatIndex;
        StatNames goalStat      = StatNames.Mission1Goal;
        StatNames valueAtBeginStat = StatNames.Mission1ValueAtMissionStart;
        StatNames areaStat  = StatNames.Mission1Area;
        StatNames completeStat  = StatNames.Mission1Completed;
        StatNames validStat  = StatNames.Mission1Valid;
        StatNames timestampStat = StatNames.Mission1Timestamp;
        
        if( index == 1 ) {
            baseIndexStat = StatNames.Mission2BaseIndex;
            statIndexStat = StatNames.Mission2StatIndex;
            goalStat = StatNames.Mission2Goal;
            valueAtBeginStat = StatNames.Mission2ValueAtMissionStart;
            areaStat = StatNames.Mission2Area;
            completeStat = StatNames.Mission2Completed;
            validStat = StatNames.Mission2Valid;
            timestampStat = StatNames.Mission2Timestamp;
        }
        else if( index == 2 )
        {
            baseIndexStat = StatNames.Mission3BaseIndex;
            statIndexStat = StatNames.Mission3StatIndex;
            goalStat = StatNames.Mission3Goal;
            valueAtBeginStat = StatNames.Mission3ValueAtMissionStart;
            areaStat = StatNames.Mission3Area;
            completeStat = StatNames.Mission3Completed;
            validStat = StatNames.Mission3Valid;
            timestampStat = StatNames.Mission3Timestamp;
        } 
        
        Statistics stats = Statistics.GetInstance();
        
        Mission mission = null;
        if( stats.GetLong( validStat ) == 1)
        {
            if( stats.GetLong( timestampStat ) == 0 ) {
                stats.Record( timestampStat, Utils.TimeSinceEpoch() );   //for legacy players , we'll set a current timestamp
            }
            long baseIndex = stats.GetLong( baseIndexStat );
            long area = stats.GetLong( areaStat );
            long statIndex = stats.GetLong( statIndexStat );
            // Only upper bounds are checked, against the number of definitions and the number of
            // names in each enum.
            if( baseIndex < missionList.Length && area < System.Enum.GetNames(typeof(LevelSelect.Area)).Length && statIndex < System.Enum.GetNames(typeof(StatNames)).Length ) {
                mission = new Mission();
                mission.baseDefinitionIndex = (int)stats.GetLong( baseIndexStat );
                mission.stat                = (StatNames)stats.GetLong( statIndexStat );
                mission.goal                = stats.GetLong( goalStat );
                mission.valueAtMissionStart = stats.GetLong( valueAtBeginStat );
                mission.requiredArea        = (LevelSelect.Area)stats.GetLong( areaStat );
                mission.completed           = stats.GetLong( completeStat ) == 1;
                // showProgress is not saved; it always comes from the current definition.
                mission.showProgress        = missionList[mission.baseDefinitionIndex].showProgress;
                // justCompleted is not saved either, so a reload never reports a completion again.
                mission.justCompleted       = false;
            }
        }

        return mission;
    }    
    
    /// <summary>
    /// Assigned in Awake and returned by GetInstance.
    /// </summary>
    private static MissionManager instance;
    
    /// <summary>
    /// Set by either statistics callback and cleared by Update before it runs CheckForCompletion.
    /// </summary>
    private bool stateDirty = false;
    /// <summary>
    /// Set by NotifyStatsUpdated and cleared by Update after ReloadMissions.
    /// </summary>
    private bool reloadMissions = false;
    private bool missionsLoaded = false;
    /// <summary>
    /// Recomputed at the start of every SelectNewMission call and used only inside it.
    /// </summary>
    private MissionPhase currentPhase;    
}
