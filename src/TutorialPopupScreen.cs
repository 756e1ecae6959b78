/*
 * Shows a tutorial popup of up to three messages, either all at once or revealed one per click.
 * While it is active in the game scene it keeps the game paused and pauses the car sounds, and
 * each click reveals the next message or, after the last one, unpauses and exits. The popup can
 * narrow its clickable collider to a given area, and Close restores the collider and sounds and
 * raises Closed. Closing and the Pressed event are blocked for one second after Open, and that
 * time is measured in real time so that it still runs while the game is paused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPopupScreen : ScreenBase
{
	public event EventHandler<EventArgs> Closed;
	public event EventHandler<EventArgs> Pressed;

	private const float TIME_BEFORE_CLOSING_IS_POSSIBLE = 1f;
	
	public UISprite[] curveSprites;
	
	private List<UITutorialMessage> mTutMsgs;
	
	private bool mMsg2ComingUp;
	private bool mMsg3ComingUp;
	
	private float mScreenOpenedTime;
	
	private Vector3 mOrigColliderCenter;
	private Vector3 mOrigColliderSize;
	
	private BoxCollider mBoxCollider;
	

	public bool ClosingPossible
	{
		get { return Time.realtimeSinceStartup - mScreenOpenedTime >= TIME_BEFORE_CLOSING_IS_POSSIBLE; }
	}

	protected override void Awake()
	{
		base.Awake();
		
		IsPopup = true;
		
		mTutMsgs = new List<UITutorialMessage>();
		
		// Assumes at least three message children, in hierarchy order; Init and OnClick index them
		// 0 to 2.
		foreach (UITutorialMessage umsg in transform.GetComponentsInChildren<UITutorialMessage>())
			mTutMsgs.Add(umsg);
		
		mBoxCollider = collider as BoxCollider;
		// The collider's original shape is saved once so that Close can undo any SetClickableArea
		// change.
		mOrigColliderCenter = new Vector3(mBoxCollider.center.x, mBoxCollider.center.y, mBoxCollider.center.z);
		mOrigColliderSize = new Vector3(mBoxCollider.size.x, mBoxCollider.size.y, mBoxCollider.size.z);
	}

	public override void Open()
	{
		base.Open();
		AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
		mScreenOpenedTime = Time.realtimeSinceStartup;

		foreach (UISprite sprite in curveSprites)
			sprite.enabled = false;
		

		if (Loader.sInGameScene)
			SoundController.Instance.PauseCarSounds();
	}

	public void Init(TutorialMessageConfig _msg1, TutorialMessageConfig _msg2, TutorialMessageConfig _msg3, bool _parallel)
	{
		mMsg2ComingUp = false;
		mMsg3ComingUp = false;
		
		// The count feeds the "(n/total)" labels. With all three messages they read (1/3), (2/3)
		// and (3/3); a lone first message gets no label.
		int msgCount = (_msg1 != null ? 1 : 0) + (_msg2 != null ? 1 : 0) + (_msg3 != null ? 1 : 0);
		
		if (_msg1 != null)
		{
			_msg1.CountText = msgCount > 1 ? "(1/" + msgCount + ")" : string.Empty;
			mTutMsgs[0].Configure(_msg1);
		}
		
		if (_msg2 != null)
		{
			_msg2.CountText = "(2/" + msgCount + ")";
			// In sequential mode the message is configured but hidden, and OnClick reveals it
			// later.
			mTutMsgs[1].gameObject.SetActiveRecursively(_parallel);
			mTutMsgs[1].Configure(_msg2);
			
			if (!_parallel)
				mMsg2ComingUp = true;
		}
		else
		{
			mTutMsgs[1].gameObject.SetActiveRecursively(false);
		}
		
		if (_msg3 != null)
		{
			_msg3.CountText = "(3/" + msgCount + ")";
			mTutMsgs[2].gameObject.SetActiveRecursively(_parallel);
			mTutMsgs[2].Configure(_msg3);
			
			if (!_parallel)
				mMsg3ComingUp = true;
		}
		else
		{
			mTutMsgs[2].gameObject.SetActiveRecursively(false);
		}
	}
	
	public void SetClickableArea(Rect _area)
	{
		BoxCollider collider = this.collider as BoxCollider;
		collider.center = new Vector3(_area.center.x, _area.center.y, collider.center.z);
		collider.size = new Vector3(_area.width, _area.height, collider.size.z);
		
		mTutMsgs[0].DisableCornerIcon();
	}
	
	public void SetClickableArea(GameObject _target)
	{
		BoxCollider oldcollider = (BoxCollider)_target.collider;
		
		BoxCollider newcollider = this.collider as BoxCollider;
		// Converts the target's world position into this popup's local space and adds the target's
		// collider center scaled by its local x and y scale. The size is scaled the same way, for
		// example size (100, 40) at scale 2 becomes (200, 80); z is taken unscaled.
		newcollider.center = transform.InverseTransformPoint(_target.transform.position) + new Vector3(oldcollider.center.x * _target.transform.localScale.x, oldcollider.center.y * _target.transform.localScale.y, oldcollider.center.z);
		newcollider.size = new Vector3(oldcollider.size.x * _target.transform.localScale.x, oldcollider.size.y * _target.transform.localScale.y, oldcollider.size.z);
		
		mTutMsgs[0].DisableCornerIcon();
	}

	private void OnExit(GameObject _sender)
	{
		ExitScreen();
	}

	public override void Close()
	{
		base.Close();

		mBoxCollider.center = mOrigColliderCenter;
		mBoxCollider.size = mOrigColliderSize;

		
		if (Closed != null)
			Closed(this, EventArgs.Empty);

		if (Loader.sInGameScene)
			SoundController.Instance.UnPauseCarSounds();
	}

	public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen)
	{
		base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);
		
		// Re-pauses on every update while active, so the game stays paused even if something else
		// unpauses it.
		if (Loader.sInGameScene && ScreenState == ScreenState.Active && !World.Inst.GamePaused)
		{
			World.Inst.PauseGame(true);
		}
	}
	
	protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
	{
		base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);
	}
	
	public void EnableCurveSprites(bool _enable)
	{
		foreach (UISprite sprite in curveSprites)
			sprite.enabled = _enable;
	}
	
	public void OnClick()
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
		
		// Reveals the pending messages in order, one per click; the one-second close delay applies
		// only to the final click.
		if (mMsg2ComingUp)
		{
			mTutMsgs[0].DisableCornerIcon();
			mTutMsgs[1].gameObject.SetActiveRecursively(true);
			mMsg2ComingUp = false;
		}
		else if (mMsg3ComingUp)
		{
			mTutMsgs[1].DisableCornerIcon();
			mTutMsgs[2].gameObject.SetActiveRecursively(true);
			mMsg3ComingUp = false;
		}
		else
		{
			if (!ClosingPossible)
				return;
			
			// Unpauses before exiting, since UpdateScreen keeps pausing the game only while the
			// screen is active.
			if (Loader.sInGameScene)
				World.Inst.PauseGame(false);

			ExitScreen();
		}		
	}
	
	public void OnPress()
	{
		if (!ClosingPossible)
			return;
		
		if (Pressed != null)
			Pressed(this, EventArgs.Empty);
	}
}
