/// <summary>
/// Three card-play states: none played, right shape, wrong shape.
/// </summary>
public enum CarDriveCardState
{
	NoneCardPlayed,
	CorrectShapePlayed,
	WrongShapePlayed
}
