/*
 * Pause menu shown over gameplay: it pauses the game and car sounds, switches to menu music and
 * offers resume, quit and restart. Resume restores the in-game music at the saved position and
 * leaves without a transition. Quit and restart only record a pending action and start a fade-out;
 * Close performs that action when the screen closes, then clears it so it cannot run twice. While
 * the screen is active, UpdateScreen pauses the game again whenever it finds it unpaused.
 */
using System;
using UnityEngine;

public class PauseScreen : ScreenBase
{
	/// <summary>
	/// Padding added to the restart label width to size the button background.
	/// </summary>
	private const float DIST_TO_BUTTONEDGE_LEFT = 35.0f;
	private const float DIST_TO_BUTTONEDGE_RIGHT = 85.0f;

	UISprite mFlagSprite;
	UILabel mCountryLabel;
	UIVolumeControl mMusicControl;
	UIVolumeControl mSoundControl;
	bool mSoundOn;

	private enum ActionAfterClose
	{
		QUIT,
		RESTART
	}

	/// <summary>
	/// Pending action for Close; null means closing only leaves the screen.
	/// </summary>
	private ActionAfterClose? mActionAfterClose;
		private Transform mButtonRestart;

		/// <summary>
		/// Music position saved on open, and only when music is enabled.
		/// </summary>
		private float mIngameAudioTimeBeforePause;

	protected override void Awake()
	{
		base.Awake();

		mMusicControl = new UIVolumeControl(GameObject.Find("MusicControl"), false);
		mSoundControl = new UIVolumeControl(GameObject.Find("SoundControl"), false);

		mCountryLabel = GameObject.Find("UIElements/Anchor_TL/BarContainer/BarLabel").GetComponent<UILabel>();

		mFlagSprite = GameObject.Find("UIElements/Anchor_TL/BarContainer/FlagSprite").GetComponent<UISprite>();
		mButtonRestart = transform.FindChild("UIElements/Anchor_BL/RelAnch/ButtonQuit/ButtonRestart");
		UILocaLabel restartLabel = mButtonRestart.FindChild("LocaLabelRestart").GetComponent<UILocaLabel>();
		UISprite restartButton = mButtonRestart.FindChild("Background").GetComponent<UISprite>();

		// Example: a label 200 wide gives a background width of 200 + 35 + 85 = 320.
		Vector2 txtBounds = NGUIHelper.GetTextsize(restartLabel);
		Vector3 newScale = restartButton.transform.localScale;
		newScale.x = txtBounds.x + DIST_TO_BUTTONEDGE_LEFT + DIST_TO_BUTTONEDGE_RIGHT;
		restartButton.transform.localScale = newScale;

		mActionAfterClose = null;

		// In this HUD layout the top bar and the top-right button are moved 25% further from their
		// anchors.
		if (ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.SidesCenter)
		{
			GameObject leftPauseBtn = GameObject.Find("UIElements/Anchor_TL/BarContainer");
			leftPauseBtn.transform.localPosition *= 1.25f;

			GameObject rightPauseBtn = GameObject.Find("UIElements/Anchor_TR/Extended Button");
			rightPauseBtn.transform.localPosition *= 1.25f;
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void Open()
	{
		base.Open();

		SoundController.Instance.PauseCarSounds();

		mMusicControl.Init("MENU_MUSIC", true);
		mSoundControl.Init("MENU_SOUND", false);

		if (AudioController.IsMusicEnabled())
		{
			// Saved before switching to menu music so Resume can continue the in-game track from
			// this point.
			mIngameAudioTimeBeforePause = AudioController.GetCurrentMusic().audioTime;
		}
		AudioController.PlayMusic("Menu");

		mFlagSprite.spriteName = Data.Tracks.Get(GameSessionManager.Instance.CurrentTrack).FlagSprite;
		// Shows the localized track name in upper case, followed by the localized pause text.
		mCountryLabel.text = Loca.Get(Data.Tracks.Get(GameSessionManager.Instance.CurrentTrack).Name).ToUpper() + " " + Loca.Get("MENU_PAUSE_PAUSE");

	}

	private void OnResumeClicked(GameObject _sender)
	{
		if (AudioController.IsMusicEnabled())
		{
			AudioController.PlayMusic("Ingame").audioTime = mIngameAudioTimeBeforePause;
		}
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

		TransitionOff = TransitionType.None;
		World.Inst.PauseGame(false);

		SoundController.Instance.UnPauseCarSounds();
		GamePlayScreen.Instance.ShowHUD();

		ExitScreen();
	}

	/// <summary>
	/// Also exits the gameplay screen, and fades this screen to black over half a second from the
	/// start of the transition; Close then runs the pending action.
	/// </summary>
	private void SetupExitTransition()
	{
		GamePlayScreen.Instance.ExitScreen();

		TransitionOffTime = 0.5f;
		TransitionOff = TransitionType.FadeBlack;
		TransitionPosition = 0.0f;
		ExitScreen();
	}

	private void OnQuitClicked(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

		// Unpauses before leaving, as Restart does; the pending action is set before
		// SetupExitTransition starts the exit that leads to Close.
		World.Inst.PauseGame(false);

		mActionAfterClose = ActionAfterClose.QUIT;
		SetupExitTransition();

		TutorialManager.Instance.IngameTutorialInProgress = false;
	}

	private void OnRestartClicked(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

		mActionAfterClose = ActionAfterClose.RESTART;
		World.Inst.PauseGame(false);

		SetupExitTransition();
	}

	public override void Close()
	{
		// The switch on the nullable value matches only the two set cases; clearing it afterwards
		// stops a later Close from loading again.
		if (mActionAfterClose != null)
		{
			switch(mActionAfterClose)
			{
				case ActionAfterClose.QUIT:	Loader.ReturnToMainMenu(); break;
				case ActionAfterClose.RESTART: Loader.RestartGame(); break;
			}
			mActionAfterClose = null;
		}
		base.Close();
	}

	public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen)
	{
		base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);
		if (ScreenState == ScreenState.Active)
		{
			if (World.Inst.GamePaused == false)
			{
				World.Inst.PauseGame(true);
			}
		}

	}


	/// <summary>
	/// The slider and button handlers pass straight to the matching volume control; press events
	/// pass the button's pressed state and release events pass its toggled state.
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
		UIToggleButtonScreenMessage btn = _sender.GetComponent<UIToggleButtonScreenMessage>();
		mSoundControl.OnPressed(btn.Pressed);
	}

	private void OnSoundVolumeControlReleased(GameObject _sender)
	{
		UIToggleButtonScreenMessage btn = _sender.GetComponent<UIToggleButtonScreenMessage>();
		mSoundControl.OnToggled(btn.Toggled);
	}

	private void OnMusicVolumeControlPressed(GameObject _sender)
	{
		UIToggleButtonScreenMessage btn = _sender.GetComponent<UIToggleButtonScreenMessage>();
		mMusicControl.OnPressed(btn.Pressed);
	}

	private void OnMusicVolumeControlReleased(GameObject _sender)
	{
		UIToggleButtonScreenMessage btn = _sender.GetComponent<UIToggleButtonScreenMessage>();
		mMusicControl.OnToggled(btn.Toggled);
	}
}
