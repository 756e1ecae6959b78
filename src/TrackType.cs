/// <summary>
/// The rallies in unlock order; the value is the database id, the save key and the server level id.
/// </summary>
public enum TrackType
{
	Tutorial = -1,
	Monaco = 0,
	Sweden,
	Mexico,
	Portugal,
	Argentina,
	Greece,
	Italy,
	Finland,
	Germany,
	Australia,
	France,
	Spain,
	GreatBrittain
}
