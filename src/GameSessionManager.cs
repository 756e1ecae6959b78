/*
 * Holds the state of one race session in a GameSessionData object and drives the sequence that
 * leads up to the race start. One persistent manager instance exposes that data through static
 * accessors, and InitGameSession must create the data before anything reads SessionData. While the
 * game scene is loaded and the race has not started, Update first waits out a camera-approach
 * delay, then runs the start countdown, and finally switches to Race and calls
 * World.Inst.StartRace. During the race, UpdateGamePlay adds frame time in milliseconds to
 * SessionDuration and RegisterSegmentTime splits that total into segments. RaceFinished then moves
 * to End, grants achievements and opens the results screen.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain per-session record, replaced as a whole by InitGameSession, so no value carries over from
/// one session to the next.
/// </summary>
public class GameSessionData
{
    public GameSessionManager.GameplayState CurrentGameplayState { get; set; }

    public int CurrentEnergy { get; set; }

    public bool RaceStarted { get; set; }

    public bool RaceFinished { get; set; }

    public float SessionDuration { get; set; }

    public float StartCountdown { get; set; }

    /// <summary>
    /// Each entry is the length of one segment in milliseconds, not a running total;
    /// RegisterSegmentTime appends them.
    /// </summary>
    public List<float> SegmentTimes { get; set; }

    public CardData[] CardsSelected { get; set; }

    public TrackType CurrentTrack { get; set; }

    public float GainedXP { get; set; }

    public List<CheckPointPerformanceInfo> CheckpointPerformance { get; set; }

    /// <summary>
    /// Both timing flags begin true in ResetGameSessionData and are read only in RaceFinished, so
    /// they stay true unless other code clears them during the race.
    /// </summary>
    public bool OnlyPerfectTimings { get; set; }

    public bool OnlyPerfectOrGoodTimings { get; set; }
}

public class GameSessionManager : MonoBehaviour
{
    public enum GameplayState
    {
        Pre,
        Start,
        Race,
        End
    }

    /// <summary>
    /// Set in Awake, so if more than one manager wakes, the last one wins.
    /// </summary>
    private static GameSessionManager sInstance;

    /// <summary>
    /// Seconds the visible countdown runs once it starts; its value is mirrored into
    /// SessionData.StartCountdown.
    /// </summary>
    private float LengthOfStartSequence = 4f;
    /// <summary>
    /// Seconds Update waits, while the camera approaches the start position, before the countdown
    /// begins.
    /// </summary>
    private float TimeUntilStartCountdownBegins = 3f;
    private float mStartTimeout;
    private bool mStartTimeoutCountdown = false;

    private float mWaitToStartCountdownTimeout;

    private bool DisableStartSequence = false;

    private GameSessionData mSessionData;

    public static GameSessionManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    /// <summary>
    /// Goes through Instance, so it fails before Awake has run, and it returns null until
    /// InitGameSession has created the data.
    /// </summary>
    public static GameSessionData SessionData
    {
        get
        {
            return Instance.mSessionData;
        }
    }

    public float RaceTime
    {
        get
        {
            return SessionData.SessionDuration;
        }
    }

    public TrackType CurrentTrack
    {
        get {
            return SessionData.CurrentTrack;
        }
    }

    void Awake()
    {
        // Configuration
        sInstance = this;

        // Set to end of countdown in runtime if countdown is to be bypassed
        mStartTimeout = DisableStartSequence ? 0 : LengthOfStartSequence;
        mWaitToStartCountdownTimeout = DisableStartSequence ? 0 : TimeUntilStartCountdownBegins;
        mStartTimeoutCountdown = false;
        
        // Registers this object with the loader's destroy list, while DontDestroyOnLoad below
        // keeps it alive across other scene loads.
        Loader.GameLoadSceneObjectsToDestroy.Add(gameObject);
        
        // Game Session Objects will always be present
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
    }

    public static void ResetGameSessionData()
    {
        // Resets the race fields only; CurrentGameplayState, CurrentTrack, CardsSelected, GainedXP
        // and StartCountdown keep their values.
        SessionData.CurrentEnergy = 5;
        SessionData.RaceStarted = false;
        SessionData.RaceFinished = false;
        SessionData.SegmentTimes = new List<float>();
        SessionData.CheckpointPerformance = new List<CheckPointPerformanceInfo>();
        SessionData.SessionDuration = 0;
        SessionData.OnlyPerfectTimings = true;
        SessionData.OnlyPerfectOrGoodTimings = true;
    }

    public static void InitGameSession(GameplayState _mode, TrackType _track)
    {
        // A fresh object must exist before ResetGameSessionData runs, because that method writes
        // through SessionData.
        Instance.mSessionData = new GameSessionData();
        ResetGameSessionData();
        SessionData.CurrentGameplayState = _mode;
        SessionData.SessionDuration = 0f;
        SessionData.CurrentTrack = _track;
    }

    public static void RetryGameSession()
    {
    }

    public static void ContinueGameSession()
    {
    }

    public bool IsRacing
    {
        get
        {
            return SessionData.CurrentGameplayState == GameplayState.Race;
        }
    }

    public GameplayState State 
    {
        get
        {
            return SessionData.CurrentGameplayState;
        }
    }

    /// <summary>
    /// The new segment is the time since the last registration. For example, with SessionDuration
    /// 45000 and existing segments [20000, 15000], the total is 35000 and 10000 is appended.
    /// </summary>
    public void RegisterSegmentTime()
    {
        float totalTime = 0f;
        foreach (float segment in Instance.mSessionData.SegmentTimes)
        {
            totalTime += segment;
        }

        Instance.mSessionData.SegmentTimes.Add(Instance.mSessionData.SessionDuration - totalTime);
    }

    public void PrintSegmentTimes()
    {
        string text = string.Empty;
        float totalTime = 0f;
        int index = 0;
        foreach (float segment in Instance.mSessionData.SegmentTimes)
        {
            // Segments are stored in milliseconds, so dividing by 1000 gives seconds, for example
            // 12500 becomes 12.5s.
            text += ++index + ". Segment: " + segment/1000 + "s" + Environment.NewLine;
            totalTime += segment;
        }

        text += "Total: " + totalTime / 1000 + "s";
    }

    public void RaceFinished()
    {
        PrintSegmentTimes();

        // Setting End makes IsRacing false, which stops UpdateGamePlay from adding more time.
        mSessionData.CurrentGameplayState = GameSessionManager.GameplayState.End;
        mSessionData.RaceFinished = true;

        if (SessionData.OnlyPerfectTimings)
        {
            AchievementManager.Instance.RegisterAchievement(AchievementType.WinRaceWithOnlyPerfectTimings, 1.0f);
        }

        if (SessionData.OnlyPerfectOrGoodTimings)
        {
            AchievementManager.Instance.RegisterAchievement(AchievementType.WinRaceWithOnlyGoodOrPerfectTimings, 1.0f);
        }

        // Counted only here, so only races that reach the finish are counted.
        GameProgressManager.Instance.NumberOfRalliesRaced++;

        // Go to results                      
        ScreenManager.Instance.ExitAllScreens();
        ScreenManager.Instance.OpenScreen("ResultsScreen");

        AudioController.PlayMusic("Menu");          
    }

    public void Update()
    {
        if (Loader.sInGameScene)
        {
            // The whole pre-race sequence runs only until RaceStarted is set; after that, Update
            // does nothing.
            if (!SessionData.RaceStarted)
            {
                // While paused, neither timer advances, so the countdown resumes where it stopped.
                if (World.Inst != null && World.Inst.GamePaused)
                {
                    return;
                }

                if (!mStartTimeoutCountdown)
                {
                    mWaitToStartCountdownTimeout -= Time.deltaTime;
                }

                // Wait for camera to do the approach to the start-position
                if (!mStartTimeoutCountdown && mWaitToStartCountdownTimeout <= 0)
                {
                    // The flag flips once, so the camera animation speed is set only on the first
                    // frame after the wait ends.
                    mStartTimeoutCountdown = true;                    
                    CameraController cameraController =  GameObject.Find("CameraController").GetComponent<CameraController>();
                    if (cameraController != null)
                    {
                        cameraController.m_raceStartCamera.animation[cameraController.m_raceStartCamera.animation.clip.name].speed = 1f;
                    }
                }

                if (mStartTimeoutCountdown)
                {
                    mStartTimeout -= Time.deltaTime;
                    // Published so StartCountdown can drive the start lights from this value.
                    SessionData.StartCountdown = mStartTimeout;
                }

                

                // With DisableStartSequence, mStartTimeout begins at 0, so the race starts on the
                // first unpaused frame without waiting for the countdown flag.
                if (mStartTimeout <= 0)
                {
                    SessionData.RaceStarted = true;
                    SessionData.CurrentGameplayState = GameplayState.Race;
                    World.Inst.StartRace();
                    mStartTimeoutCountdown = false;
                }
            }
            
        }
    }

    public void UpdateGamePlay()
    {
        // Adds time only in the Race state, and nothing in this class calls it, so the caller
        // decides which frames count.
        if (IsRacing)
        {
            TimeSpan elapsedTime = TimeSpan.FromSeconds(Time.deltaTime);
            // Adds the frame's time in milliseconds, fractions included.
            SessionData.SessionDuration += (float) elapsedTime.TotalMilliseconds;
        }
    }
}
