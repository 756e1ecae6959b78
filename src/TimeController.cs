/*
 * Runs a timed slow-motion or speed-up effect. ChangeTimeScale records a target scale and three
 * durations, and Update then steps through states that ease Time.timeScale to the target, hold it,
 * and ease it back. Timers run on real time, so the changing scale does not stretch them.
 * Time.fixedDeltaTime is scaled along with timeScale, so physics keeps the same number of steps
 * per real second.
 */
using UnityEngine;

public class TimeController : MonoBehaviour {
	private static TimeController mInstance;
	public static TimeController Instance {
		get {
			return mInstance;
		}
	}

	private enum TimeState {
		Idle,
		ChangeToTarget,
		Holding,
		ChangeToSource,
	}

	private TimeState mState;
	private float mTimer;
	private float mLastRealtime;

	private float mSourceTimeScale;
	private float mTimeToChangeToTarget;
	private float mTimeToHold;
	private float mTimeToChangeToSource;

	private float mTargetTimeScale;

	private float mInitialFixedRate;

	// Use this for initialization
	void Awake() {
		mInstance = this;
		mState = TimeState.Idle;
		mInitialFixedRate = Time.fixedDeltaTime;
	}	

	// Update is called once per frame
	void Update() {
		if(!World.Inst.GamePaused) {
			var realtimeDelta = Time.realtimeSinceStartup - mLastRealtime;
			mLastRealtime = Time.realtimeSinceStartup;

			switch(mState) {
				case TimeState.Idle:
					break;

				case TimeState.ChangeToTarget:
					mTimer -= realtimeDelta;
					if(mTimer <= 0f) {
						Time.timeScale = mTargetTimeScale;
						Time.fixedDeltaTime = mInitialFixedRate * Time.timeScale;
						mState = TimeState.Holding;
						mTimer = mTimeToHold;
						// After reaching the target, the source is reset to 1, so the return
						// always ends at normal speed whatever scale the effect started from.
						mSourceTimeScale = 1f;
					}else {
						// Progress from 0 to 1 through the change; a 0.5 s change with 0.2 s left
						// gives 0.6.
						var percentToTo = 1f - mTimer / mTimeToChangeToTarget;
						Time.timeScale = LerpFloatEased(
							mSourceTimeScale,
							mTargetTimeScale,
							percentToTo
						);
						Time.fixedDeltaTime = mInitialFixedRate * Time.timeScale;
					}
					break;

				case TimeState.Holding:
					mTimer -= realtimeDelta;
					if(mTimer <= 0f) {
						mState = TimeState.ChangeToSource;
						mTimer = mTimeToChangeToSource;
					}
					break;

				case TimeState.ChangeToSource:
					mTimer -= realtimeDelta;
					if(mTimer <= 0f) {
						Time.timeScale = mSourceTimeScale;
						Time.fixedDeltaTime = mInitialFixedRate * Time.timeScale;
						mState = TimeState.Idle;
					}else {
						var percentToTo = 1f - mTimer / mTimeToChangeToSource;
						Time.timeScale = LerpFloatEased(
							mTargetTimeScale,
							mSourceTimeScale,
							percentToTo
						);
						Time.fixedDeltaTime = mInitialFixedRate * Time.timeScale;
					}
					break;
			}
		}else {
			// The paused time is not counted into the next frame's delta.
			mLastRealtime = Time.realtimeSinceStartup;
		}
	}

	public void ChangeTimeScale(float _targetTimeScale, float _timeToChange, float _timeToHold, float _timeToChangeBack) {
		mTargetTimeScale = _targetTimeScale;
		mTimeToChangeToTarget = _timeToChange;
		mTimeToHold = _timeToHold;
		mTimeToChangeToSource = _timeToChangeBack;

		mState = TimeState.ChangeToTarget;
		mTimer = mTimeToChangeToTarget;
		// The current scale becomes the source, so calling this during a running effect restarts
		// the effect from wherever the scale is now.
		mSourceTimeScale = Time.timeScale;
	}

	private float LerpFloatEased(float _from, float _to, float _percentToTo) {
		// The quartic ease-in-out curve changes the scale slowly at both ends of the transition.
		var value = Easing.Quartic.easeInOut(_percentToTo);
		return _from + value * (_to - _from);
	}

}
