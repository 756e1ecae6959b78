/*
 * Drives one track card on the rally selection menu. The constructor caches the card's child
 * widgets by name, builds a TargetTimes for its medal panel and prepares a two-emitter particle
 * effect under a child named Particles. SetTrack fills the card from Data.Tracks for a track type.
 * It either unlocks the card, by comparing enum order with the last unlocked track, or locks it
 * with an unlock or coming-soon message. SetupTutorialButton reuses that path for Monaco and then
 * overrides fields. PlayParticles arms a timer, and UpdateParticles must then run each frame to
 * move both emitters around the card's border until the timer runs out.
 */
using UnityEngine;

public class TrackButton
{
    /// <summary>
    /// Length in seconds of the border effect; UpdateParticles splits it into four legs of 0.225 s
    /// each.
    /// </summary>
    private const float TIMER_PARTICLES = 0.9f;
    private const float UNLOCK_PARTICLE_SYSTEM_EMISSION_RATE = 150.0f;

    private GameObject mButtonBase;
    private UIExtButton mButtonLeaderBoard;
    private UILocaLabel mLabelTrackName;
    private UILocaLabel mLabelBestTime;
    private UILabel mFieldBestTime;
    private UILabel mFieldUnlock;
    private UISprite mSpriteTrack;
    private UISprite mSpriteFlag;
    private UISprite mBackground;
    private UISlicedSprite mSlicedSpriteBorder;
    private Animation mAnimation;
    private TargetTimes mTargetTimes;
    private string mSceneToLoad;

    /// <summary>
    /// Seconds left in the particle effect. At 0 or below, including the -1 set here and in
    /// SetTrack, UpdateParticles does nothing.
    /// </summary>
    private float mTimerParticles;
    private GameObject mParticleGO;
    private Transform[] mParticleObjects;
    /// <summary>
    /// Half the Background scale: one leg's horizontal and vertical reach on the emitter path.
    /// </summary>
    private Vector2 mParticleSegmentSize;

    public TrackButton(GameObject _root)
    {
        Transform _rootT = _root.transform;
        
        mButtonBase = _root;

        Transform _leaderboard = _rootT.FindChild("ButtonLeaderBoard");

        mButtonLeaderBoard = _leaderboard.gameObject.GetComponent<UIExtButton>();
        mLabelTrackName = _rootT.FindChild("FieldTrackName").GetComponent<UILocaLabel>();
        mLabelBestTime = _rootT.FindChild("LabelBestTime").GetComponent<UILocaLabel>();
        mFieldUnlock = _rootT.FindChild("FieldUnlock").GetComponent<UILabel>();
        mSpriteTrack = _rootT.FindChild("Track").GetComponent<UISprite>();
        mSpriteFlag = _rootT.FindChild("Flag").GetComponent<UISprite>();
        mBackground = _rootT.FindChild("Background").GetComponent<UISprite>();
        mFieldBestTime = _rootT.FindChild("FieldBestTime").GetComponent<UILabel>();
        mSlicedSpriteBorder = _rootT.FindChild("HighlightBorder").GetComponent<UISlicedSprite>();
        mAnimation = _rootT.GetComponent<Animation>();
        mTargetTimes = new TargetTimes(_rootT.FindChild("TargetTimes"), Props.COLOR_FONT_BLACK, Props.COLOR_FONT_BLUE);
        mSlicedSpriteBorder.enabled = false;
        mTimerParticles = -1;

        //Particles
        Transform t = _root.transform.FindChild("Particles");

        // A Particles child left by an earlier construction on the same root is reused. Otherwise
        // one is made from the overview screen's prefab and parented here at unit scale; the
        // rename below lets a later construction find it.
        if (t == null)
        {
            mParticleGO = (GameObject)GameObject.Instantiate(RallyOverviewScreen.Instance.SmallCardParticlePrefab);
            
            t = mParticleGO.transform;
            t.parent = _root.transform;
            t.localScale = Vector3.one;
        }
        else
        {
            mParticleGO = t.gameObject;
        }

        mParticleGO.name = "Particles";
        // Exactly two emitters, left and right; PlayParticles, StopParticles and UpdateParticles
        // all index 0 and 1.
        mParticleObjects = new Transform[2];
        mParticleObjects[0] = t.Find("ParticlesLeft");
        mParticleObjects[1] = t.Find("ParticlesRight");

        Transform _background = _root.transform.Find("Background");
        mParticleSegmentSize = new Vector2(_background.localScale.x / 2.0f, _background.localScale.y / 2.0f);

        // Puts the emitter root on the Background's top edge, half its height up, offset -50 on z.
        t.localPosition = new Vector3(0.0f, _background.localScale.y / 2.0f, -50.0f);

        mParticleGO.SetActiveRecursively(false);
    }

    public GameObject UIButtonBase
    {
        get { return mButtonBase; }
    }

    public string SceneToLoad
    {
        get { return mSceneToLoad; }
    }

    public TrackType Track { get; private set; }

    public bool IsActive
    {
        get
        {
            return mButtonBase.gameObject.active;
        }
    }

    public void SetTrack(TrackType _type)
    {
        // Cancels any running border effect; on the normal path the particle object is also hidden
        // at the end.
        mTimerParticles = -1;
        
        // Tutorial is handled by SetupTutorialButton, which calls back here with Monaco, so this
        // branch is not reached again.
        if (_type == TrackType.Tutorial)
        {
            SetupTutorialButton();
            return;
        }

        TrackData _data = Data.Tracks.Get(_type);

        Track = _type;
        mSlicedSpriteBorder.enabled = false;

        if (_data.Enabled == true)
        {
            mLabelTrackName.locaTag = _data.Name;

            // Unlocking depends on enum order: any track whose value is at or below
            // LastUnlockedTrack is open.
            if ((int)Track <= (int)GameProgressManager.Instance.LastUnlockedTrack)
            {
                SetLocked(false);
                mButtonBase.GetComponent<UIButtonScreenMessage>().enabled = true;
                mSpriteTrack.spriteName = _data.TrackSprite;
                mSpriteTrack.MakePixelPerfect();
                mSpriteFlag.spriteName = _data.FlagSprite;

                // Only unlocked tracks update the scene to load; locked ones keep whatever value
                // was set before.
                mSceneToLoad = _data.SceneToLoad;

                float _bestTime = GameProgressManager.Instance.GetTrackBestTimeAchieved(_type);
                mFieldBestTime.text = Format.RaceTimes(_bestTime);

                mTargetTimes.SetTimes(_data.TrackMedalTimes, _bestTime);
            }
            else
            {
                SetLocked(true);
                // Locked cards show the unlock text followed by the value from GetLevelForTrack,
                // and their click message is disabled.
                mFieldUnlock.text = Loca.Get("MENU_RALLYSELECT_Unlock") + " " + Data.PlayerProgressSteps.GetLevelForTrack(_type);
                mButtonBase.GetComponent<UIButtonScreenMessage>().enabled = false;
            }
        }
        else
        {
            mLabelTrackName.locaTag = _data.Name;
            SetLocked(true);
            mFieldUnlock.text = Loca.Get("MENU_RALLYSELECT_ComingSoon");
            mButtonBase.GetComponent<UIButtonScreenMessage>().enabled = false;
        }

        //Leaderboard buttons
        if (!Props.LeaderboardButtonsEnabled)
        {
            mButtonLeaderBoard.gameObject.SetActiveRecursively(false);
        }

        mParticleGO.SetActiveRecursively(false);
    }

    public void ShowBorder(bool _show)
    {
        if (_show)
        {
            mSlicedSpriteBorder.enabled = true;
        }
        else
        {
            mSlicedSpriteBorder.enabled = false;
        }
    }

    public void PlayAnimation(string _name)
    {
        // Plays only when the Animation has a state with that name, so unknown names are ignored.
        if (mAnimation[_name])
        {
            mAnimation.Play(_name);
        }
    }

    public void SetActiveRecursively(bool _active)
    {
        mButtonBase.gameObject.SetActiveRecursively(_active);
    }

    public void ResetPosition()
    {
        // Only y is reset to 0; x and z keep their layout values.
        mButtonBase.transform.localPosition = new Vector3(mButtonBase.transform.localPosition.x, 0.0f, mButtonBase.transform.localPosition.z);
    }

    /// <summary>
    /// Builds the card as Monaco first, then hides the leaderboard, best time and medal panel and
    /// sets the tutorial name. Track is assigned last because SetTrack set it to Monaco. After the
    /// panel alpha goes to 0, SetTutorial makes the bronze label alone visible again.
    /// </summary>
    public void SetupTutorialButton()
    {
        SetTrack(TrackType.Monaco);
        mButtonLeaderBoard.enabled = false;
        mButtonLeaderBoard.transform.GetChild(0).GetComponent<UISprite>().enabled = false;
        mLabelBestTime.enabled = false;
        mFieldBestTime.enabled = false;
        mTargetTimes.alpha = 0.0f;
        mTargetTimes.SetTutorial();
        mLabelTrackName.locaTag = "TRACK_NAME_Tutorial";
        Track = TrackType.Tutorial;
    }

    public void PlayParticles()
    {
        // Arms the 0.9 s timer that UpdateParticles counts down.
        mTimerParticles = TIMER_PARTICLES;
        mParticleGO.SetActiveRecursively(true);

        ParticleSystem _ps;

        for (int i = 0; i < 2; i++)
        {
            _ps = mParticleObjects[i].GetComponent<ParticleSystem>();
            _ps.emissionRate = UNLOCK_PARTICLE_SYSTEM_EMISSION_RATE;
            _ps.Play();
        }
    }

    public void StopParticles()
    {
        for (int i = 0; i < 2; i++)
        {
            mParticleObjects[i].GetComponent<ParticleSystem>().Stop();
        }
    }

    /// <summary>
    /// Moves the two emitters one frame along the border. Returns true only on the frame the timer
    /// drops below 0, after stopping them; otherwise returns false, including when no effect is
    /// running.
    /// </summary>
    public bool UpdateParticles()
    {
        if (mTimerParticles > 0)
        {
            mTimerParticles -= Time.deltaTime;
            // delta falls from near 1 to 0 within each 0.225 s leg. At 0.8 s left, s = 0.8 - 0.675
            // = 0.125, so delta is about 0.56.
            float s = mTimerParticles % 0.225f;
            float delta = s / 0.225f;
            // Only z is taken from the card, lowered by 50; x and y start at the emitter root's
            // origin on the top edge.
            Vector3 p = mButtonBase.transform.localPosition;
            p.x = 0;
            p.y = 0;
            p.z -= 50;
            Vector3[] _positions = new Vector3[2];

            if (mTimerParticles < 0)
            {
                StopParticles();
                return true;
            }
            else if (mTimerParticles < 0.225f)
            {
                // Last leg, along the bottom edge: each emitter moves from its corner back to x =
                // 0, so the pair meet at bottom centre.
                _positions[0] = new Vector3(p.x + mParticleSegmentSize.x * 0.0f - mParticleSegmentSize.x * delta, p.y - mParticleSegmentSize.y * 2.0f, p.z);
                _positions[1] = new Vector3(p.x + mParticleSegmentSize.x * 0.0f + mParticleSegmentSize.x * delta, p.y - mParticleSegmentSize.y * 2.0f, p.z);
            }
            else if (mTimerParticles < 0.45f)
            {
                // Third leg: each emitter continues down from one to two segment heights below the
                // top, reaching the bottom corners.
                _positions[0] = new Vector3(p.x + mParticleSegmentSize.x * -1.0f, p.y - mParticleSegmentSize.y * 2.0f + mParticleSegmentSize.y * delta, p.z);
                _positions[1] = new Vector3(p.x + mParticleSegmentSize.x * 1.0f, p.y - mParticleSegmentSize.y * 2.0f + mParticleSegmentSize.y * delta, p.z);
            }
            else if (mTimerParticles < 0.67499995f)
            {
                // Second leg: each emitter moves down its side from the top edge to one segment
                // height below it.
                _positions[0] = new Vector3(p.x + mParticleSegmentSize.x * -1.0f, p.y - mParticleSegmentSize.y * 1.0f + mParticleSegmentSize.y * delta, p.z);
                _positions[1] = new Vector3(p.x + mParticleSegmentSize.x * 1.0f, p.y - mParticleSegmentSize.y * 1.0f + mParticleSegmentSize.y * delta, p.z);
            }
            else if (mTimerParticles < TIMER_PARTICLES)
            {
                // First leg, from 0.9 down to 0.675 s left: both emitters start at x = 0 on the
                // top edge and move apart to plus or minus the segment width as delta drops. At
                // delta 0.56 the left one sits at -0.44 of the width.
                _positions[0] = new Vector3(p.x + mParticleSegmentSize.x * -1.0f + mParticleSegmentSize.x * delta, p.y - mParticleSegmentSize.y * 0.0f, p.z);
                _positions[1] = new Vector3(p.x + mParticleSegmentSize.x * 1.0f - mParticleSegmentSize.x * delta, p.y - mParticleSegmentSize.y * 0.0f, p.z);
            }

            // When the last screen in ScreenManager.Screens uses the RotateX transition, y and z
            // of each target are swapped before they are applied.
            if (ScreenManager.Instance.Screens[ScreenManager.Instance.Screens.Length - 1].TransitionOn == TransitionType.RotateX)
            {
                float _z;
                for (int i = 0; i < 2; ++i)
                {
                    _z = _positions[i].z;
                    _positions[i].z = _positions[i].y;
                    _positions[i].y = _z;
                }
            }

                mParticleObjects[0].localPosition = _positions[0];
                mParticleObjects[1].localPosition = _positions[1];
        }

        return false;
    }

    /// <summary>
    /// Locked cards hide the best time, medal panel, track art, flag and border, show the unlock
    /// field and grey the background. The leaderboard stays enabled only when the card is unlocked
    /// and Props.LeaderboardButtonsEnabled is set.
    /// </summary>
    private void SetLocked(bool _locked)
    {
        mFieldUnlock.alpha = (_locked) ? 1 : 0;
        mLabelBestTime.alpha = (!_locked) ? 1 : 0;
        mTargetTimes.alpha = (!_locked) ? 1 : 0;
        mSpriteTrack.alpha = (!_locked) ? 1 : 0;
        mSpriteFlag.alpha = (!_locked) ? 1 : 0;
        mFieldBestTime.alpha = (!_locked) ? 1 : 0;
        mSlicedSpriteBorder.alpha = (!_locked) ? 1 : 0;
        mButtonLeaderBoard.enabled = (!_locked && Props.LeaderboardButtonsEnabled) ? true : false;

        mBackground.color = (_locked) ? Props.COLOR_FONT_GREY50 : Props.COLOR_FONT_WHITE;
    }
}
