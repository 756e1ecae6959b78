/// <summary>
/// The car's sounds in the race.
/// </summary>
public class SoundController
{
	private static SoundController sInstance;

	public static SoundController Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new SoundController();
			}
			return sInstance;
		}
	}

	public bool CarSFXInitialized { get; private set; }

	public void InitCarSoundEffects()
	{
		CarSFXInitialized = true;
	}

	public void PlayCarStartSound() { }
	public void PlaySurfaceSound(bool _anyWheelGrounded) { }
	public void PlayDriftSound() { }
	public void StopDriftSound() { }
	public void StopCarMotorSound(float _fadeTime) { }
	public void PlayBackfireSound() { }
	public void PauseCarSounds() { }
	public void UnPauseCarSounds() { }
}
