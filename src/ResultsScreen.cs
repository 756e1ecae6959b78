using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ResultsScreen : ScreenBase {
    
	private class AnimCard {
		public AnimCard(AnimationState _state, ResultScreenScrollGridContent _card) {
			Anim = _state;
			Card = _card;
		}
		public AnimationState Anim { get; set; }
		public ResultScreenScrollGridContent Card { get; set; }
	}
	
	private enum TransitionAnimationState {
		Transitioning,
		Title,
		AverageSpeed,
		Checkpoints,
		Progress,
		Times,
		Buttons,
		Idle
	}

	public enum RewardReason {
		BronzeAchieved,
		SilverAchieved,
		GoldAchieved,
		HundredXP,
		LevelUp
	}

	/// <summary>
	/// Duration of left/right animation, when something is clicked
	/// </summary>
	private const float DRAGGABLEPANEL_LEFTRIGHT_DURATION = 0.4f;

	/// <summary>
	/// Distance of left/right animation, when something is clicked
	/// </summary>
	private const float DRAGGABLEPANEL_LEFTRIGHT_DISTANCE = 165f;

	private const float TITLE_DURATION = 2.5f;

	private const float TIME_BEFORE_AVERAGE_SPEED = 0.3f;
	private const float AVERAGE_SPEED_DURATION = 0.5f;
	private const float TIME_BEFORE_CHECKPOINT = 0.3f;
	private const float CHECKPOINT_DURATION = 0.05f;
	private const float TIME_BEFORE_PROGRESS = 0.3f;
	private const float PROGRESS_DURATION = 1.0f;
	private const float TIME_BEFORE_TIMES = 0.3f;
	private const float TIMES_DURATION = 2.0f;
	private const float TIME_BEFORE_BUTTONS = 0.3f;
	private const float BUTTONS_DURATION = 0.5f;

	private ResultScreenTitleContainer mTitle;
	private ResultScreenAverageSpeedContainer mAverageSpeed;
	private ResultScreenCheckpointContainer mCheckpoints;
	private ResultScreenProgressContainer mProgress;
	private ResultScreenTimeContainer mTimes;
	private ResultScreenButtonContainer mButtons;

	TransitionAnimationState mAnimationState;

	TrackType mTrack;
	float mValueBestTime;
	float mTimeAchieved;
	int mNewCardsGained = 0;
	List<ResultScreenScrollGridContent> mCards;	

	UIDraggablePanel mDraggablePanel;
	float mDraggablePanelAnimationTimer = 0f;
	float mDraggablePanelAnimationRemainingDist = 0f;
	Vector3 mDraggablePanelLastMomentum;
	List<AnimCard> mActiveAnimations;

	private enum ActionAfterClose {
		QUIT,
		RESTART
	}
	private System.Nullable<ActionAfterClose> mActionAfterClose;

	private float mPauseTimer = 0f; // initialized in open again

	protected override void Awake () {
		base.Awake();
		mTitle = new ResultScreenTitleContainer(transform.FindChild("Panel/FixedPartsPanel/AnchorTopLeft/Headlines"));
		mAverageSpeed = new ResultScreenAverageSpeedContainer(transform.FindChild("Panel/FixedPartsPanel/AnchorTopLeft/AverageSpeed"));
		mCheckpoints = new ResultScreenCheckpointContainer(transform.FindChild("Panel/FixedPartsPanel/AnchorTopLeft/CheckpointOverview"), transform.FindChild("Panel/FixedPartsPanel/AnchorTopLeft/XPGained"));
		// Progress container is missing here, because the transform isn't found because the result screen is initialized while showing the RSS
		mTimes = new ResultScreenTimeContainer(transform.FindChild("Panel/FixedPartsPanel/AnchorTopLeft/Times"), this);
		mButtons = new ResultScreenButtonContainer(transform.FindChild("Panel/FixedPartsPanel"));
		mCards = new List<ResultScreenScrollGridContent>();
		mCards.Add(new ResultScreenScrollGridContent(transform.FindChild("Panel/AnchorLeft/ScrollAreaCollider/DraggablePanel/ScrollGrid/GainedCard1")));
		mCards.Add(new ResultScreenScrollGridContent(transform.FindChild("Panel/AnchorLeft/ScrollAreaCollider/DraggablePanel/ScrollGrid/GainedCard2")));
		mCards.Add(new ResultScreenScrollGridContent(transform.FindChild("Panel/AnchorLeft/ScrollAreaCollider/DraggablePanel/ScrollGrid/GainedCard3")));
		mCards.Add(new ResultScreenScrollGridContent(transform.FindChild("Panel/AnchorLeft/ScrollAreaCollider/DraggablePanel/ScrollGrid/GainedCard4")));
		mCards.Add(new ResultScreenScrollGridContent(transform.FindChild("Panel/AnchorLeft/ScrollAreaCollider/DraggablePanel/ScrollGrid/GainedCard5")));
		mCards.Add(new ResultScreenScrollGridContent(transform.FindChild("Panel/AnchorLeft/ScrollAreaCollider/DraggablePanel/ScrollGrid/GainedCard6")));

		mDraggablePanel = GetComponentInChildren<UIDraggablePanel>();

		mActiveAnimations = new List<AnimCard>();
	}

	protected override void Start () {
		base.Start();
	}

	public override void Open () {
		base.Open();

		mProgress = new ResultScreenProgressContainer(transform.FindChild("Panel/FixedPartsPanel/AnchorTopRight/XPAnimationTransform"), this);

		mActionAfterClose = null;

		mTrack = GameSessionManager.SessionData.CurrentTrack;
		mValueBestTime = GameProgressManager.Instance.GetTrackBestTimeAchieved(mTrack);
		mTimeAchieved = GetTime();
		mNewCardsGained = 0;

		mDraggablePanelAnimationTimer = 0f;
		mDraggablePanelAnimationRemainingDist = 0f;

		mDraggablePanel.ResetPosition();

		AchievementManager.Instance.RegisterAchievement (AchievementType.FinishFirstRace, 1);

		mAnimationState = TransitionAnimationState.Transitioning;

		foreach (ResultScreenScrollGridContent content in mCards) {
			content.SetActive(false);
		}

		mTitle.Init(mTrack, TITLE_DURATION);
		mAverageSpeed.Init(AVERAGE_SPEED_DURATION);

		uint gainedXP = (uint) (Mathf.RoundToInt(GameSessionManager.SessionData.GainedXP));
		if(GameProgressManager.Instance.CurrentLevel >= 5) {
			uint extraXP = 9 * (GameProgressManager.Instance.CurrentLevel - 5 + 1);
			gainedXP += extraXP;
		}

		if(TutorialManager.Instance.IngameTutorialInProgress && gainedXP > 90) {
			gainedXP = 90;					// cap the xp at 90 for all tracks. this ensures that the player cant level up
		}
		else if(gainedXP > 200) {
			gainedXP = 200;
		}

		mCheckpoints.Init(CHECKPOINT_DURATION, gainedXP);
		mProgress.Init(PROGRESS_DURATION, gainedXP);
		mTimes.Init(TIMES_DURATION, mValueBestTime, mTimeAchieved, mTrack);
		mButtons.Init(BUTTONS_DURATION);

		mActiveAnimations.Clear();

		CommunicationManager.Instance.SendHighscore (GameProgressManager.Instance.PlayerName, mTrack, (uint) (mTimeAchieved * 1000));
		mDraggablePanelLastMomentum = Vector3.zero;
		mPauseTimer = 0f;
	}

	public override void Close () {
		AchievementManager.Instance.SubmitCachedAchievements();

		if (mActionAfterClose != null) {
			switch (mActionAfterClose) {
			case ActionAfterClose.QUIT:
				Loader.ReturnToMainMenu ();
				break;
			case ActionAfterClose.RESTART:
				Loader.RestartGame ();
				break;
			}

			mActionAfterClose = null;
		}

		TopBar.Instance.UpdateProgressBar ();
		base.Close ();
	}

	public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen ) {
		base.UpdateScreen (_otherScreenHasFocus, _coveredByOtherScreen);
		UpdateAnimationState ();
		UpdatePanel ();

		for (int i = 0; i < mActiveAnimations.Count; i++) {
			AnimCard anim = mActiveAnimations[i];
			AnimationState state = anim.Anim;
			if (state.time > state.length - 0.1f) {
				mActiveAnimations.Remove(anim);
				i--;

				anim.Card.PlayParticles();
			}
		}

		foreach (ResultScreenScrollGridContent card in mCards) {
			if (card.UpdateParticles()) {
				card.ChangeDepthBack();
			}
		}
	}

	private void UpdateAnimationState () {
		// Pause
		if (mPauseTimer > 0f) {
			mPauseTimer -= Time.deltaTime;
			if (mPauseTimer < 0f) {
				mPauseTimer = 0f;
			}
		}

		if (mActiveAnimations.Count > 0 || mPauseTimer > 0f)
			return;

		switch (mAnimationState) {
		case TransitionAnimationState.Transitioning:
			break;
		case TransitionAnimationState.Title:
			if (!mTitle.Finished) {
				mTitle.Update();
			} else {
				mAnimationState = TransitionAnimationState.AverageSpeed;
				mPauseTimer = TIME_BEFORE_AVERAGE_SPEED;
			}
			break;
		case TransitionAnimationState.AverageSpeed:
			if (!mAverageSpeed.Finished) {
				mAverageSpeed.Update();
			} else {
				mAnimationState = TransitionAnimationState.Checkpoints;
				mPauseTimer = TIME_BEFORE_CHECKPOINT;
			}
			break;
		case TransitionAnimationState.Checkpoints:
			if (!mCheckpoints.Finished) {
				mCheckpoints.Update();
			} else {
				mAnimationState = TransitionAnimationState.Progress;
				mPauseTimer = TIME_BEFORE_PROGRESS;
			}
			break;
		case TransitionAnimationState.Progress:
			if (!mProgress.Finished) {
				mProgress.Update();
			} else {
				mAnimationState = TransitionAnimationState.Times;
				mPauseTimer = TIME_BEFORE_TIMES;
			}
			break;
		case TransitionAnimationState.Times:
			if (!mTimes.Finished) {
				mTimes.Update();
			} else {
				mAnimationState = TransitionAnimationState.Buttons;
				mPauseTimer = TIME_BEFORE_BUTTONS;
			}
			break;
		case TransitionAnimationState.Buttons:
			if (!mButtons.Finished) {
				mButtons.Update();
			} else {
				mAnimationState = TransitionAnimationState.Idle;
			}
			break;
		case TransitionAnimationState.Idle:
			break;
		}
	}

	private void UpdatePanel () {
		if (mDraggablePanelAnimationTimer > 0f) {
			mDraggablePanelAnimationTimer -= Time.deltaTime;
			if (mDraggablePanelAnimationTimer < 0f) {
				mDraggablePanelAnimationTimer = 0f;
			}
			
			// add some easing
			float t = 1f - mDraggablePanelAnimationTimer / DRAGGABLEPANEL_LEFTRIGHT_DURATION;
			t = Easing.Quartic.easeInOut(t);
			
			float distLeft = Mathf.Sign(mDraggablePanelAnimationRemainingDist) * DRAGGABLEPANEL_LEFTRIGHT_DISTANCE * (1 - t);
			float delta = mDraggablePanelAnimationRemainingDist - distLeft;
			
			mDraggablePanel.MoveRelative(Vector3.right * delta);
			mDraggablePanelAnimationRemainingDist -= delta;
		}

		if (InputActive) {
			if ((mDraggablePanelLastMomentum == Vector3.zero) && (mDraggablePanel.currentMomentum != Vector3.zero)) {
				AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
			}
			
			mDraggablePanelLastMomentum = mDraggablePanel.currentMomentum;
		}
	}

	protected override void AnimateTransition (bool _transitionOn, bool _firstFrame, bool _lastFrame) {
		base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);

		string _animationName = "TransitionOff";
		if(_transitionOn) {
			_animationName = "TransitionOn";
		}

		if(_firstFrame && _transitionOn) {
			transform.FindChild ("Panel/FixedPartsPanel/AnchorTop/BarAnimation").animation.Play("TransitionOn");
		}

		if(_lastFrame && _transitionOn) {
			mAnimationState = TransitionAnimationState.Title;
		}
	}

	// Helper methods
	private void Log (string _logMsg){
#if UNITY_EDITOR
        UnityEngine.Debug.Log ("ResultsScreen - " + _logMsg);
#endif
	}

	public void GainCard (ResultsScreen.RewardReason _reason, bool _delay) {
		int id = GetGainedCardID(_reason);
		if (id != -1) {
			AchievementManager.Instance.RegisterAchievement(AchievementType.AllPacenotes, (float)GameProgressManager.Instance.GetUnlockedCardIds().Length / (float)Data.CardsDatabase.Cards.Length);

			if (mNewCardsGained > 2) {
				MoveDraggablePanelOverTime(-DRAGGABLEPANEL_LEFTRIGHT_DISTANCE);
			}


			mCards[mNewCardsGained].SetActive (true);
			mCards[mNewCardsGained].Init (_reason, id, mNewCardsGained);

			if (_delay) {
				mActiveAnimations.Add(new AnimCard(mCards[mNewCardsGained].StartAnimation("TransitionOnDelayed"), mCards[mNewCardsGained]));
			} else {
				mActiveAnimations.Add(new AnimCard(mCards[mNewCardsGained].StartAnimation ("TransitionOn"), mCards[mNewCardsGained]));


			}
			mNewCardsGained++;
		}
	}

	public void GainCard (ResultsScreen.RewardReason _reason) {
		GainCard (_reason, false);
	}

	private int GetGainedCardID (ResultsScreen.RewardReason _reason) {
		int result = -1;
		CardUnlockResult resCard = CardUnlockResult.NotFound;

		switch (_reason) {
	    case RewardReason.BronzeAchieved:
	        resCard = CardUnlockManager.Instance.TryUnlockCard(MedalType.Bronze, mTrack, out result); 
	        break;
	    case RewardReason.SilverAchieved:
			resCard = CardUnlockManager.Instance.TryUnlockCard(MedalType.Silver, mTrack, out result); 
	        break;
	    case RewardReason.GoldAchieved:
			resCard = CardUnlockManager.Instance.TryUnlockCard(MedalType.Gold, mTrack, out result); 
	        break;
	    case RewardReason.HundredXP:
			resCard = CardUnlockManager.Instance.TryUnlockCard((int)GameProgressManager.Instance.CurrentLevel, false, out result); 
	        break;
		case RewardReason.LevelUp:
			resCard = CardUnlockManager.Instance.TryUnlockCard((int)GameProgressManager.Instance.CurrentLevel, true, out result); 
	        break;
	    default:
	        Log("GetGainedCardID: reason unknown");
	        break;
		}

		return result;
	}

	private void MoveDraggablePanelOverTime (float _dist) {
		mDraggablePanelAnimationTimer = DRAGGABLEPANEL_LEFTRIGHT_DURATION;
		mDraggablePanelAnimationRemainingDist += _dist;
		mDraggablePanel.DisableSpring();
	}

	private void SetupExitTransition() {
		TransitionOffTime = 0.5f;
		TransitionOff = TransitionType.FadeBlack;
		ExitScreen ();
	}

	private float GetTime() {
		float sec = GameSessionManager.SessionData.SessionDuration/1000.0f;
		sec = Mathf.Floor(sec*100)/100.0f;
		return sec;
	}

	// Callbacks
	private void OnRestart (object _sender) {
		AudioController.Play ("confirm", AudioHolder.AudioHolderTransform);

		mActionAfterClose = ActionAfterClose.RESTART;
		SetupExitTransition ();
	}

	private void OnContinue (object _sender) {
		AudioController.Play ("confirm", AudioHolder.AudioHolderTransform);
		mActionAfterClose = ActionAfterClose.QUIT;

		if(TutorialManager.Instance.IngameTutorialInProgress) {
			GameProgressManager.Instance.CurrentTutorialProgress.IngameTutorialFinished = true;
			TutorialManager.Instance.IngameTutorialInProgress = false;
			GameProgressManager.Instance.SelectCard(TrackType.Monaco, -1, 2);
		}

		SetupExitTransition ();
	}

	private void OnLeaderboard (object _sender) {
		AudioController.Play ("confirm", AudioHolder.AudioHolderTransform);
		CommunicationManager.Instance.OpenLeaderboard (mTrack);
	}

	private void OnFuel (object _sender) {
		AudioController.Play ("confirm", AudioHolder.AudioHolderTransform);
		ScreenManager.Instance.OpenScreen("CodeScreen");
	}
}
