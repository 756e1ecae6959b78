/*
 * Plays the results headline and its two detail panels in sequence. Init writes the track name and
 * flag and hides the root. Update then counts a timer down from the duration, starting the
 * headline on the first call and the Speed and Timing panels as the timer crosses four-fifths and
 * three-fifths. Finished turns true once none of the three clips is playing.
 */
using UnityEngine;

public class ResultScreenTitleContainer
{
    public ResultScreenTitleContainer(Transform _root)
    {
        Root = _root;
        mSpriteFlag = _root.FindChild("Headline/Flag").GetComponent<UISprite>();
        mLabelHeadline = _root.FindChild("Headline/FieldHeadline").GetComponent<UILabel>();
        mHeadlineAni = _root.FindChild("Headline").GetComponent<Animation>();
        mSpeedAni = _root.FindChild("Speed").GetComponent<Animation>();
        mTimingAni = _root.FindChild("Timing").GetComponent<Animation>();
        mAnchors = _root.GetComponentsInChildren<UIExtAnchor>();

        // Fills the labels with a default track and hides the root until Init is called with real
        // values.
        Init(TrackType.Monaco, 0.0f);
    }

    #region Fields
    private UISprite mSpriteFlag;
    private UILabel mLabelHeadline;
    private Animation mHeadlineAni;
    private Animation mSpeedAni;
    private Animation mTimingAni;
    private UIExtAnchor[] mAnchors;
    #endregion
    #region Properties
    public bool Finished { get; private set; }
    public Transform Root { get; private set; }
    #endregion

    private float mTimer;
    private float mLastTimer;
    private float mDuration;

    public void Init(TrackType _track, float _duration)
    {
        mLabelHeadline.text = Loca.Get(Data.Tracks.Get(_track).Name).ToUpper() + " " +
            Loca.Get("MENU_RESULTS_Results");
        mSpriteFlag.spriteName = Data.Tracks.Get(_track).FlagSprite;
        mDuration = _duration;
        mTimer = _duration;
        mLastTimer = _duration;
        Finished = false;
        SetActive(false);
    }

    public void Update()
    {
        if(Finished == false)
        {
            mLastTimer = mTimer;
            mTimer -= Time.deltaTime;

            // mLastTimer equals mDuration only on the first Update after Init, before any frame
            // time has been taken off.
            if(mLastTimer == mDuration)
            {
                mHeadlineAni.gameObject.SetActiveRecursively(true);
                mHeadlineAni.Play("TransitionOn");
            }

            // Comparing the last and current values fires each panel on the one frame its
            // threshold is crossed. With a 5 s duration, Speed starts once 1 s has elapsed and
            // Timing at 2 s.
            if(mLastTimer > mDuration * 4.0f / 5.0f && mTimer <= mDuration * 4.0f / 5.0f)
            {
                mSpeedAni.gameObject.SetActiveRecursively(true);
                mSpeedAni.Play("TransitionOn");
            }

            if(mLastTimer > mDuration * 3.0f / 5.0f && mTimer <= mDuration * 3.0f / 5.0f)
            {
                mTimingAni.gameObject.SetActiveRecursively(true);
                mTimingAni.Play("TransitionOn");
            }

            if(mSpeedAni.isPlaying == false && mTimingAni.isPlaying == false && mHeadlineAni.isPlaying == false)
            {
                Finished = true;
            }
            else if(mSpeedAni.isPlaying || mTimingAni.isPlaying)
            {
                // While Speed or Timing animates, every anchor is re-applied each frame.
                foreach(var anchor in mAnchors)
                {
                    anchor.AnchorTheObject();
                }
            }
        }
    }

    public void SetActive(bool _active)
    {
        Root.gameObject.SetActiveRecursively(_active);
    }
}
