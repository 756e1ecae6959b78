/*
 * Shows a car's backfire flames by switching the renderer of a child particle system named
 * "backfire" on and off, while its emission stays on. Braking arms a two-second window. Inside
 * that window the flames alternate between randomly timed visible and hidden phases. Visible
 * frames may play a sound, limited by a half-second cooldown. Update must run once per frame,
 * because every timer counts down by Time.deltaTime.
 */
using UnityEngine;
using System;

/// <summary>
/// A class to control the backfire effect.
/// </summary>
public class BackFire
{
	private const float BACKFIRE_ENABLED_TIME = 2.0f;
	private const float BACKFIRE_ACTIVATED_TIME = 0.5f;
	private const float BACKFIRE_DEACTIVATED_TIME = 2.5f;
	private const float SOUND_WAIT = 0.5f;

	private ParticleSystem mBackFire;
	private float mBackFireActivatedTimeout;
	private float mBackFireDeactivatedTimeout;
	private float mBackFireEnabled;
	private float mSoundWaitTimer;

	public BackFire(Transform _parent)
	{
		mBackFire = _parent.FindChild ("backfire").GetComponent<ParticleSystem> (); 
		mBackFire.enableEmission = true;
		mBackFire.renderer.enabled = false;

		mBackFireDeactivatedTimeout = 0f;
		System.Random random = new System.Random();
		float sign = Mathf.Sign(0.5f - (float)random.NextDouble());
		// Sign is +1 or -1, so the first visible phase lasts 0.5 plus or minus up to 1 second. It
		// can start at or below zero, which sends the first armed frame straight into the hidden
		// phase.
		mBackFireActivatedTimeout = BACKFIRE_ACTIVATED_TIME + sign * (float)random.NextDouble();
		mBackFireEnabled = 0f;
		mSoundWaitTimer = 0f;
	}

	public void Update(bool _carIsBraking, bool _carIsDrifting)
	{
		if (_carIsBraking && mBackFireEnabled <= 0f)
		{
			mBackFireEnabled = BACKFIRE_ENABLED_TIME;
		}

		if (mBackFireEnabled > 0f)
		{
			mBackFireEnabled -= Time.deltaTime;

			if (mBackFireEnabled <= 0f)
			{
				mBackFire.renderer.enabled = false;
			}
			else if (mBackFireDeactivatedTimeout <= 0f)
			{
				mBackFireActivatedTimeout -= Time.deltaTime;

				if (mBackFireActivatedTimeout > 0f)
				{
					mBackFire.renderer.enabled = true;

					// Gives a 23% chance per visible frame, gated by the sound cooldown.
					if (UnityEngine.Random.value < 0.23f && mSoundWaitTimer <= 0f)
					{
						SoundController.Instance.PlayBackfireSound();
						mSoundWaitTimer = SOUND_WAIT;
					}
				}
				else
				{
					float sign = Mathf.Sign(0.5f - UnityEngine.Random.value);
					// The hidden phase lasts 2.5 times a factor between 0.5 and 1.5, so 1.25 to
					// 3.75 seconds.
					mBackFireDeactivatedTimeout = BACKFIRE_DEACTIVATED_TIME * (1.0f + sign * UnityEngine.Random.value * 0.5f);
					mBackFire.renderer.enabled = false;
				}
			}
			else
			{
				mBackFireDeactivatedTimeout -= Time.deltaTime;

				if (mBackFireDeactivatedTimeout <= 0f)
				{
					float sign = Mathf.Sign(0.5f - UnityEngine.Random.value);
					mBackFireActivatedTimeout = BACKFIRE_ACTIVATED_TIME * (1.0f + sign * UnityEngine.Random.value * 0.5f);
				}
			}
		}

		if (mSoundWaitTimer > 0f)
			mSoundWaitTimer -= Time.deltaTime;
	}
}
