/// <summary>
/// Ten kinds of card-play notification; None is zero, the default value.
/// </summary>
public enum CardPlayedNotificatonType
{
	None,
	FarFromCheckpoint,
	CheckpointMissed,
	WrongShape,
	NotEnoughEnergy,
	WrongTerrain,
	Bad,
	Good,
	Perfect,
	Boost
}
