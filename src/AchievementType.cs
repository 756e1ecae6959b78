/// <summary>
/// Values are dictionary keys and are saved as int: keep them stable. None is the not-found answer.
/// </summary>
public enum AchievementType
{
	None = 0,
	AccumulateKilometers = 1,
	AchieveXTimesPerfectTiming = 2,
	AllPacenotes = 3,
	FinishFirstRace = 4,
	GoldMedalInEachRace = 5,
	UnlockAllCardSlots = 6,
	UnlockPacenoteUsingCode = 7,
	WinFirstMedal = 8,
	WinRaceWithOnlyGoodOrPerfectTimings = 9,
	WinRaceWithOnlyPerfectTimings = 10
}
