/*
 * Gear and power model for Car. The constructor builds a speed threshold and a force value for
 * each gear from the top speed. Update picks the gear from forward speed, then raises or lowers
 * current power and clamps it to that gear's band. Car reads the power and gear values for
 * acceleration, braking and gear state.
 */
using UnityEngine;

public class Engine
{
    private const float MAX_POWER = 200f;
    private const float BREAK_POWER = 300f;

    private float[] mEngineForceValues;
    private float[] mGearSpeeds;

    private int mCurrentGear;
    private float mCurrentEnginePower;
    private int mNumberOfGears;

    public float CurrentPower
    {
        get { return mCurrentEnginePower; }
    }

    public int CurrentGear
    {
        get { return mCurrentGear; }
    }


    public Engine(float _topSpeed, int _numberOfGears)
    {
        mCurrentGear = 0;
        mCurrentEnginePower = 0f;
        mNumberOfGears = _numberOfGears;

        mEngineForceValues = new float[mNumberOfGears];
        mGearSpeeds = new float[mNumberOfGears];

        // Each gear adds a quarter of what remains. With a top speed of 40: 10, 17.5, 23.125,
        // 27.34. Force values are the squared speeds times 40/27.34 ≈ 1.46.
        float gearSpeed = _topSpeed;
        for (int i = 0; i < mNumberOfGears; i++)
        {
            if (i > 0)
            {
                mGearSpeeds[i] = gearSpeed / 4f + mGearSpeeds[i - 1];
            }
            else
            {
                mGearSpeeds[i] = gearSpeed / 4f;
            }

            gearSpeed -= gearSpeed / 4f;
        }

        float ratio = _topSpeed / mGearSpeeds[mGearSpeeds.Length - 1];


        for (int i = 0; i < mNumberOfGears; i++)
        {
            float gearspeedpow2 = mGearSpeeds[i] * mGearSpeeds[i];
            mEngineForceValues[i] = gearspeedpow2 * ratio;
        }
    }

    public void ResetPower()
    {
        mCurrentEnginePower = 0.0f;
    }

    public float GetForceValueForGear(int _gear)
    {
        return mEngineForceValues[_gear - 1];
    }

    public float GetSpeedForGear(int _gear)
    {
        return mGearSpeeds[_gear - 1];
    }

    public void Update(Vector3 _relativeVelocity, float _throttle)
    {
        mCurrentGear = 0;
        // The gear is the count of thresholds passed among the first n-1, so it never exceeds n-1.
        for (int i = 0; i < mNumberOfGears - 1; i++)
        {
            if (_relativeVelocity.z > mGearSpeeds[i])
            {
                mCurrentGear = i + 1;
            }
        }

        if (_throttle == 0)
        {
            mCurrentEnginePower -= Time.deltaTime * MAX_POWER;
        }
        else if (CarHelper.HaveTheSameSign(_relativeVelocity.z, _throttle))
        {
            // Power rises more slowly as it nears the highest force, depending on
            // EvaluateNormPower. It falls at 200 per second with no throttle and at 300 per second
            // against the motion.
            float val = (mCurrentEnginePower / mEngineForceValues[mEngineForceValues.Length - 1]) * _throttle;
            mCurrentEnginePower += Time.deltaTime * MAX_POWER * CarHelper.EvaluateNormPower(val);
        }
        else
        {
            mCurrentEnginePower -= Time.deltaTime * BREAK_POWER;
        }
        
        if (mCurrentGear == 0)
        {
            mCurrentEnginePower = Mathf.Clamp(mCurrentEnginePower, 0f, mEngineForceValues[0]);
        }
        else
        {
            // Power stays between the previous and current gear's force values; gear 0 ranges from
            // 0 to the first value.
            mCurrentEnginePower = Mathf.Clamp(mCurrentEnginePower, mEngineForceValues[mCurrentGear - 1], mEngineForceValues[mCurrentGear]);
        }
    }
}
