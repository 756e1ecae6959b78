/*
 * Blacks out the splash, hides the top bar and deactivates itself on open, then starts exiting at
 * once. Closing shows the top bar again, opens the main menu and starts the menu music. While
 * active, it also exits once its 1.75-second timer has run out and game progress has loaded.
 */
using UnityEngine;

class SplashScreen : ScreenBase
{
	protected const float TIME_SHOW_LOGO = 1.75f;
	protected float mTimer;

	public SplashScreen()
	{
		TransitionOnTime = 0.0f;
		TransitionOffTime = 0.0f;
		TransitionOn = TransitionType.Custom;
		TransitionOff = TransitionType.Custom;
		mTimer = TIME_SHOW_LOGO;
	}

	public override void Open()
	{
		base.Open();

		ScreenManager.Instance.ForceBlack = true;
		transform.Find("Panel/AnchorCenter/BlackBG").GetComponent<UISprite>().color = Color.black;
		transform.Find("Panel/AnchorTopLeft/Sprite (rallytheworld_font)").GetComponent<UISprite>().color = Color.black;

		TopBar.Instance.HideTopBar(true);

		gameObject.SetActiveRecursively(false);

		ExitScreen();
	}

	public override void Close()
	{
		base.Close();

		TopBar.Instance.Show(true);
		ScreenManager.Instance.OpenScreen("MainMenuScreen");
		AudioController.PlayMusic("Menu");
	}

	public override void UpdateScreen(bool otherScreenHasFocus, bool coveredByOtherScreen)
	{
		base.UpdateScreen(otherScreenHasFocus, coveredByOtherScreen);

		switch (ScreenState)
		{
			case ScreenState.Active:
				mTimer -= Time.deltaTime;
				// Both conditions must hold, so a slow progress load keeps the screen up past 1.75
				// seconds.
				if (mTimer <= 0.0f && GameProgressManager.Instance.IsLoaded)
				{
					ExitScreen();
				}
				break;
		}
	}

	public override void ExitScreen()
	{
		base.ExitScreen();
	}
}
