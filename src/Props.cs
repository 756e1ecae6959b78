using UnityEngine;

/// <summary>
/// Build settings and shared colours. Cheats, leaderboard buttons and the low-performance mode are
/// off, as in a release build on a phone.
/// </summary>
public static class Props
{
	public static readonly bool CheatsAreActive = false;
	public static readonly bool LeaderboardButtonsEnabled = false;
	public static readonly bool LowPerformanceDevice = false;

	/// <summary>
	/// Below this speed (m/s) the car is stopped at once after the finish.
	/// </summary>
	public static readonly float CAR_MIN_SPEED_AT_END_TO_STOP = 1.0f;

	public static readonly Color COLOR_FONT_WHITE = new Color(1f, 1f, 1f, 1f);
	public static readonly Color COLOR_FONT_BLACK = new Color(0f, 0f, 0f, 1f);
	public static readonly Color COLOR_FONT_RED = new Color(0.9f, 0.1f, 0.1f, 1f);
	public static readonly Color COLOR_FONT_BLUE = new Color(0.1f, 0.45f, 0.85f, 1f);
	public static readonly Color COLOR_FONT_GREY50 = new Color(0.5f, 0.5f, 0.5f, 1f);
	public static readonly Color COLOR_FONT_YELLOW = new Color(1f, 0.85f, 0f, 1f);
	public static readonly Color COLOR_TUTORIAL_BLUE = new Color(0f, 0.6f, 0.9f, 1f);

	public static readonly Color CARD_PLAYED_NOTIF_COLOR_WRONG = new Color(0.9f, 0.1f, 0.1f, 1f);
	public static readonly Color CARD_PLAYED_NOTIF_COLOR_BAD = new Color(1f, 0.5f, 0f, 1f);
	public static readonly Color CARD_PLAYED_NOTIF_COLOR_GOOD = new Color(1f, 0.85f, 0f, 1f);
	public static readonly Color CARD_PLAYED_NOTIF_COLOR_PERFECT = new Color(0.2f, 0.85f, 0.2f, 1f);
	public static readonly Color CARD_PLAYED_NOTIF_COLOR_BOOST = new Color(0f, 0.6f, 0.9f, 1f);
}
