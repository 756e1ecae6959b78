/*
 * Counts the XP earned in a race into the player's progress over a set time. Once the panel's
 * TransitionOn clip has ended, each Update turns a frame's share of the gained XP into whole
 * points and hands them to GameProgressManager.TryLevelUp. It grants reward cards through the
 * ResultsScreen on level-ups and on crossing each multiple of 100 XP, then refreshes the progress
 * bar. Finished turns true once the time is up and no XP is left.
 */
using UnityEngine;

public class ResultScreenProgressContainer
{
    public ResultScreenProgressContainer(Transform _root, ResultsScreen _screen)
    {
        Root = _root;
        mScreen = _screen;

        mAnimation = _root.animation;
        UISlider uiSlider = _root.transform.FindChild("PlayerProgressBar").GetComponent<UISlider>();
        mProgressBar = new UIPlayerProgressBar(uiSlider.gameObject);

        Init(0, 0);
    }

    private Animation mAnimation;
    private UIPlayerProgressBar mProgressBar;

    private uint mValueXPGained;
    private float mDeltaXP;
    private uint mXPLeft;
    private float mTimer;
    private float mDuration;
    private ResultsScreen mScreen;
    
    #region Properties
    public Transform Root { get; private set; }
    public bool Finished { get; private set; }
    #endregion


    public void Init(float _duration, uint _xpGained)
    {
        mValueXPGained = _xpGained;
        mDeltaXP = 0;
        mXPLeft = _xpGained;

        mTimer = 0;
        mDuration = _duration;
        Finished = false;
        SetActive(false);
    }

    public void Update()
    {
        if (Finished == false)
        {
            // mTimer is zero only on the first Update after Init, so the panel is shown and its
            // clip started once.
            if (mTimer == 0)
            {
                SetActive(true);

                mAnimation.Play("TransitionOn");
            }

            mTimer += Time.deltaTime;

            if (!mAnimation.isPlaying)
            {
                // Fractions accumulate in mDeltaXP, capped by what is left. For example, 100 XP
                // over 2 s with 0.016 s frames adds 0.8 per frame, so the second frame reaches
                // 1.6, awards 1 point and carries 0.6.
                mDeltaXP += Mathf.Min(Time.deltaTime / mDuration * (float)mValueXPGained, mXPLeft);        

                uint discreteExpPoints = (uint)Mathf.FloorToInt(mDeltaXP);
                if (discreteExpPoints > 0)
                {
                    AudioController.Play("experience", AudioHolder.AudioHolderTransform);

                    uint deltaExp;
                    uint previousExp = GameProgressManager.Instance.PlayerExp;
                    bool didLevelUp = false;
                    if (GameProgressManager.Instance.TryLevelUp(discreteExpPoints, out deltaExp))
                    {
                        AudioController.Play("levelup", AudioHolder.AudioHolderTransform);
                        mScreen.GainCard(ResultsScreen.RewardReason.LevelUp);
                        didLevelUp = true;
                    }

                    // Integer division by 100 compares the hundreds before and after the award:
                    // going from 195 to 205 gives 1 < 2, so a HundredXP card is granted, with
                    // didLevelUp passed along.
                    if (Mathf.FloorToInt((float)(previousExp / 100u)) < Mathf.FloorToInt((float)(GameProgressManager.Instance.PlayerExp / 100u)))
                    {
                        mScreen.GainCard(ResultsScreen.RewardReason.HundredXP, didLevelUp);
                    }

                    mDeltaXP -= (float)discreteExpPoints;
                    mXPLeft -= discreteExpPoints;

                    mProgressBar.UpdateProgressBar();
                }
            }

            // Both conditions are needed, so the panel stays unfinished until every gained point
            // has been handed out, even after the duration has passed.
            if (mTimer >= mDuration && mXPLeft == 0)
            {
                Finished = true;
                mTimer = 0;

                AchievementManager.Instance.RegisterAchievement(AchievementType.UnlockAllCardSlots,
                        Mathf.Clamp01((float)GameProgressManager.Instance.PlayerExp / Data.PlayerProgressSteps.GetPlayerExp((uint)(Data.PlayerProgressSteps.GetLevelSlotUnlock(6) - 1))));
            }
        }
    }

    public void SetActive(bool _active)
    {
        Root.gameObject.SetActiveRecursively(_active);
    }
}
