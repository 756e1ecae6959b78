/*
 * Shows the legal page under the top bar, whose back target is the options screen, and fades the
 * bar's background in with the transition.
 */
using UnityEngine;

public class LegalScreen : ScreenBase
{   
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Open()
    {
        base.Open();
        TopBar.Instance.UpdateTopBar(this, "OptionsScreen", "HEADLINE_LegalScreen", true, false, true, false, true, true);
    }

    public void Init()
    {
    }

    protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
    {
        base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);
        // Alpha stays 0 until the transition is halfway, then rises linearly: a position of 0.75
        // gives (0.75 − 0.5) × 2 = 0.5, and 1 gives full opacity.
        TopBar.Instance.SetBackgroundTexAlpha(Mathf.Clamp01((TransitionPosition - 0.5f) * 2.0f));
    }

    private void OnDisableFlurryClicked(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
        Application.OpenURL("http://www.flurry.com/user-opt-out.html");
    }

    public override void HandleAndroidBackButton()
    {
        TopBar.Instance.OnReturn(gameObject);
    }
}
