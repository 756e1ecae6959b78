/*
 * Runs the main menu. It picks a title sprite for the language, shows a sound toggle, and routes
 * its buttons to rally selection, the code screen, options, achievements and an external web page.
 * Starting a rally before the in-game tutorial is finished marks the tutorial as in progress
 * instead, and Close then loads the tutorial track with a fixed card selection. The Android back
 * button opens a quit confirmation wired through MessageScreen events. Sound on or off is kept as
 * one flag that drives both effects and music.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class MainMenuScreen : ScreenBase
{
    private UISprite mSoundButtonSprite;
    private UISprite mRallyTextSprite;
    private bool mSoundOn;
    private GameObject mAchievementsButton;
    private GameObject mRallyTheWorldButton;
    private static bool firstStartup = true;

    public ScreenBase BackgroundScreen { get; set; }

    protected override void Awake()
    {
        base.Awake();

        this.mSoundButtonSprite = GameObject.Find("SoundOnOffSprite").GetComponent<UISprite>();
        this.mRallyTextSprite = GameObject.Find("Sprite (start_rally)").GetComponent<UISprite>();

        // German and Turkish use their own title sprites; every other language keeps the default
        // one.
        var startRallySpriteName = "start_rally";
        switch (Loca.Language)
        {
            case "de":
                startRallySpriteName = "start_rallye";
                break;

            case "tr":
                startRallySpriteName = "start_ralli";
                break;
        }
        mRallyTextSprite.spriteName = startRallySpriteName;
        mAchievementsButton = this.transform.Find("UIElements/Anchor_B/Achievements").gameObject;
        mRallyTheWorldButton = this.transform.Find("UIElements/Anchor_C/RallyTheWorld").gameObject;
    }

    public override void Open()
    {
        ScreenManager.Instance.ForceBlack = false;
        // The button counts as on when either effects or music are enabled, even if only one of
        // them is.
        this.mSoundOn = GameProgressManager.Instance.SoundEffectsEnabled || GameProgressManager.Instance.MusicEnabled;
        this.mSoundButtonSprite.spriteName = (mSoundOn) ? "sound_on_icon" : "sound_off_icon";

        base.Open();

        TopBar.Instance.UpdateTopBar(this, string.Empty, string.Empty, false, true, true, false, true, false);
        // The achievements button is hidden every time the menu opens.
        mAchievementsButton.SetActiveRecursively(false);
        Resources.UnloadUnusedAssets();
    }

    public override void Close()
    {        
        base.Close();
        
        // Set by OnStartRallyButtonReleaseInside when the tutorial is not yet finished. In that
        // case no follow-up screen was chosen, and the game scene is loaded straight onto the
        // tutorial track.
        if(TutorialManager.Instance.IngameTutorialInProgress)
        {
            FlurryEventTracker.Instance.SendStartRallyEvent("Tutorial");
            // The tutorial's deck as rally selection sets it: its hints point at the special card.
            GameProgressManager.Instance.GetSelectedCards(TrackType.Monaco);
            GameProgressManager.Instance.SelectCard(TrackType.Monaco, 1000, 2);
            Loader.StartLoadingGameScene(TrackType.Monaco);
            // Sets the exit direction and hides the top bar for the tutorial's scene load.
            TransitionOff = TransitionType.Left;
            TopBar.Instance.Hide();
        }

        
    }

    public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen)
    {
        base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);
    }

    public void OnStartRallyButtonPressed(GameObject _sender)
    {
        // Shows the button's frame sprite only while the button is held, which gives it a pressed
        // highlight.
        UISlicedSprite slicedSprite = _sender.transform.Find("SlicedFrame").GetComponent<UISlicedSprite>();
        slicedSprite.enabled = _sender.GetComponent<UIExtButton>().Pressed;
    }

    public void OnStartRallyButtonReleaseInside(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

        // Once the tutorial is finished, rally selection follows. Otherwise no screen follows, the
        // exit uses the animation transition, and the in-progress flag tells Close to start the
        // tutorial track.
        if (TutorialManager.Instance.IngameTutorialFinished)
        {
            ScreenToOpenOnClose = "RallySelectionScreen";
        }
        else
        {
            ScreenToOpenOnClose = null;
            TransitionOff = TransitionType.Animation;
            TutorialManager.Instance.IngameTutorialInProgress = true;
        }

        ExitScreen();
    }

    public void OnPacenotesSelectionButtonPressed(GameObject _sender)
    {
        UISlicedSprite slicedSprite = _sender.transform.Find("SlicedFrame").GetComponent<UISlicedSprite>();
        slicedSprite.enabled = _sender.GetComponent<UIExtButton>().Pressed;
    }

    public void OnPacenotesSelectionButtonReleaseInside(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
        ScreenManager.Instance.OpenScreen("CodeScreen");
    }

    public void OnAchievementsButtonPressed(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
        CommunicationManager.Instance.OpenAchievements();        
    }

    public void OnOptionsButtonPressed(GameObject _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
        // The options screen slides in from the right; OptionsScreen restores its default
        // transition once that transition has ended.
        ScreenManager.Instance.OpenScreen("OptionsScreen").TransitionOn = TransitionType.Right;
        ExitScreen();
    }

    public void OnSoundButtonPressed(GameObject _sender)
    {
        if (_sender.GetComponent<UIExtButton>().Pressed)
        {
            // While the button is held, the highlighted variant of the current on or off icon is
            // shown.
            this.mSoundButtonSprite.spriteName = mSoundOn ? "sound_on_icon_highlighted" : "sound_off_icon_highlighted";
        }
        else
        { 
            this.mSoundButtonSprite.spriteName = mSoundOn ? "sound_on_icon" : "sound_off_icon";
        }
    }

    public void OnSoundButtonReleaseInside(GameObject _sender)
    {
        // One toggle sets both effects and music. The effects category gets the saved sound volume
        // when on and 0 when off, and the menu music is restarted when switching on if it is not
        // already playing. Both saved flags are then set to the same value.
        this.mSoundOn = !this.mSoundOn;
        AudioController.SetCategoryVolume("SoundFX", mSoundOn ? GameProgressManager.Instance.SoundVolume : 0.0f);
        SingletonMonoBehaviour<AudioController>.Instance.musicEnabled = mSoundOn;

        if (mSoundOn && !AudioController.IsPlaying("Menu"))
        {
            AudioController.PlayMusic("Menu");
        }

        GameProgressManager.Instance.SoundEffectsEnabled = mSoundOn;
        GameProgressManager.Instance.MusicEnabled = mSoundOn;

        if (mSoundOn)
        {
            //Play and set sprite
            AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
            this.mSoundButtonSprite.spriteName = "sound_on_icon";
        }
        else
        {
            //Set Sprite
            this.mSoundButtonSprite.spriteName = "sound_off_icon";
        }
    }

	private void Print() 
	{
		Print<Texture>();
		Print<Mesh>();
		Print<Material>();
		Print<AudioClip>();
	}

	private void Print<T>()
	{
		var objects = Resources.FindObjectsOfTypeAll(typeof(T));

		var text = "=== Anzahl: " + typeof(T).ToString() + ": " + objects.Length + "===";
		foreach(var obj in objects)
		{
			text += "\n" + obj.name;	
		}

	}

    public void OnRallyTheWorldButtonSelected(GameObject _sender)
    {
        UISlicedSprite slicedSprite = _sender.transform.Find("SlicedFrame").GetComponent<UISlicedSprite>();
        slicedSprite.enabled = _sender.GetComponent<UIExtButton>().Pressed;        
    }

    public void OnRallyTheWorldButtonReleaseInside(GameObject _sender)
    {
        FlurryEventTracker.Instance.SendLinkClick();
        // Records the link click with the event tracker before opening the game's web page in the
        // browser.
        Application.OpenURL("http://www.game-site.example/");
    }

    public void LoadGame()
    {
        ScreenManager.Instance.OpenScreen("GamePlayScreen");
        // Opens the gameplay screen first, then loads the scene by name.
        Application.LoadLevel("VisualSlice");
    }

    public override void HandleAndroidBackButton()
    {
        MessageScreen msg = ScreenManager.Instance.OpenScreen("MessageScreen") as MessageScreen;
        msg.Init("APPLICATION_Quit_Confirm", "APPLICATION_Quit", true);
        // The handlers are added after Init and removed on cancel, so later popups do not quit.
        msg.Confirmed += this.HandleMsgConfirmed;
        msg.Canceled += this.HandleMsgCanceled;
    }

    void HandleMsgCanceled (object sender, EventArgs e)
    {
        MessageScreen msg = (MessageScreen)sender;
        msg.Confirmed -= this.HandleMsgConfirmed;
        msg.Canceled -= this.HandleMsgCanceled;
    }


    /// <summary>
    /// Confirming the quit popup quits the application; the handlers stay attached until a cancel
    /// removes them.
    /// </summary>
    void HandleMsgConfirmed (object sender, EventArgs e)
    {
        Application.Quit();
    }
}
