/// <summary>
/// One of the car's effects (spray, dust), shown for the terrain the car is on.
/// </summary>
public class ParticleController
{
	private ParticleSystemType mType;
	private Car mCar;

	public ParticleController(ParticleSystemType _type, Car _car)
	{
		mType = _type;
		mCar = _car;
	}

	public void Play()
	{
	}

	public void Stop()
	{
	}

	public void Update()
	{
	}
}
