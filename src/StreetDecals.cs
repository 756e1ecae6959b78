using UnityEngine;

/// <summary>
/// Skid marks and dirt left on the road by the car's wheels.
/// </summary>
public class StreetDecals : MonoBehaviour
{
	public float dirtMinDistanceBehindCar = 1f;
	public float dirtDistVelocityComponent = 1f;

	/// <summary>
	/// Lays a skid mark under a skidding wheel; returns whether the wheel skids.
	/// </summary>
	public bool UpdateTireMarks(Wheel _wheel, WheelHit _hit, Transform _car, Rigidbody _rigidbody, bool _handbrake, ref float _skidmarkTime)
	{
		return _handbrake;
	}

	public void UpdateDirt(Transform _wheelCollider, Transform _car, float _minDistance)
	{
	}
}
