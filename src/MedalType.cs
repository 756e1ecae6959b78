/// <summary>
/// Medals from easiest to hardest; 0 means no medal.
/// </summary>
public enum MedalType
{
	Bronze = 1,
	Silver = 2,
	Gold = 3
}
