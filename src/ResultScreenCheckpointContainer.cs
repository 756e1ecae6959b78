using UnityEngine;
public class ResultScreenCheckpointContainer {
	private float mTimer;
	private float mTimeBeforeCheckpoint;
	private float mDurationPerCheckpoint;
	private float mCheckpointRemaining;

	private int mCurrentValue;
	private int mCheckpointToRemove;
	private int mTargetValue;
	private int mCheckpointCurrentGain;

    private UILabel mCheckpointOverviewLabel;
    private UILabel mXPGainedLabel;


	public ResultScreenCheckpointContainer (Transform _root1, Transform _root2) {
		Root = _root1;

		mCheckpointOverviewLabel = _root1.FindChild("FieldXpGained").GetComponent<UILabel>();
		mXPGainedLabel = _root2.FindChild("FieldXpGained").GetComponent<UILabel>();
		
		mTimer = 0f;
		mTimeBeforeCheckpoint = 0f;
		mDurationPerCheckpoint = 0f;
		mCheckpointRemaining = 0f;
		mCheckpointCurrentGain = 0;
		Finished = false;
		SetActive(false);
	}

	public bool Finished { get; private set; }

	public Transform Root { get; private set; }
	
	/// <summary>
	/// Takes the XP gain as the starting figure for the "+N XP" label; the checkpoint total counts
	/// up from 0 to the card value.
	/// </summary>
	public void Init (float _durationPerCheckpoint, uint _valueTarget) {
		mTimer = 0f;
		mTimeBeforeCheckpoint = 0f;
		mDurationPerCheckpoint = _durationPerCheckpoint;
		mCheckpointRemaining = mDurationPerCheckpoint;

		mCheckpointOverviewLabel.text = CardUtility.GetCardValue(GameSessionManager.SessionData.CheckpointPerformance).ToString();
		
		mCurrentValue = 0;
		mTargetValue = CardUtility.GetCardValue(GameSessionManager.SessionData.CheckpointPerformance);
		
		mCheckpointToRemove = (int)_valueTarget;
		
		mCheckpointCurrentGain = 0;

		Finished = false;
		SetActive(false);
	}
	
	public void Update () {
        if(mCurrentValue != mTargetValue) {
            if (mTimer == 0f) {
                AudioController.Play("uiswitch", AudioHolder.AudioHolderTransform);
            }

            SetActive(true);
           	
			mTimer += Time.deltaTime;
			
            // Past the remaining time, jump straight to the target. This path uses
            // mCheckpointCurrentGain from the frame before, then sets it to 1.
            if (mTimer > mCheckpointRemaining) {
                mCurrentValue += mTargetValue - mCurrentValue;
            	mCheckpointToRemove -= mCheckpointCurrentGain;
            	mCheckpointCurrentGain = 1;
            } else {
            	// Otherwise step one checkpoint per frame. While still within one checkpoint
            	// duration, the remaining time shrinks by one step; after that it is forced to 0,
            	// so the next frame takes the jump above.
            	if(mTimer <= mDurationPerCheckpoint){
            		mCheckpointRemaining -= mDurationPerCheckpoint;
            	} else {
            		mCheckpointRemaining = 0;
            	}
				mCheckpointToRemove+=mCheckpointCurrentGain;
				mCheckpointCurrentGain = 0;
				mCurrentValue++;
				
            }
            mCheckpointOverviewLabel.text = mCurrentValue.ToString();
            mXPGainedLabel.text = "+"+mCheckpointToRemove.ToString()+" XP";
		} else {
			// When the count reaches its target, the XP label is cleared and Finished is set; a
			// target of 0 finishes on the first Update without showing anything.
			mXPGainedLabel.text = "";
			Finished = true;
		}	
	}
	
	public void SetActive (bool _active) {
    	Root.gameObject.SetActiveRecursively(_active);
	}
}
