/*
 * Counts the average speed label up from zero to the mean CardValue of the session's checkpoint
 * performances over a set duration. Init must run before Update, which shows the container on its
 * first call and sets Finished when done.
 */
using UnityEngine;
public class ResultScreenAverageSpeedContainer {
	private float mTimer;
	private float mDuration;
	private UILabel mAvgSpeed;

	private float mAvgSpeedValue;
	
	
	public ResultScreenAverageSpeedContainer (Transform _root) {
		Root = _root;
		mAvgSpeed = _root.FindChild("FieldAverageSpeed").GetComponent<UILabel>();
		mTimer = 0f;
		mDuration = 0f;
		Finished = false;

		mAvgSpeedValue = 0f;

		SetActive(false);
	}

	public bool Finished { get; private set; }

	public Transform Root { get; private set; }
	
	public void Init (float _duration) {
		mTimer = 0f;
		mDuration = _duration;
		Finished = false;

		if (GameSessionManager.SessionData.CheckpointPerformance.Count != 0) {
			float summedPercentage = 0;
			foreach(CheckPointPerformanceInfo performance in GameSessionManager.SessionData.CheckpointPerformance) {
				summedPercentage+=performance.CardValue;
			}
			// Values 60, 80 and 100 give 80; with no checkpoints the label counts to 0.
			mAvgSpeedValue = summedPercentage/GameSessionManager.SessionData.CheckpointPerformance.Count;
		} else {
			mAvgSpeedValue = 0;
		}

		SetActive(false);
	}
	
	public void Update () {
		if (!Finished) {
            if (mTimer == 0f) {
            	SetActive(true);
            }

			// Clamps the overshoot so the last frame prints the exact average.
			if (mTimer > mDuration) {
				mTimer = mDuration;
				Finished = true;
			}
			// the value components of this container were very jumpy. This hardcoded version looks way better
			if (mAvgSpeed.text != string.Format("{0:0.0}", (mAvgSpeedValue * mTimer / mDuration))) {
				mAvgSpeed.text = string.Format("{0:0.0}", (mAvgSpeedValue * mTimer / mDuration));
				AudioController.Play("experience", AudioHolder.AudioHolderTransform);
			}

			mTimer += Time.deltaTime;
		}
	}
	
	public void SetActive (bool _active) {
		Root.gameObject.SetActiveRecursively(_active);
	}
}
