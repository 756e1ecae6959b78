/*
 * Marks itself as a popup in Awake and exits when its exit message arrives.
 */
using UnityEngine;

public class TestPopupScreen : ScreenBase
{
	public TestPopupScreen()
		: base()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		IsPopup = true;
	}

	private void OnExit(GameObject _sender)
	{
		ExitScreen();
	}
}
