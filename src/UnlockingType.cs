/// <summary>
/// Three unlocking kinds; Level is zero and so the default value.
/// </summary>
public enum UnlockingType
{
	Level,
	Level_UnlockCamp,
	Code
}
