/*
 * Reveals the checkpoint results one by one: each step of the given duration colours the next of
 * up to 35 sprites by how that checkpoint was played, while a label counts up toward the XP total
 * passed to Init. Init copies the session's checkpoint list and spreads any XP above the
 * checkpoints' own sum evenly over them. Update is then called each frame until Finished, and
 * SetActive shows or hides both roots.
 */
using UnityEngine;

public class ResultScreenCheckpointContainer
{
    public ResultScreenCheckpointContainer(Transform _checkpointsRoot, Transform _xpRoot)
    {
        Root = new Transform[2];
        Root[0] = _checkpointsRoot;
        Root[1] = _xpRoot;

        mCheckpointSprites = new UISprite[35];
        // Names run CP01 to CP35, so index i holds checkpoint i+1.
        for(int i = 0; i<35; i++)
        {
            mCheckpointSprites[i] = _checkpointsRoot.FindChild("CP" + 
                string.Format("{0:00}", i+1)).GetComponent<UISprite>();
        }
        mLabelXP = _xpRoot.FindChild("FieldXPGained").GetComponent<UILabel>();
        mLocaLabelXP = _xpRoot.FindChild("LabelXP").GetComponent<UILocaLabel>();

        // Starts reset and hidden; the real duration and XP come from a later Init.
        Init(0.0f, 0);
    }

    #region Fields
    private UISprite[] mCheckpointSprites;
    private UILabel mLabelXP;
    private UILocaLabel mLocaLabelXP;
    #endregion
    #region Properties
    public Transform[] Root { get; private set; }
    public bool Finished { get; private set; }
    #endregion

    private float mTimer;
    private float mDuration;
    private int mCounter;
    private float mXPValue;
    private float mXPGained;
    private CheckPointPerformanceInfo[] mCppis;

    public void Init(float _duration, uint _xpGained)
    {
        mTimer = 0;
        mDuration = _duration;
        mCounter = 0;
        mXPValue = 0;
        mXPGained = _xpGained;

        Finished = false;

        if(GameSessionManager.Instance != null && GameSessionManager.SessionData.CheckpointPerformance != null )
        {
            mCppis = GameSessionManager.SessionData.CheckpointPerformance.ToArray();

            // Total XP gained should be equal to the sum of all checkpoint XP earned unless a 
            // player-ranking bonus was applied.
            float xpSum = SumXP(mCppis.Length-1);
            // Example: three checkpoints worth 20 sum to 60; with 90 gained each gets 10 more.
            // With no checkpoints the loop does not run.
            if (_xpGained > xpSum)
            {
                for (int i = 0; i < mCppis.Length; ++i)
                {
                    // We spread the bonus amongst the different checkpoints earned.
                    mCppis[i].XPValue += (_xpGained - xpSum) / mCppis.Length;
                }
            }
        }
        SetActive(false);
    }

    public void Update()
    {
        if(Finished == false)
        {
            if(mTimer == 0 && mCounter == 0)
            {
                mLabelXP.gameObject.SetActiveRecursively(true);
                mLocaLabelXP.gameObject.SetActiveRecursively(true);
            }

            // When a step's time runs out, the next checkpoint is completed: its sprite is
            // coloured and shown, and the label jumps to the XP of all checkpoints so far. The
            // timer keeps its overshoot so steps stay on schedule.
            if(mTimer > mDuration)
            {
                ++mCounter;
                if(mCounter >= mCppis.Length)
                {
                    mTimer = 0;
                    Finished = true;
                }
                else
                {
                    mTimer -= mDuration;
                }

                // With no checkpoint recorded there is no sprite to show; the label snaps to the
                // total below.
                if(mCppis.Length > 0)
                {
                    mCheckpointSprites[mCounter-1].color = GetColor(mCppis[mCounter-1]);
                    mCheckpointSprites[mCounter - 1].gameObject.SetActiveRecursively(true);
                    mXPValue = SumXP(mCounter-1);
                }

                AudioController.Play("experience", AudioHolder.AudioHolderTransform);
            }

            // Between steps, adds a share of the pending checkpoint's XP scaled by how far the
            // current step has run.
            if (mCounter < mCppis.Length)
            {
                mXPValue += (mCppis[mCounter].XPValue) * mTimer / mDuration;
            }
            
            // Never shows more than the total, and snaps to it exactly once finished.
            if(mXPValue > mXPGained + float.Epsilon)
            {
                mXPValue = mXPGained;
            }
            else if(Finished == true && mXPValue != mXPGained)
            {
                mXPValue = mXPGained;
            }

            mLabelXP.text = string.Format("{0:0}", mXPValue);
            mTimer += Time.deltaTime;
        }
    }
    
    public void SetActive(bool _active)
    {
        foreach(Transform root in Root)
        {
            root.gameObject.SetActiveRecursively(_active);
        }
    }

    /// <summary>
    /// Sums XPValue for indices 0 through _index inclusive; -1 gives 0.
    /// </summary>
    private float SumXP(int _index)
    {
        float sum = 0;
        for (int i = 0; i <= _index; ++i)
        {
            sum += mCppis[i].XPValue;
        }
        return sum;
    }


    private Color GetColor(CheckPointPerformanceInfo _cppi)
    {
        // Only a correct shape is coloured by its timing; any other card event, or a timing
        // outside the three listed, gets the wrong colour. Alpha is forced to 1.
        Color color = Color.white;
        if(_cppi.CardEvent == CardController.CardEvent.CorrectShape)
        {
            switch(_cppi.Timing)
            {
                case Checkpoint.PositionTiming.Good:
                    color = Props.CARD_PLAYED_NOTIF_COLOR_BAD;
                    break;
                case Checkpoint.PositionTiming.VeryGood:
                    color = Props.CARD_PLAYED_NOTIF_COLOR_GOOD;
                    break;
                case Checkpoint.PositionTiming.Perfect:
                    color = Props.CARD_PLAYED_NOTIF_COLOR_PERFECT;
                    break;
                default:
                    color = Props.CARD_PLAYED_NOTIF_COLOR_WRONG;
                    break;
            }
        }
        else
        {
            color = Props.CARD_PLAYED_NOTIF_COLOR_WRONG;
        }

        color.a = 1;
        return color;
    }
}
