/*
 * Shows the credits. It sets up the shared top bar on Open and fades the top bar's background
 * during transitions. The other overrides only forward to the base class.
 */
using UnityEngine;

public class CreditsScreen : ScreenBase
{


    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();
    }

    public override void Open() {
        base.Open();

        TopBar.Instance.UpdateTopBar(this, "OptionsScreen", "HEADLINE_CreditsScreen" , true, false, true, false, true, true);
    }

    public override void ExitScreen() {
        base.ExitScreen();
    }

    protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame) {
        base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);

        // Alpha stays 0 for the first half of the transition and then rises to 1. For example, a
        // position of 0.75 gives 0.5.
        TopBar.Instance.SetBackgroundTexAlpha(Mathf.Clamp01((TransitionPosition - 0.5f) * 2));
    }

    public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen) {
        base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);
    }

    public override void HandleAndroidBackButton() {
        // The back button goes through the top bar's return handling, the same as its own back
        // control.
        TopBar.Instance.OnReturn(this.gameObject);
    }
}
