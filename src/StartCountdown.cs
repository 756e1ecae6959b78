/*
 * Drives three start-light sprites from GameSessionManager.SessionData.StartCountdown. Each time
 * the countdown crosses a whole second, one light is hidden and a sound plays, and
 * TurOnGreenLights relights all three in green.
 */
using UnityEngine;

public class StartCountdown
{
	private float mLastTime;
	private UISprite[] mLights;
	
	public StartCountdown(GameObject _startLightGO)
	{

		// A previous time well above any countdown value, so that the first update does not depend
		// on an uninitialised value.
		mLastTime = 10f;
		mLights = new UISprite[3];
		
		for (int i = 0; i < 3; ++i)
			mLights[i] = _startLightGO.transform.Find("Light_" + (i+1).ToString()).GetComponent<UISprite>();			
	}
	
	public void Init()
	{
		for (int i = 0; i < 3; ++i)
		{
			mLights[i].spriteName = "starting_light_red";
			mLights[i].enabled = true;
		}
	}
	
	//Count 3 lights to count down. Then on the 4th countdown (0) show green lights
	public void UpdateStartCountdown()
	{
		float sessionTime = GameSessionManager.SessionData.StartCountdown;
		
		if (sessionTime >= 0)
		{
			int time = Mathf.CeilToInt(sessionTime);
			
			// Fires on the frame the countdown drops past a whole second. For example, previous
			// 2.01 and current 1.99 give time 2, so TurnOffLight(1) runs; crossing 3 hides index 0
			// and crossing 1 hides index 2.
			if (mLastTime >= time && sessionTime < time)
			{
				AudioController.Play("countdown_yellow", AudioHolder.AudioHolderTransform);
				TurnOffLight(3 - time);
				
			}
			
			// Stored every frame so the next update can tell whether a second boundary was
			// crossed.
			mLastTime = sessionTime;

			
		}

	}
	
	private void TurnOffLight(int _index)
	{
		mLights[_index].enabled = false;		
	}

	public void TurOnGreenLights()
	{
		AudioController.Play("countdown_green", AudioHolder.AudioHolderTransform);

		for (int i = 0; i < 3; ++i)
		{
			mLights[i].spriteName = "starting_light_green";
			mLights[i].enabled = true;
		}
	}
}
