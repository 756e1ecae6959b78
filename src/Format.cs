/// <summary>
/// Text formats shared by the screens.
/// </summary>
public static class Format
{
	/// <summary>
	/// A race time in seconds as m:ss.hh; a track never raced (infinite time) shows dashes.
	/// </summary>
	public static string RaceTimes(float _seconds)
	{
		if (float.IsInfinity(_seconds) || float.IsNaN(_seconds))
		{
			return "-:--.--";
		}
		int hundredths = (int)System.Math.Round(_seconds * 100f);
		return string.Format("{0}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
	}
}
