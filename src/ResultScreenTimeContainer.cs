/*
 * Runs the race-time part of the results screen as a timed state machine. Init records the medal
 * counts and the first-medal achievement at once, fills in labels and target times, and arms the
 * sequence. Update then reveals the achieved time and checks for a new track best. It steps
 * through bronze, silver and gold, and each phase waits a quarter of the duration before awarding
 * a medal that was not already held. Newly earned medals produce reward cards through the
 * ResultsScreen, the gold phase also updates the all-golds achievement, and Finished turns true
 * after gold.
 */
using UnityEngine;

public class ResultScreenTimeContainer
{
    public ResultScreenTimeContainer(Transform _root, ResultsScreen _screen)
    {
        mScreen = _screen;

        Root = _root;
        mYourTime = _root.FindChild("YourTime/FieldYourTime").GetComponent<UILabel>();
        mBestTime = _root.FindChild("BestTimeEver/FieldBestTime").GetComponent<UILabel>();
        mTargetTimesTransform = _root.FindChild("TargetTimes");
        mTargetTimes = new TargetTimes(mTargetTimesTransform, Props.COLOR_FONT_WHITE, Props.COLOR_FONT_YELLOW);
        mBoxAnimation = _root.animation;

        mDuration = 0;
        mBestTimeValue = 0;
        mAchievedTimeValue = 0;
        mTimer = 0;
        // The constructor leaves the state Idle, in which Update shows the box but never advances,
        // so Init must arm the sequence with YourTime.
        mAnimationState = AniState.Idle;
        Finished = false;
        SetActive(false);
    }

    #region Fields
    private ResultsScreen mScreen;

    private UILabel mYourTime;
    private UILabel mBestTime;
    private TargetTimes mTargetTimes;
    private Transform mTargetTimesTransform;
    private Animation mBoxAnimation;
    #endregion
    #region Properties
    public Transform Root { get; private set; }
    public bool Finished { get; private set; }
    #endregion

    /// <summary>
    /// Phases run in the declared order, YourTime then Bronze, Silver, Gold and back to Idle.
    /// </summary>
    private enum AniState { Idle, YourTime, Bronze, Silver, Gold };
    private AniState mAnimationState;
    private float mTimer;
    private float mDuration;
    private float mBestTimeValue;
    private float mAchievedTimeValue;
    private TrackType mTrack;

    public void Init(float _duration, float _bestTime, float _achievedTime, TrackType _track)
    {
        mYourTime.text = Format.RaceTimes(0);
        mBestTime.text = Format.RaceTimes(_bestTime);
        mTargetTimes.SetTimes(Data.Tracks.Get(_track).TrackMedalTimes, _bestTime);

        // The else-if chain counts only the first medal it matches, using <= so a time equal to
        // the target still counts. These counters rise on every Init call.
        if(_achievedTime <= mTargetTimes.GoldTime)
        {
            ++GameProgressManager.Instance.NumberOfGoldMedalsWon;
        }
        else if(_achievedTime <= mTargetTimes.SilverTime)
        {
            ++GameProgressManager.Instance.NumberOfSilverMedalsWon;
        }
        else if(_achievedTime <= mTargetTimes.BronzeTime)
        {
            ++GameProgressManager.Instance.NumberOfBronzeMedalsWon;
        }

        if (_achievedTime <= mTargetTimes.BronzeTime)
        {
            AchievementManager.Instance.RegisterAchievement(AchievementType.WinFirstMedal, 1);
        }

        mDuration = _duration;
        mBestTimeValue = _bestTime;
        mAchievedTimeValue = _achievedTime;
        mTimer = 0;
        mTrack = _track;
        mAnimationState = AniState.YourTime;
        Finished = false;
        SetActive(false);
    }

    public void Update()
    {
        if(Finished == false)
        {
            // Every phase switch resets mTimer before the increment at the end of Update, so zero
            // is seen only on the first call after Init and the box opens once. The time label
            // starts hidden until the YourTime phase.
            if (mTimer == 0)
            {
                SetActive(true);
                mYourTime.alpha = 0;
                mBoxAnimation.Play("TransitionOn");
            }

            switch(mAnimationState)
            {
                case AniState.Idle:
                    break;
                case AniState.YourTime:
                    {
                        // Each waited phase takes a quarter of mDuration, so four waited phases
                        // span about the full duration, and skipped phases shorten it.
                        if (mTimer >= mDuration / 4.0f)
                        {
                            // Truncates to hundredths, so 83.457 becomes 83.45, and this truncated
                            // value is what goes to the best-time check and the labels.
                            float time = Mathf.Floor(mAchievedTimeValue * 100) / 100.0f;
                            mYourTime.text = Format.RaceTimes(time);
                            mYourTime.alpha = 1;

                            // On a new best, mBestTimeValue is updated so the later medal phases
                            // judge medals by this race's time.
                            if (GameProgressManager.Instance.TryNewBestTrackTime(mTrack, time) == true)
                            {
                                mBestTimeValue = time;
                                mBestTime.text = Format.RaceTimes(time);
                            }
                            mAnimationState = AniState.Bronze;
                            mTimer = 0;
                        }
                    }
                    break;
                case AniState.Bronze:
                    {
                        // A medal already held, or a race slower than the target, skips the phase
                        // in the same frame without the quarter wait.
                        if(mTargetTimes.BronzeAchieved == true || mAchievedTimeValue > mTargetTimes.BronzeTime)
                        {
                            mAnimationState = AniState.Silver;
                            // The shared mTimer is reset per phase; the increment at the end of
                            // Update counts each phase's time.
                            mTimer = 0;
                        }
                        else
                        {
                            if(mTimer >= mDuration / 4.0f)
                            {
                                mAnimationState = AniState.Silver;
                                mTimer = 0;

                                // A card is granted only when AdjustMedal returns true for the
                                // current best time.
                                if (mTargetTimes.AdjustMedal(mBestTimeValue, MedalType.Bronze) == true)
                                {
                                    mScreen.GainCard(ResultsScreen.RewardReason.BronzeAchieved);
                                }
                            }
                        }
                    }
                    break;
                case AniState.Silver:
                    {
                        // Same rule as the bronze phase, applied to the silver target.
                        if (mTargetTimes.SilverAchieved == true || mAchievedTimeValue > mTargetTimes.SilverTime)
                        {
                            mAnimationState = AniState.Gold;
                            mTimer = 0;
                        }
                        else
                        {
                            if (mTimer >= mDuration / 4.0f)
                            {
                                mAnimationState = AniState.Gold;
                                mTimer = 0;

                                if(mTargetTimes.AdjustMedal(mBestTimeValue, MedalType.Silver) == true)
                                {
                                    mScreen.GainCard(ResultsScreen.RewardReason.SilverAchieved);
                                }
                            }
                        }
                    }
                    break;
                case AniState.Gold:
                    {
                        // Both branches end the sequence with the swipe sound, but only the waited
                        // branch can grant the gold card and refresh the all-golds achievement.
                        if (mTargetTimes.GoldAchieved == true || mAchievedTimeValue > mTargetTimes.GoldTime)
                        {
                            AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
                            mAnimationState = AniState.Idle;
                            Finished = true;
                            mTimer = 0;
                        }
                        else
                        {
                            if (mTimer >= mDuration / 4.0f)
                            {
                                AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
                                mAnimationState = AniState.Idle;
                                Finished = true;
                                mTimer = 0;

                                
                                if (mTargetTimes.AdjustMedal(mBestTimeValue, MedalType.Gold) == true)
                                {
                                    mScreen.GainCard(ResultsScreen.RewardReason.GoldAchieved);
                                }
                                float goldTime = 0;
                                int numGoldTimes = 0;
                                int numTracks = Data.Tracks.DataCount;
                                // Walks track indices 0 to DataCount-1 as TrackType values and
                                // counts tracks whose best time is within their gold time. Tracks
                                // without a gold entry are not counted.
                                for (int i = 0; i < numTracks; ++i)
                                {
                                    if (Data.Tracks.GetTrackMedalTimes((TrackType)i).TryGetValue(MedalType.Gold, out goldTime))
                                    {
                                        if (GameProgressManager.Instance.GetTrackBestTimeAchieved((TrackType)i) <= goldTime)
                                        {
                                            ++numGoldTimes;
                                        }
                                    }
                                }

                                // Reported as a fraction, so golds on 3 of 12 tracks give 0.25.
                                AchievementManager.Instance.RegisterAchievement(AchievementType.GoldMedalInEachRace, (float)numGoldTimes / (float)numTracks);
                            }
                        }

                    }
                    break;
                default:
                    break;
            }
            mTimer += Time.deltaTime;
        }
    }

    public void SetActive(bool _active)
    {
        Root.gameObject.SetActiveRecursively(_active);
    }
}
