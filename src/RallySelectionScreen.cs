/*
 * Shows the rally track picker as a centred strip of track buttons, with left and right arrows
 * that step the centred index and dim at either end. Open chooses which position to centre: the
 * last one played or, when LastUnlockedTrack has passed LastUnlockedTrackWhenRSSEntered, the
 * newest enabled unlocked track. In that case input stays locked while that track's unlock
 * particles play, and then for one more second. The particles start on the last frame of the
 * opening transition, and UpdateScreen advances them and the lock countdown each frame, along with
 * the arrow state and the swipe sound. LoadTrack picks the next screen and exits.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RallySelectionScreen : ScreenBase {
	/// <summary>
	/// Duration of left/right animation, when something is clicked
	/// </summary>
	private const float DRAGGABLEPANEL_LEFTRIGHT_DURATION = 0.3f;

	/// <summary>
	/// Distance of left/right animation, when something is clicked
	/// </summary>
	private const float DRAGGABLEPANEL_LEFTRIGHT_DISTANCE = 300f;

	/// <summary>
	/// time until input is locked after unlocking transition completed (to make sure player can at least see the track before changing screens again)
	/// </summary>
	private const float REACTIVATE_INPUT_AFTER_PARTICLES_WAIT_DURATION = 1.0f;

	/// <summary>
	/// Handed to TrackButtonController in Awake; MonacoButtonObject reads the first child of entry
	/// 1, so at least two entries with a child are needed.
	/// </summary>
	public GameObject[] buttons;
	private TrackButtonController mTrackButtons;
	private UIDraggablePanel mDraggablePanel;
	private float mDraggablePanelAnimationTimer = 0f;
	private float mDraggablePanelAnimationRemainingDist = 0f;
	/// <summary>
	/// Momentum from the previous frame; the swipe sound plays only on the frame momentum goes from
	/// zero to non-zero, not throughout a drag.
	/// </summary>
	private Vector3 mDraggablePanelLastMomentum;
	private UISwipeDetector mSwipeDetector;
	private UIExtCenterScrolling mCenterOnChild;
	private UISprite mButtonLeftSprite;
	private UISprite mButtonRightSprite;
	private UIExtButton mButtonLeft;
	private UIExtButton mButtonRight;

	private static RallySelectionScreen mInstance;

	/// <summary>
	/// Position whose unlock particles are pending or playing, -1 for none; set in Open, started in
	/// AnimateTransition, cleared in UpdateScreen once UpdateParticles reports done.
	/// </summary>
	private int mParticleIndex;
	private bool mInputLocked;
	private float mReactivateInputAfterParticlesTimeout;
	private bool mUnlockParticlesAnimationIsFinished;

	public static RallySelectionScreen Instance {
		get { return mInstance; }
	}

	public GameObject MonacoButtonObject {
		get {
			return buttons [1].transform.GetChild (0).gameObject;
		}
	}

	protected override void Awake () {
		base.Awake ();
		mInstance = this;

		mDraggablePanelAnimationTimer = 0f;
		mDraggablePanelAnimationRemainingDist = 0f;

		mDraggablePanel = GetComponentInChildren<UIDraggablePanel> ();
		mTrackButtons = new TrackButtonController(buttons, this);

		mCenterOnChild = transform.GetComponentInChildren<UIExtCenterScrolling>();
		mSwipeDetector = transform.FindChild("Panel/AnchorCenter/ScrollAreaCollider").GetComponent<UISwipeDetector>();

		mButtonLeftSprite = transform.FindChild("Panel/AnchorCenter/FixedPartsPanel/AnimatorLeft/AnchorLeft/ButtonLeft/Background").GetComponent<UISprite>();
		mButtonRightSprite = transform.FindChild("Panel/AnchorCenter/FixedPartsPanel/AnimatorRight/AnchorRight/ButtonRight/Background").GetComponent<UISprite>();
		mButtonLeft = transform.FindChild("Panel/AnchorCenter/FixedPartsPanel/AnimatorLeft/AnchorLeft/ButtonLeft").GetComponent<UIExtButton>();
		mButtonRight = transform.FindChild("Panel/AnchorCenter/FixedPartsPanel/AnimatorRight/AnchorRight/ButtonRight").GetComponent<UIExtButton>();

		mParticleIndex = -1;
		mInputLocked = false;
	}

	public override void Open()
	{
		mTrackButtons.Init();
		TopBar.Instance.UpdateTopBar(this, "MainMenuScreen", "HEADLINE_RallySelection", true, false, true, false, true, false);

		// Paired with the removal in ExitScreen; opening again without that exit would subscribe
		// OnSwipe twice.
		mSwipeDetector.OnSwipe += OnSwipe;

		base.Open();

		mTrackButtons.SetAnimatedButtonsActive(false);

		// Defaults for the no-unlock case: with finished true, a lock from a track click starts
		// counting down at once.
		mUnlockParticlesAnimationIsFinished = true;
		mReactivateInputAfterParticlesTimeout = REACTIVATE_INPUT_AFTER_PARTICLES_WAIT_DURATION;

		if (TutorialManager.Instance.MenuTutorialFinished)
		{
			int lastPlayedRallyIndex = GameProgressManager.Instance.LastRacePlayedIndex;

			if ((int)GameProgressManager.Instance.LastUnlockedTrack > (int)GameProgressManager.Instance.LastUnlockedTrackWhenRSSEntered)
			{
				// at least one new track unlocked!
				int trackIndex = (int)GameProgressManager.Instance.LastUnlockedTrack;
				// Steps back from the newest unlocked track to the nearest enabled one; the bounds
				// check comes first, so Get never sees -1. Example: stored 2, newest 4, track 4
				// disabled, track 3 enabled stops at 3, which passes the check below; if track 3
				// were also disabled the walk would stop at 2 and nothing would be shown.
				while ((trackIndex > -1) && (!Data.Tracks.Get(trackIndex).Enabled))
				{
					trackIndex--;
				}

				if (trackIndex > (int)GameProgressManager.Instance.LastUnlockedTrackWhenRSSEntered)
				{
					// Centred positions are track index plus one, the same offset LoadTrack writes
					// to LastRacePlayedIndex, so track 3 is centred and animated at position 4.
					lastPlayedRallyIndex = trackIndex + 1;
					mParticleIndex = lastPlayedRallyIndex;
					LockInput(true);
					mUnlockParticlesAnimationIsFinished = false;
					AudioController.Play("levelup", AudioHolder.AudioHolderTransform, 1f, 1.05f);
				}
			}

			
			// Pulls the remembered position into the range the centring component can reach, e.g.
			// a value below MinIndexCentered is raised to it.
			lastPlayedRallyIndex = Mathf.Clamp(lastPlayedRallyIndex, mCenterOnChild.MinIndexCentered, mCenterOnChild.MaxIndexCentered);
			mCenterOnChild.CenterOn(lastPlayedRallyIndex, true);
		}
		else
		{
			// first Time? Show 3rd track by default
			mCenterOnChild.CenterOn(2, true);
		}

		if (!TutorialManager.Instance.MenuTutorialFinished) {
			InputActive = false;
		}

		mDraggablePanelLastMomentum = Vector3.zero;
	}



	public override void ExitScreen()
	{
		GameProgressManager.Instance.LastLevelEnteringRSS = (int)GameProgressManager.Instance.CurrentLevel;
		mSwipeDetector.OnSwipe -= OnSwipe;
		base.ExitScreen();
	}



	public override void Close() {
		base.Close();
		// The screen stops updating here, so a lock from a track click is released now.
		LockInput(false);

		// Reached after LoadTrack's tutorial branch: the race starts directly on Monaco with a
		// fixed card selection and the top bar hidden.
		if(TutorialManager.Instance.IngameTutorialInProgress) {
			FlurryEventTracker.Instance.SendStartRallyEvent("Tutorial");
			GameProgressManager.Instance.GetSelectedCards(TrackType.Monaco);
			GameProgressManager.Instance.SelectCard(TrackType.Monaco, 1000, 2);
			Loader.StartLoadingGameScene(TrackType.Monaco);
			TransitionOff = TransitionType.Animation;
			TopBar.Instance.Hide();
		}
	}



	public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen) {
		base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);

		if (mParticleIndex > -1) {
			if (mTrackButtons.UpdateParticles (mParticleIndex)) {
				mUnlockParticlesAnimationIsFinished = true;
				mParticleIndex = -1;
			}
		}

		// The countdown starts only after the particles finish. A lock from a track click leaves
		// the finished flag true, so it is also released after the same wait, which starts anew.
		if (mInputLocked && mUnlockParticlesAnimationIsFinished) {
			mReactivateInputAfterParticlesTimeout -= Time.deltaTime;

			if (mReactivateInputAfterParticlesTimeout < 0f) {
				LockInput(false);
				mReactivateInputAfterParticlesTimeout = REACTIVATE_INPUT_AFTER_PARTICLES_WAIT_DURATION;
			}
		}

		if (mCenterOnChild.OnLeftEdge) {
			// Dims to half alpha and disables the button at the matching edge; checking alpha
			// first means both are touched only on the frame the edge state changes.
			if (mButtonLeftSprite.alpha != 0.5f) {
				mButtonLeftSprite.alpha = 0.5f;
				mButtonLeft.enabled = false;
			}
		} else {
			if (mButtonLeftSprite.alpha != 1f) {
				mButtonLeftSprite.alpha = 1f;
				mButtonLeft.enabled = true;
			}
		}

		if (mCenterOnChild.OnRightEdge) {
			if (mButtonRightSprite.alpha != 0.5f) {
				mButtonRightSprite.alpha = 0.5f;
				mButtonRight.enabled = false;
			}
		} else {
			if (mButtonRightSprite.alpha != 1f) {
				mButtonRightSprite.alpha = 1f;
				mButtonRight.enabled = true;
			}
		}

		if (mDraggablePanelAnimationTimer > 0f) {
			mDraggablePanelAnimationTimer -= Time.deltaTime;
			if (mDraggablePanelAnimationTimer < 0f) {
				mDraggablePanelAnimationTimer = 0f;
			}

			// add some easing
			float t = 1f - mDraggablePanelAnimationTimer / DRAGGABLEPANEL_LEFTRIGHT_DURATION;
			t = Easing.Quartic.easeInOut(t);

			// distLeft is the eased share of the fixed distance still to cover, and the panel
			// moves by the rest: with 300 remaining and eased t of 0.5, distLeft is 150, so it
			// moves 150; at t = 1 everything left is moved.
			float distLeft = Mathf.Sign(mDraggablePanelAnimationRemainingDist) * DRAGGABLEPANEL_LEFTRIGHT_DISTANCE * (1 - t);
			float delta = mDraggablePanelAnimationRemainingDist - distLeft;

			mDraggablePanel.MoveRelative(Vector3.right * delta);
			mDraggablePanelAnimationRemainingDist -= delta;

			if (mDraggablePanelAnimationTimer == 0f) {
				mDraggablePanel.onDragFinished();
			}
		}

		if (InputActive) {
			if ((mDraggablePanelLastMomentum == Vector3.zero) && (mDraggablePanel.currentMomentum != Vector3.zero)) {
				AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
			}

			mDraggablePanelLastMomentum = mDraggablePanel.currentMomentum;
		}
	}

	private void MoveDraggablePanelOverTime (float _dist) {
		mDraggablePanelAnimationTimer = DRAGGABLEPANEL_LEFTRIGHT_DURATION;
		mDraggablePanelAnimationRemainingDist += _dist;
		mDraggablePanel.DisableSpring();
	}

	protected override void AnimateTransition (bool _transitionOn, bool _firstFrame, bool _lastFrame) {
		base.AnimateTransition (_transitionOn, _firstFrame, _lastFrame);
		mTrackButtons.AnimateTransitions(_transitionOn, TransitionPosition, _firstFrame, _lastFrame, mCenterOnChild.CenteredIndex);

		// Only on the final frame of the opening transition: the tutorial is notified and any
		// pending unlock particles start.
		if (_transitionOn && _lastFrame) {
			TutorialManager.Instance.RallySelectionScreenOpened ();

			if (mParticleIndex > -1) {
				mTrackButtons.PlayParticles (mParticleIndex);
			}
		}
	}

	/// <summary>
	/// The flag guards the click callbacks; the top bar buttons and panel dragging are also off
	/// while locked.
	/// </summary>
	private void LockInput (bool _lock) {
		mInputLocked = _lock;
		TopBar.Instance.EnableButtons(!_lock);
		mDraggablePanel.enabled = !_lock;
	}

	// Callbacks
	public void OnClickLeft(object _sender) {
		if (!mInputLocked) {
			if (!mCenterOnChild.OnLeftEdge) {
				mCenterOnChild.CenterOn (mCenterOnChild.CenteredIndex - 1);
				AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
			}
		}
	}

	public void OnClickRight(object _sender)  {
		if (!mInputLocked)  {
			if(!mCenterOnChild.OnRightEdge) {
				mCenterOnChild.CenterOn(mCenterOnChild.CenteredIndex + 1);
				AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
			}
		}
	}

	public void OnTrackButtonClicked (GameObject _sender) {
		if (!mInputLocked) {
			// Locks before forwarding, so a second click is ignored until the UpdateScreen
			// countdown or Close releases it.
			LockInput(true);
			AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
			mTrackButtons.OnClick (_sender);
		}
	}

	public void OnLeaderboardButtonClicked (GameObject _sender) {
		if (!mInputLocked) {
			AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
			mTrackButtons.OnLeaderboardClick(_sender);
		}
	}

	public void LoadTrack(TrackType _track) {
		// Clears the next screen and marks the in-game tutorial as running; Close then sees that
		// flag and starts Monaco itself.
		if(_track == TrackType.Tutorial) {
			ScreenToOpenOnClose = null;
			TutorialManager.Instance.IngameTutorialInProgress = true;
			TutorialManager.Instance.Initialize();
		}
		else
		{
			GameProgressManager.Instance.LastRacePlayedIndex = (int)_track+1;
			ScreenToOpenOnClose = "RallyOverviewScreen";
			((RallyOverviewScreen)ScreenManager.Instance.GetScreenInstance("RallyOverviewScreen")).SetTrackToLoad(_track, false);
		}

		ExitScreen();
	}

	public void OnDraggablePanelAnimationFinished (object _sender) {
		mDraggablePanel.onDragFinished ();
	}

	public void OnSwipe() {
	}

	public override void HandleAndroidBackButton() {
		TopBar.Instance.OnReturn(gameObject);
	}
}
