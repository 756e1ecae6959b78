using UnityEngine;

/// <summary>
/// The car's sounds in the race, played at the car through the audio controller: the start, the
/// motor and the surface it rolls on, drifting and the backfire. They exist only once created for
/// the race's car (at its start, while sound effects are on, or when effects are switched on in
/// the race) and go with the car.
/// </summary>
public class SoundController
{
	private const string CAR_START = "car_start";
	private const string CAR_MOTOR = "car_motor";
	private const string CAR_SURFACE = "car_surface";
	private const string CAR_DRIFT = "car_drift";
	private const string CAR_BACKFIRE = "car_backfire";

	private static SoundController sInstance;

	private AudioObject mMotor;
	private AudioObject mSurface;
	private AudioObject mDrift;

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

	public bool CarSFXInitialized
	{
		get { return mMotor != null; }
	}

	public void InitCarSoundEffects()
	{
		mMotor = Play(CAR_MOTOR);
	}

	public void PlayCarStartSound()
	{
		if (GameProgressManager.Instance.SoundEffectsEnabled)
		{
			InitCarSoundEffects();
		}
		if (CarSFXInitialized)
		{
			Play(CAR_START);
		}
	}

	/// <summary>
	/// The rolling sound goes on while a wheel is on the ground.
	/// </summary>
	public void PlaySurfaceSound(bool _anyWheelGrounded)
	{
		if (!_anyWheelGrounded)
		{
			Stop(mSurface, 0f);
		}
		else if (CarSFXInitialized && mSurface == null)
		{
			mSurface = Play(CAR_SURFACE);
		}
	}

	public void PlayDriftSound()
	{
		if (CarSFXInitialized && mDrift == null)
		{
			mDrift = Play(CAR_DRIFT);
		}
	}

	public void StopDriftSound()
	{
		Stop(mDrift, 0f);
	}

	public void StopCarMotorSound(float _fadeOutTime)
	{
		Stop(mMotor, _fadeOutTime);
	}

	public void PlayBackfireSound()
	{
		if (CarSFXInitialized)
		{
			Play(CAR_BACKFIRE);
		}
	}

	public void PauseCarSounds()
	{
		foreach (AudioObject sound in new AudioObject[] { mMotor, mSurface, mDrift })
		{
			if (sound != null)
			{
				sound.Pause();
			}
		}
	}

	public void UnPauseCarSounds()
	{
		foreach (AudioObject sound in new AudioObject[] { mMotor, mSurface, mDrift })
		{
			if (sound != null)
			{
				sound.Unpause();
			}
		}
	}

	private AudioObject Play(string _id)
	{
		return AudioController.Play(_id, World.Inst.Car.transform);
	}

	private void Stop(AudioObject _sound, float _fadeOutTime)
	{
		if (_sound != null && _sound.IsPlaying())
		{
			_sound.Stop(_fadeOutTime);
		}
	}
}
