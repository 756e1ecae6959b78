using UnityEngine;

public static class SplineHelper
{
	/// <summary>
	/// The point at t (0..1) of the cubic Bezier curve p0, p1, p2, p3.
	/// </summary>
	public static Vector3 SampleCubicBezier(Vector3 _p0, Vector3 _p1, Vector3 _p2, Vector3 _p3, float _t)
	{
		float u = 1f - _t;
		return u * u * u * _p0 + 3f * u * u * _t * _p1 + 3f * u * _t * _t * _p2 + _t * _t * _t * _p3;
	}
}
