/// <summary>
/// What happened at one checkpoint of a race: the card's value, the event, the timing and the XP won.
/// </summary>
public class CheckPointPerformanceInfo
{
	public int CardValue;
	public CardController.CardEvent CardEvent;
	public float XPValue;
	public Checkpoint.PositionTiming Timing;
}
