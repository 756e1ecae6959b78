/*
 * Tracks achievement progress and resends completed achievements until the back end acknowledges
 * them. Awake seeds a zero percentage for each database entry. LoadLocalAchievements must run
 * before any method that reads the saved map, because mSavedAchievements is only assigned there.
 * RegisterAchievement only ever raises progress, and at 1.0 or more it sends through
 * CommunicationManager and queues the info with a timer. Update counts the timers down and resends
 * on expiry, until OnReportAchievementCorrectly clears the flag and removes the entry.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementManager : MonoBehaviour
{   
    public static AchievementManager Instance { get; private set; }
    public Dictionary<int, float> AchievementPercentages { get; private set; }    
    
    public void Awake()
    {
        Instance = this;
        AchievementPercentages = new Dictionary<int, float>();
        foreach (AchievementData data in AchievementDatabase.Achievements)
        {
            // Gives every database type a key, so readers of AchievementPercentages find a value
            // before anything is loaded or registered.
            AchievementPercentages[(int)data.Type] = 0.0f;
        }

        mReportingQueue = new Dictionary<AchievementInfo, float>();
    }

    public void LoadLocalAchievements()
    {
        mSavedAchievements = GameProgressManager.Instance.GetAccomplishedAchievements();
        foreach (AchievementInfo achievement in mSavedAchievements.Values)
        {
            // Saved values overwrite the zero defaults; a saved type missing from the database is
            // added as a new key.
            AchievementPercentages[(int)achievement.Type] = achievement.Percentage;
        }
    }

    public void Reset()
    {
        AchievementPercentages = new Dictionary<int, float>();
        foreach (AchievementData data in AchievementDatabase.Achievements)
        {
            AchievementPercentages[(int)data.Type] = 0.0f;
        }
        
        mReportingQueue = new Dictionary<AchievementInfo, float>();
        // Clears local state here, then asks the back end to reset its copy as well.
        mSavedAchievements.Clear();
        ResetAchievements();
    }

    public void RegisterAchievement(AchievementType _type, float _percentage)
    {
        bool firstTime = !mSavedAchievements.ContainsKey((int)_type); 
        
        if (firstTime)
        {
            mSavedAchievements[(int)_type] = new AchievementInfo() { Type = _type, ToBeReported = true, Percentage = _percentage};

            AchievementPercentages[(int)_type] = _percentage;
            // Only completed achievements are sent right away; partial progress is stored with
            // ToBeReported set and goes out later through SubmitCachedAchievements.
            if (_percentage >= 1.0f)
            {
                SendAchievement(_type, _percentage);
            }
        }
        else
        {
            AchievementInfo achievement = mSavedAchievements[(int)_type];
            // Equal or lower values are ignored, so progress never drops and repeating a value
            // never resends. For example, saved 0.5 then 0.3 does nothing, while 1.0 updates the
            // value and sends.
            if (achievement.Percentage < _percentage)
            {
                achievement.Percentage = _percentage;
                AchievementPercentages[(int)_type] = _percentage;
                
                achievement.ToBeReported = true;
                if (_percentage >= 1.0f)
                {
                    SendAchievement(_type, _percentage);
                }
            }
        }
    }

    public void SubmitCachedAchievements()
    {
        foreach (AchievementInfo achievement in mSavedAchievements.Values)
        {
            // Skips entries already queued, since Update is already resending those; partial
            // achievements sent here also enter the resend queue.
            if (achievement.ToBeReported && !mReportingQueue.ContainsKey(achievement))
            {
                    SendAchievement(achievement.Type, achievement.Percentage);
            }
        }
    }

    public void OnReportAchievementCorrectly(string _id)
    {
        AchievementType type = Data.Achievements.Get(_id).Type;
        
        // The Dictionary indexer throws if this type was never saved.
        AchievementInfo achievement = mSavedAchievements[(int) type];
        achievement.ToBeReported = false;
        // The queue is keyed by the same AchievementInfo object held in mSavedAchievements;
        // AchievementInfo does not override equality, so lookups match by reference.
        if (mReportingQueue.ContainsKey(achievement))
        {
            mReportingQueue.Remove(achievement);
        }
    }


    private void SendAchievement(AchievementType _type, float _percentage)
    {
        // Callers store the info in mSavedAchievements before calling, so this lookup finds it.
        AchievementInfo info = mSavedAchievements[(int) _type];
        if (!mReportingQueue.ContainsKey(info))
        {
            // When the info is already queued its timer is left alone, so a resend triggered from
            // Update keeps the timer Update has just reset.
            mReportingQueue.Add(info, RESEND_ACHIEVEMENT_TIMEOUT);
        }
        // send achievement
        CommunicationManager.Instance.SendAchievement(_type, _percentage);
    }

    
    public void Update()
    {
        if (mReportingQueue.Count > 0)
        {
            // Copies the keys first because assigning values while enumerating the dictionary's
            // Keys would invalidate the enumerator.
            List<AchievementInfo> all_achievements = new List<AchievementInfo>(mReportingQueue.Keys);
            
            foreach (AchievementInfo achievement in all_achievements)
            {
                // Example: starting at 2.0 at 60 frames per second, the timer reaches zero after
                // about 120 frames, is set back to 2.0, and the achievement is sent again.
                mReportingQueue[achievement] -= Time.deltaTime;
                if (mReportingQueue[achievement] <= 0.0f)
                {
                    mReportingQueue[achievement] = RESEND_ACHIEVEMENT_TIMEOUT;
                    SendAchievement(achievement.Type, achievement.Percentage);
                }
            }
        }
    }

    public List<AchievementInfo> GetCacheInfo()
    {
        // A new list, but it holds the same AchievementInfo objects, so changes made through it
        // affect the manager.
        List<AchievementInfo> infos = new List<AchievementInfo>();
        foreach (AchievementInfo info in mSavedAchievements.Values)
        {
            infos.Add(info);
        }
        return infos;
    }

    public float GetAchievementPercentage(AchievementType _type)
    {
        float percentage = 0.0f;
        // Reads the saved map rather than AchievementPercentages; unsaved types give 0, and stored
        // values above 1 are capped at 1.
        if (mSavedAchievements.ContainsKey((int) _type))
        {
            percentage = mSavedAchievements[(int) _type].Percentage;
            if (percentage > 1.0f)
            {
                percentage = 1.0f;
            }
        }
        return percentage;
    }

    #region Back-end Methods

    private void ResetAchievements()
    {
        CommunicationManager.Instance.ResetAchievements();
    }
    #endregion

    /// <summary>
    /// Seconds between resends of an unacknowledged achievement.
    /// </summary>
    private const float RESEND_ACHIEVEMENT_TIMEOUT = 2.0f;
    /// <summary>
    /// Keyed by (int)AchievementType.
    /// </summary>
    private Dictionary<int, AchievementInfo>    mSavedAchievements;

    /// <summary>
    /// Pending reports mapped to the seconds left until the next resend.
    /// </summary>
    private Dictionary<AchievementInfo, float>  mReportingQueue;
}
