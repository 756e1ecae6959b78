/// <summary>
/// Surfaces; TerrainDatabase indexes its rows by the value.
/// </summary>
public enum TerrainType
{
	Asphalt = 0,
	Tarmac = 1,
	Gravel = 2,
	Dirt = 3,
	Loam = 4,
	Mud = 5,
	Ice = 6,
	Sand = 7
}
