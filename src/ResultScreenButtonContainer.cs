/*
 * Shows the result screen's continue, restart and optional leaderboard buttons after a delay. Init
 * hides all three and sets the delay. Each Update call then adds frame time until the delay is
 * reached, activates the buttons and plays their TransitionOn clips, and sets Finished so the
 * caller knows the buttons are up.
 */
using UnityEngine;

public class ResultScreenButtonContainer
{
    public ResultScreenButtonContainer(Transform _root)
    {
        mButtonFuelContinueAnimation = _root.FindChild("AnchorBottomRight/ButtonContinueObjects").animation;
        mButtonLeaderboardAnimation = _root.FindChild("AnchorTopLeft/ButtonLeaderboardObjects").animation;
        mButtonRestartAnimation = _root.FindChild("AnchorBottomLeft/ButtonRestartObjects").animation;
        
        // A zero delay here means the first Update shows the buttons at once, unless Init is
        // called again with a longer delay.
        Init(0.0f);
    }

    private float mDuration;
    private float mTimer;

    private Animation mButtonRestartAnimation;
    private Animation mButtonLeaderboardAnimation;
    private Animation mButtonFuelContinueAnimation;

    public bool Finished { get; private set; }

    public void Init(float _duration)
    {
        mTimer = 0;
        mDuration = _duration;
        Finished = false;
        SetActive(false);
    }

    public void Update()
    {
        mTimer += Time.deltaTime;
        if(mTimer >= mDuration)
        {
            // The leaderboard button is only activated when the Props flag is set, while
            // SetActive(false) hides it either way.
            if(Props.LeaderboardButtonsEnabled == true)
            {
                mButtonLeaderboardAnimation.gameObject.SetActiveRecursively(true);
                mButtonLeaderboardAnimation.Play("TransitionOn");
            }
            mButtonFuelContinueAnimation.gameObject.SetActiveRecursively(true);
            mButtonRestartAnimation.gameObject.SetActiveRecursively(true);
            mButtonFuelContinueAnimation.Play("TransitionOn");
            mButtonRestartAnimation.Play("TransitionOn");
            
            // Resetting the timer means a later Update counts a fresh interval from zero.
            mTimer = 0;
            Finished = true;
        }
    }

    public void SetActive(bool _active)
    {
        mButtonRestartAnimation.gameObject.SetActiveRecursively(_active);
        mButtonLeaderboardAnimation.gameObject.SetActiveRecursively(_active);
        mButtonFuelContinueAnimation.gameObject.SetActiveRecursively(_active);
    }

}
