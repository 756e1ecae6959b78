/*
 * Holds a play flag for the finish camera; whenever gameplay is not in the End state, the
 * component clears that flag and disables itself.
 */
using UnityEngine;

public class EndCameraTrigger : MonoBehaviour
{
	private bool mStartTriggered;
	
	void Awake ()
	{
	
	}

	void Start ()
	{
	
	}
	
	public void Play()
	{
		mStartTriggered = true;
	}
	
	void Update ()
	{
		if(GameSessionManager.SessionData.CurrentGameplayState != GameSessionManager.GameplayState.End)
		{
			if(mStartTriggered)
			{
				mStartTriggered = false;
				enabled = false;
			}
		}
	}
}
