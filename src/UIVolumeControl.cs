/*
 * Binds one volume row (a value label, text label, slider and on/off button under a parent object)
 * to either the music or the sound-effects settings. Changes go to GameProgressManager and the
 * audio controller. The constructor finds the child widgets by fixed paths. Init shows the saved
 * state while mIsLoaded is false, so nothing is written back; afterwards the toggle and slider
 * handlers update settings and audio.
 */
using UnityEngine;

public class UIVolumeControl
{   
	public UIVolumeControl(GameObject _parent, bool _backgroundEnabled)
	{
		// Each child path must exist under the parent, otherwise GetComponent is called on null.
		mValueLabel         = _parent.transform.FindChild("Label").GetComponent<UILabel>();
		mTextLabel          = _parent.transform.FindChild("LocaLabel").GetComponent<UILocaLabel>();
		mVolumeSlider       = _parent.transform.FindChild("Slider").GetComponent<UISlider>();
		
		mSliderFS           = _parent.transform.FindChild("Slider/Foreground").GetComponent<UISprite>();
		mSliderBG           = _parent.transform.FindChild("Slider/Background").GetComponent<UISprite>();
		
        mSoundButton        = _parent.transform.FindChild("SoundOnOff").GetComponent<UIToggleButtonScreenMessage>();
        mSoundButtonSprite  = _parent.transform.FindChild("SoundOnOff/Background").GetComponent<UISprite>();

        if (!_backgroundEnabled)
        {
            _parent.transform.Find("VolumeBackground").GetComponent<UISprite>().enabled = false;
        }
	}

	public void Init(string _tag, bool _isMusic)
	{
        // While this is false, Toggle only updates visuals and OnSliderChange does nothing, so
        // showing the saved values does not write them back or play sounds.
        mIsLoaded = false;

        mIsMusic = _isMusic;
        
		mTextLabel.locaTag = _tag;

        bool  isEnabled = _isMusic ? GameProgressManager.Instance.MusicEnabled       : GameProgressManager.Instance.SoundEffectsEnabled;
        SetValue               (   _isMusic ? GameProgressManager.Instance.MusicVolume         : GameProgressManager.Instance.SoundVolume);
        // Set here because Toggle only assigns mSoundOn once loaded, and its icon choice reads
        // mSoundOn.
        mSoundOn = isEnabled;
        Toggle(mSoundOn);
        // The false argument sets the button's state without sending its release event.
        mSoundButton.SetToggled(mSoundOn, false);

        mIsLoaded = true;
    }
	
	private void Toggle(bool _toggle)
	{
        if (mIsLoaded)
        {
            mSoundOn = _toggle; // always needs an update
            if (mIsMusic)
            {
                GameProgressManager.Instance.MusicEnabled = _toggle;
                SingletonMonoBehaviour<AudioController>.Instance.musicEnabled = mSoundOn;
                // Turning music back on restarts the "Menu" track if it is not already playing.
                if (_toggle && !AudioController.IsPlaying("Menu"))
                {
                    AudioController.PlayMusic("Menu");
                }
            }
            else
            {
                GameProgressManager.Instance.SoundEffectsEnabled = _toggle;
                // The effects category is set to the saved SoundVolume when enabled, or to 0 when
                // disabled.
                AudioController.SetCategoryVolume("SoundFX", GameProgressManager.Instance.SoundEffectsEnabled ? GameProgressManager.Instance.SoundVolume : 0.0f);

                // In the game scene, car sound effects are created the first time effects are
                // enabled, then paused straight away.
                if (_toggle && Loader.sInGameScene && !SoundController.Instance.CarSFXInitialized)
                {
                    SoundController.Instance.InitCarSoundEffects();
                    SoundController.Instance.PauseCarSounds();
                }
            }
        }
        
        // Visuals update even when not loaded; a disabled row dims its slider and value to half
        // alpha.
        mSoundButtonSprite.spriteName  = (mSoundOn)   ? "sound_on_icon" : "sound_off_icon";
        mSliderFS.alpha                = (_toggle)    ? 1.0f : 0.5f;
        mSliderBG.alpha                = (_toggle)    ? 1.0f : 0.5f;
        mValueLabel.alpha              = (_toggle)    ? 1.0f : 0.5f;
	}
    
    // value = [0, 1]
    private void SetValue(float _value)
    {
        mVolumeSlider.sliderValue = _value;
        // Rounds to the nearest percent, so 0.734 shows "73%" and 0.999 shows "100%".
        // OnSliderChange truncates instead, so 0.999 shows "99%" there.
        mValueLabel.text = Mathf.RoundToInt(_value * 100f).ToString() + "%";
    }

    public void OnPressed(bool _pressed)
    {
        if (_pressed)
        {
            // Shows the highlighted icon while the button is held, matching the current on/off
            // state.
            mSoundButtonSprite.spriteName  = (mSoundOn)   ? "sound_on_icon_highlighted" : "sound_off_icon_highlighted";
        }
        else
        {
            mSoundButtonSprite.spriteName  = (mSoundOn)   ? "sound_on_icon" : "sound_off_icon";
        }
    }

    public void OnToggled(bool _toggled)
    {
        Toggle(_toggled);
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
    }
    
    public void OnSliderChange(float v)
	{
        if (mIsLoaded)
        {
            // Ignores a value equal to the saved one.
            if (v != (mIsMusic ? GameProgressManager.Instance.MusicVolume : GameProgressManager.Instance.SoundVolume)) // float precision, sometimes not 100% but 99.99%
            {
                bool changed = false;
                // Truncates to a whole percent. changed is true only when the shown text differs,
                // so the select sound plays once per percent step rather than on every small
                // slider move.
                string percentText = ((int)(v * 100f)).ToString() + "%";
                if (changed = (string.Compare(mValueLabel.text, percentText) != 0))
                {
                    mValueLabel.text = percentText;
                }
                
                // Moving the slider while muted turns the sound back on and updates the button
                // without firing its event.
                if (!mSoundOn)
                {
                    Toggle(true);
                    mSoundButton.SetToggled(true, false);
                }

                if (mIsMusic)
                {
                    // The music category takes the slider value directly, while for effects Toggle
                    // scales by the enabled flag.
                    AudioController.SetCategoryVolume("Music", v);
                    GameProgressManager.Instance.MusicVolume = v;
                }
                else
                {
                    AudioController.SetCategoryVolume("SoundFX", v);
                    GameProgressManager.Instance.SoundVolume = v;
                    if (changed)
                    {                   
                        AudioController.Play("select", AudioHolder.AudioHolderTransform);
                    }
                }
            }
        }
	}

    
	// GUI
	private UIToggleButtonScreenMessage mSoundButton;        
	private UISprite   mSoundButtonSprite;
	private UISprite   mSliderFS;
	private UISprite   mSliderBG;
	private UILocaLabel mTextLabel;
	private UILabel    mValueLabel;
	private UISlider   mVolumeSlider;

	// Data
    private bool       mSoundOn;
    private bool       mIsMusic;
    private bool       mIsLoaded;
}
