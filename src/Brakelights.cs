/*
 * Drives a car's rear lights from the braking state by setting the "_Intensity" float of the
 * lights material to 1 or 0. It also toggles two halo behaviours when the quality setting allows.
 * The constructor finds the light objects by scene name and disables both trail renderers, which
 * this class never turns back on. Once lit, the lights stay on for at least 0.75 seconds and go
 * off only after that time has passed and braking has stopped.
 */
using UnityEngine;


public class Brakelights
{
	// On/off logic for the brake lights.
	private const float MIN_TIME_BRAKE_LIGHTS_ON = 0.75f;

	private Material mBrakeLightsMaterial;
	private bool mBrakeLightsOn = false;
	private float mBrakeLightsTimeout = 0f;
	private TrailRenderer mBrakeLightTrailRendererLeft;
	private TrailRenderer mBrakeLightTrailRendererRight;
	private Behaviour mBrakeLightHaloRight;
	private Behaviour mBrakeLightHaloLeft;

	public Brakelights()
	{
		mBrakeLightsMaterial = GameObject.Find("lights_back").renderer.material;
		mBrakeLightsTimeout = 0f;
		mBrakeLightsOn = false;

		mBrakeLightTrailRendererLeft = GameObject.Find("BrakeLight_L").GetComponent<TrailRenderer>();
		mBrakeLightTrailRendererRight = GameObject.Find("BrakeLight_R").GetComponent<TrailRenderer>();
		mBrakeLightTrailRendererLeft.enabled = false;
		mBrakeLightTrailRendererRight.enabled = false;

		mBrakeLightHaloRight = mBrakeLightTrailRendererRight.GetComponent("Halo") as Behaviour;
		mBrakeLightHaloLeft = mBrakeLightTrailRendererLeft.GetComponent("Halo") as Behaviour;
		mBrakeLightHaloRight.enabled = false;
		mBrakeLightHaloLeft.enabled = false;
	}

	public bool IsTurnedOn
	{
		get { return mBrakeLightsOn; }
	}

	public void Update(bool _carIsBraking)
	{
		// Do brakelights logic.
		// Turn on brake lights if braking and they aren't on already.
		if (_carIsBraking && mBrakeLightsTimeout <= 0f && !mBrakeLightsOn)
		{
			mBrakeLightsOn = true;
			mBrakeLightsTimeout = MIN_TIME_BRAKE_LIGHTS_ON;
			mBrakeLightsMaterial.SetFloat("_Intensity", 1.0f);

			// Halo use follows the quality flag that GameCore.SetupQuality has set at this moment.
			if (GameCore.EnableBrakeLightsHalo)
			{
				mBrakeLightHaloRight.enabled = true;
				mBrakeLightHaloLeft.enabled = true;
			}
		}

		if (mBrakeLightsOn)
		{
			// The timeout counts down only while the lights are lit. After they go off, it keeps
			// its last value at or below zero, which the turn-on check accepts.
			mBrakeLightsTimeout -= Time.deltaTime;
		}

		// Turn off brake lights if they are on, the timeout is done and the car no longer brakes.
		if (mBrakeLightsTimeout <= 0f && !_carIsBraking)
		{
			mBrakeLightsOn = false;
			mBrakeLightsMaterial.SetFloat("_Intensity", 0f);

			if (GameCore.EnableBrakeLightsHalo)
			{
				mBrakeLightHaloRight.enabled = false;
				mBrakeLightHaloLeft.enabled = false;
			}
		}
	}
}
