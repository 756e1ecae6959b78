/*
 * Runs a brief screen shown on return from a game. It hides the top bar, lifts the forced black
 * screen after the first transition frame, and once active exits and opens the next screen.
 */
using UnityEngine;

public class FromGameScreen : ScreenBase
{
    float mTimer;

    public override void Open()
    {
        base.Open();

        TopBar.Instance.HideTopBar(true);

        // Starting below zero means the first active update already sees a negative timer and
        // leaves at once.
        mTimer = -1;
    }

    protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
    {
        base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);

        // Skipping the first frame keeps the screen forced black for that one frame.
        if (_transitionOn && !_firstFrame)
        {
            ScreenManager.Instance.ForceBlack = false;
        }
    }

    public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen)
    {
        base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);

        if (ScreenState == ScreenState.Active)
        {
            mTimer -= Time.deltaTime;

            if (mTimer < 0)
            {
                TopBar.Instance.Show(true);
                ExitScreen();

                // Players who finished the in-game tutorial go to rally selection; everyone else
                // goes to the main menu.
                if (GameProgressManager.Instance.CurrentTutorialProgress.IngameTutorialFinished)
                {
                    ScreenManager.Instance.OpenScreen("RallySelectionScreen");
                }
                else
                {
                    ScreenManager.Instance.OpenScreen("MainMenuScreen");
                }
            }
        }
    }
}
