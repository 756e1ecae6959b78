/*
 * Briefly zooms the attached camera's field of view whenever any collider enters its trigger. It
 * eases to targetAngle, holds, then eases back to the angle read in Awake. Update steps a
 * four-state machine, with a timer counting down the length of each phase. The timer runs on
 * unscaled real time.
 */
using UnityEngine;

public class ZoomCam : MonoBehaviour
{
	private enum ZoomState
	{
		Idle,
		ChangeToTarget,
		Holding,
		ChangeToSource
	}

	public float timeToChangeToTarget = .5f;
	public float timeToHold = .5f;
	public float timeToChangeToSource = .5f;
	public float targetAngle = 50f;
	
	private ZoomState mState;
	private float mTimer;
	private float sourceAngle;
	
	private float mLastRealtime;

	// Use this for initialization
	private void Awake ()
	{
		// Every zoom returns to this angle from Awake, so a field-of-view change made elsewhere is
		// overwritten when a zoom ends.
		sourceAngle = camera.fieldOfView;
		
		mState = ZoomState.Idle;
		mLastRealtime = Time.realtimeSinceStartup;
	}

	// Update is called once per frame
	private void Update ()
	{
		// use realtimeSinceStartup instead of deltaTime to disregard slow motion effect
		float deltaTime = Time.realtimeSinceStartup - mLastRealtime;
		mLastRealtime = Time.realtimeSinceStartup;
		
		switch(mState)
		{
		case ZoomState.Idle:
			break;
		case ZoomState.ChangeToTarget:
			mTimer -= deltaTime;
			if(mTimer <= 0f)
			{
				camera.fieldOfView = targetAngle;
				mState = ZoomState.Holding;
				mTimer = timeToHold;
			}
			else
			{
				// Turns the remaining time into progress: with timeToChangeToTarget at 0.5 and 0.2
				// s left, progress is 0.6.
				float percentToTo = 1f - (mTimer/timeToChangeToTarget);
				camera.fieldOfView = LerpFloatEased(sourceAngle, targetAngle, percentToTo);
			}
			break;
		case ZoomState.Holding:
			mTimer -= deltaTime;
			// When the hold runs out, the timer is reset for the return phase; the field of view
			// stays at targetAngle meanwhile.
			if(mTimer <= 0f)
			{
				mState = ZoomState.ChangeToSource;
				mTimer = timeToChangeToSource;
			}
			break;
		case ZoomState.ChangeToSource:
			mTimer -= deltaTime;
			if(mTimer <= 0f)
			{
				camera.fieldOfView = sourceAngle;
				mState = ZoomState.Idle;
			}
			else
			{
				float percentToTo = 1f - (mTimer/timeToChangeToSource);
				camera.fieldOfView = LerpFloatEased(targetAngle, sourceAngle, percentToTo);
			}
			break;
		}
	}
	
	/// <summary>
	/// Starts the camera zoom when car enters its trigger
	/// </summary>
	/// <param name="other">The car.</param>
	private void OnTriggerEnter(Collider other)
	{
		// A new entry during a zoom restarts the change-to-target phase, which eases from
		// sourceAngle rather than from the current angle.
		mState = ZoomState.ChangeToTarget;
		mTimer = timeToChangeToTarget;
	}
	
	private float LerpFloatEased(float _from, float _to, float _percentToTo)
	{
		float percentEased = Easing.Quartic.easeInOut(_percentToTo);
		// Interpolates linearly on the eased fraction, so 0 gives _from and 1 gives _to.
		return _from + (percentEased * (_to - _from));
	}
}
