/*
 * Test screen whose buttons open the test popup, open the second test screen with a Top
 * transition-on, or exit.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestScreen : ScreenBase
{
	public TestScreen()
		: base()
	{
	}

	private void OnCreate1(GameObject _sender)
	{
		ScreenManager.Instance.OpenScreen("TestPopupScreen");
	}

	private void OnCreate2(GameObject _sender)
	{
		ScreenBase screen = ScreenManager.Instance.OpenScreen("TestScreen2");
		screen.TransitionOn = TransitionType.Top;
	}

	private void OnExit(GameObject _sender)
	{
		ExitScreen();
	}
}
