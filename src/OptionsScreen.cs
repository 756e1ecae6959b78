/*
 * Runs the options screen: music and sound volume controls, a quality level switch, links to the
 * legal, imprint, credits and cheats screens, and a top bar that returns to the main menu.
 * Transition directions set for one visit, by this screen or by a caller, are reset to the
 * defaults captured in Awake once each transition ends. The cheats button is disabled at Start
 * unless cheats are active.
 */
using UnityEngine;

public class OptionsScreen : ScreenBase
{
    private UIVolumeControl mMusicControl;
    private UIVolumeControl mSoundControl;
    private bool mSoundOn;
    private UIExtButton mCheatsButton;
    private TransitionType mDefaultTransitionOn;
    private TransitionType mDefaultTransitionOff;
    private UILocaLabel mQualitySettingLocaLabel;

    protected override void Awake()
    {
        base.Awake();
        mMusicControl = new UIVolumeControl(transform.FindChild("UIElements/Anchor_TL_Layout/MusicControl").gameObject, true);
        mSoundControl = new UIVolumeControl(transform.FindChild("UIElements/Anchor_TL_Layout/SoundControl").gameObject, true);
        mCheatsButton = GameObject.Find("Cheats").GetComponent<UIExtButton>();
        mQualitySettingLocaLabel = GameObject.Find("UIElements/Anchor_TL_Layout/ButtonQualitySettings/RelAnchor/QualityLevel").GetComponent<UILocaLabel>();
        // These defaults are captured before any caller changes the transitions, and
        // AnimateTransition restores them.
        mDefaultTransitionOn = TransitionOn;
        mDefaultTransitionOff = TransitionOff;
    }
    protected override void Start()
    {
        base.Start();
        if (!Props.CheatsAreActive)
        {
            // Hides the background and label and disables the button component, leaving the object
            // itself in place.
            mCheatsButton.transform.Find("Background").GetComponent<UISlicedSprite>().enabled = false;
            mCheatsButton.transform.Find("Label").GetComponent<UILabel>().enabled = false;
            mCheatsButton.enabled = false;
        }
    }
    public override void Open()
    {
        base.Open();
        TopBar.Instance.UpdateTopBar(this, "MainMenuScreen", "HEADLINE_OptionsScreen", true, false, true, false, true, false);
        // Both controls are set up again on every open, each with its own caption tag.
        mMusicControl.Init("MENU_MUSIC", true);
        mSoundControl.Init("MENU_SOUND", false);
        SetQualitySetting(GameProgressManager.Instance.SavedQualityLevel);
    }
    protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
    {
        base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);
        // The direction used is reset on a transition's last frame. So the Left set by the legal,
        // imprint and credits buttons, and the Right set by MainMenuScreen, each apply to one
        // transition only.
        if (_lastFrame)
        {
            if (_transitionOn)
                TransitionOn = mDefaultTransitionOn;
            else
                TransitionOff = mDefaultTransitionOff;
        }
    }

    private void OnChangeQualitySettingsClicked(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
        // CycleQualityLevels returns the new level, which here only updates the label.
        SetQualitySetting(GameProgressManager.Instance.CycleQualityLevels());
    }

    private void SetQualitySetting(int _quality)
    {
        // Level 0 is the highest and 3 the lowest; any other value leaves the label unchanged.
        switch (_quality)
        {
            case 3:
                mQualitySettingLocaLabel.locaTag = "OPTIONS_SCREEN_QUALITY_ULTRALOW";
                break;
            case 2:
                mQualitySettingLocaLabel.locaTag = "OPTIONS_SCREEN_QUALITY_LOW";
                break;
            case 1:
                mQualitySettingLocaLabel.locaTag = "OPTIONS_SCREEN_QUALITY_MEDIUM";
                break;
            case 0:
                mQualitySettingLocaLabel.locaTag = "OPTIONS_SCREEN_QUALITY_HIGH";
                break;
        }
    }

    private void OnViewLegalClicked(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
        // Both directions are set to Left before the next screen opens and this one exits; the
        // defaults come back after the transition.
        TransitionOff = TransitionType.Left;
        TransitionOn = TransitionType.Left;
        ScreenManager.Instance.OpenScreen("LegalScreen");
        ExitScreen();
    }

    private void OnViewImprintClicked(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
        TransitionOff = TransitionType.Left;
        TransitionOn = TransitionType.Left;
        ScreenManager.Instance.OpenScreen("ImprintScreen");
        ExitScreen();
    }

    private void OnViewCreditsClicked(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
        TransitionOff = TransitionType.Left;
        TransitionOn = TransitionType.Left;
        ScreenManager.Instance.OpenScreen("CreditsScreen");
        ExitScreen();
    }

    /// <summary>
    /// The slider and toggle handlers only pass their values on to the matching UIVolumeControl.
    /// </summary>
    private void OnSoundSliderChange(float _value)
    {
        mSoundControl.OnSliderChange(_value);
    }

    private void OnMusicSliderChange(float _value)
    {
        mMusicControl.OnSliderChange(_value);
    }

    private void OnSoundVolumeControlPressed(GameObject _sender)
    {
        UIToggleButtonScreenMessage toggleButton = _sender.GetComponent<UIToggleButtonScreenMessage>();
        // The press handlers pass the held state, while the release handlers pass the toggled
        // state.
        mSoundControl.OnPressed(toggleButton.Pressed);
    }

    private void OnSoundVolumeControlReleased(GameObject _sender)
    {
        UIToggleButtonScreenMessage toggleButton = _sender.GetComponent<UIToggleButtonScreenMessage>();
        mSoundControl.OnToggled(toggleButton.Toggled);
    }

    private void OnMusicVolumeControlPressed(GameObject _sender)
    {
        UIToggleButtonScreenMessage toggleButton = _sender.GetComponent<UIToggleButtonScreenMessage>();
        mMusicControl.OnPressed(toggleButton.Pressed);
    }

    private void OnMusicVolumeControlReleased(GameObject _sender)
    {
        UIToggleButtonScreenMessage toggleButton = _sender.GetComponent<UIToggleButtonScreenMessage>();
        mMusicControl.OnToggled(toggleButton.Toggled);
    }

    public void OnCheatsButtonPressed(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
        ScreenManager.Instance.OpenScreen("CheatsScreen");
        ExitScreen();
    }

    public override void HandleAndroidBackButton()
    {
        // Handled the same way as the top bar's return, whose target was set in Open.
        TopBar.Instance.OnReturn(gameObject);
    }
}
