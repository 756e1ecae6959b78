using UnityEngine;

/// <summary>
/// One of the car's effects (spray, dust): the particle systems under the car's
/// "Particles/&lt;type&gt;" object. Once played, they run on every terrain whose table row plays the
/// effect by itself, as long as the quality settings allow particles.
/// </summary>
public class ParticleController
{
	private ParticleSystemType mType;
	private Car mCar;
	private ParticleSystem[] mSystems;
	private bool mPlaying;
	private bool mRunning;

	public ParticleController(ParticleSystemType _type, Car _car)
	{
		mType = _type;
		mCar = _car;
		Transform effect = _car.transform.FindChild("Particles/" + _type);
		mSystems = effect != null ? effect.GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[0];
	}

	public void Play()
	{
		mPlaying = true;
		Update();
	}

	public void Stop()
	{
		mPlaying = false;
		Update();
	}

	/// <summary>
	/// Follows the terrain the car is on.
	/// </summary>
	public void Update()
	{
		ParticleSystemData data = Data.ParticleSystems.Get(mType, mCar.DriveInfo.TerrainValues.Type);
		bool run = mPlaying && GameCore.EnableParticles && data != null && data.AutoPlay;
		if (run != mRunning)
		{
			mRunning = run;
			foreach (ParticleSystem system in mSystems)
			{
				if (run)
				{
					system.Play();
				}
				else
				{
					system.Stop();
				}
			}
		}
	}
}
