/// <summary>
/// Three outcomes of unlocking a card; NotFound is zero, the default value.
/// </summary>
public enum CardUnlockResult
{
	NotFound,
	SuccessfullyUnlocked,
	AlreadyUnlocked
}
