using UnityEngine;

/// <summary>
/// Unit conversion and small maths for the car and its engine.
/// </summary>
public static class CarHelper
{
	public static float Convert_Miles_Per_Hour_To_Meters_Per_Second(float _mph)
	{
		return _mph * 0.44704f;
	}

	/// <summary>
	/// True when both values point the same way; 0 counts as positive (Mathf.Sign(0) == 1).
	/// </summary>
	public static bool HaveTheSameSign(float _a, float _b)
	{
		return Mathf.Sign(_a) == Mathf.Sign(_b);
	}

	/// <summary>
	/// How strongly the power still grows at a given share (0..1) of the top gear's power: full at
	/// rest, falling towards the top.
	/// </summary>
	public static float EvaluateNormPower(float _normPower)
	{
		return 1f - Mathf.Clamp01(_normPower) * 0.9f;
	}
}
