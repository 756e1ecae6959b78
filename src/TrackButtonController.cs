/*
 * Owns one TrackButton per card root and routes menu events to them. Init assigns tracks by slot.
 * AnimateTransitions staggers the on and off animations of the cards around the centred one as the
 * transition position changes. The click handlers map a clicked object back to its card to load
 * the track or open its leaderboard.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackButtonController
{
    private List<TrackButton> mButtons;
    private RallySelectionScreen mScreen;

    private float mLastTransitionPosition;

    public TrackButtonController(GameObject[] _buttons, RallySelectionScreen _screen)
    {
        mButtons = new List<TrackButton>();
        mScreen = _screen;

        // Each TrackButton is built on the first child of the given object, not on the object
        // itself.
        mButtons.Add(new TrackButton(_buttons[0].transform.GetChild(0).gameObject));

        for (int i = 1; i < _buttons.Length; i++)
        {
            mButtons.Add(new TrackButton(_buttons[i].transform.GetChild(0).gameObject));
        }

        mLastTransitionPosition = 1.0f;
    }

    /// <summary>
    /// Slot 0 is the tutorial, and slot i from 1 onward shows TrackType i - 1, so the enum order
    /// must follow the card order.
    /// </summary>
    public void Init()
    {
        for (int i = 1; i < mButtons.Count; i++)
        {
            mButtons[i].SetTrack((TrackType)(i - 1));
        }

        mButtons[0].SetupTutorialButton();
    }

    public void PlayParticles(int _index)
    {
        mButtons[_index].PlayParticles();
    }

    public void SetAnimatedButtonsActive(bool _active)
    {
        for (int i = 0; i < mButtons.Count; i++)
        {
            mButtons[i].SetActiveRecursively(_active);
        }
    }

    public bool UpdateParticles(int _index)
    {
        return mButtons[_index].UpdateParticles();
    }

    public void AnimateTransitions(bool _transitionOn, float _transitionPosition, bool _firstFrame, bool _lastFrame, int _centeredIndex)
    {
        string _animationName = "TB_Off";

        if (_transitionOn)
        {
            _animationName = "TB_On";
        }

        // The staggered window covers up to two cards on each side of the centred one. _end is not
        // clamped, but the loop stops at Count; with _centeredIndex 3 the window is cards 1 to 5.
        int _start = _centeredIndex - 2 < 0 ? 0 : _centeredIndex - 2;
        int _end = _centeredIndex + 2;

        if (_transitionOn == true)
        {
            int cnt = 0;
            for (int i = 0; i < mButtons.Count; i++)
            {
                if (_start <= i && i <= _end)
                {
                    // The k-th card in the window turns on once the position falls below 0.9 -
                    // 0.1k, so cards 1 to 5 in that example start at 0.9, 0.8, down to 0.5. The
                    // IsActive test makes each card start only once.
                    if (_transitionPosition < (0.9f - cnt * 0.1f) && !mButtons[i].IsActive)
                    {
                        mButtons[i].SetActiveRecursively(true);
                        mButtons[i].SetTrack(mButtons[i].Track);
                        mButtons[i].PlayAnimation(_animationName);
                    }

                    cnt++;
                }
                else
                {
                    // Cards outside the window skip the animation and are shown, refreshed and
                    // moved back to y = 0 on every call.
                    mButtons[i].SetActiveRecursively(true);
                    mButtons[i].SetTrack(mButtons[i].Track);
                    mButtons[i].ResetPosition();
                }
            }
        }
        else
        {
            int cnt = 0;
            for (int i = 0; i < mButtons.Count; i++)
            {
                if (_start <= i && i <= _end)
                {
                    // Plays TB_Off only on the call where the position crosses 0.6 - 0.1k upward
                    // since the previous call. Card k = 0 fires when the position goes from at
                    // most 0.6 to above it.
                    if (_transitionPosition > (0.6f - cnt * 0.1f) && mLastTransitionPosition <= (0.6f - cnt * 0.1f))
                    {
                        mButtons[i].PlayAnimation(_animationName);
                    }

                    cnt++;
                }
                else
                {
                    mButtons[i].ResetPosition();
                }
            }
        }

        // Stored so the next call can detect the crossing; it starts at 1.0.
        mLastTransitionPosition = _transitionPosition;
    }

    public void OnClick(GameObject _sender)
    {
        foreach (TrackButton _button in mButtons)
        {
            if (_button.UIButtonBase == _sender)
            {
                mScreen.LoadTrack(_button.Track);
                _button.ShowBorder(true);

                break;
            }
        }
    }

    public void OnLeaderboardClick(GameObject _sender)
    {
        foreach (TrackButton _button in mButtons)
        {
            // The leaderboard button is a direct child of the card root, so its parent is compared
            // with each card.
            if (_button.UIButtonBase == _sender.transform.parent.gameObject)
            {
                CommunicationManager.Instance.OpenLeaderboard(_button.Track);
                break;
            }
        }
    }
}
