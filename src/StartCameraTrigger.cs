/*
 * After Play has been called, waits until gameplay leaves the Start state, then hands over to the
 * race camera and disables itself so that it fires only once.
 */
using UnityEngine;

public class StartCameraTrigger : MonoBehaviour
{
	private CameraController mCamController;
	private bool mStartTriggered;
	
	void Awake ()
	{
	
	}

	void Start ()
	{
		mCamController = World.Inst.CameraController;
	}
	
	public void Play()
	{
		mStartTriggered = true;
	}
	
	void Update ()
	{
		if(GameSessionManager.SessionData.CurrentGameplayState != GameSessionManager.GameplayState.Start)
		{
			if(mStartTriggered)
			{
				mStartTriggered = false;
				mCamController.StartRaceCamera();
				enabled = false;
			}
		}
	}
}
