/// <summary>
/// Car effects; ParticleSystemDatabase packs the value with the terrain as type * 100 + terrain.
/// </summary>
public enum ParticleSystemType
{
	RearSpray = 1,
	SideSpray = 2,
	FrontWheelsDust = 3,
	RearWheelsDust = 4
}
