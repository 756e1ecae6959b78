using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skid marks and dirt left on the road by the car's wheels: numbered in a ring of at most
/// GameCore.MaximumTotalDecals, the oldest giving way to the newest; nothing here draws them.
/// </summary>
public class StreetDecals : MonoBehaviour
{
	/// <summary>
	/// Sideways speed of a wheel over the ground, in metres per second, from which it skids.
	/// </summary>
	public float skidSpeed = 2f;
	public float dirtMinDistanceBehindCar = 1f;
	public float dirtDistVelocityComponent = 1f;

	private int mNextDecal;
	private Dictionary<Transform, Vector3> mLastDirt = new Dictionary<Transform, Vector3>();

	/// <summary>
	/// Lays a skid mark under a skidding wheel every GameCore.TimeBetweenTiremarks; returns whether
	/// the wheel skids. The handbrake always makes the wheels skid.
	/// </summary>
	public bool UpdateTireMarks(Wheel _wheel, WheelHit _hit, Transform _car, Rigidbody _rigidbody, bool _handbrake, ref float _skidmarkTime)
	{
		if (!_handbrake && Mathf.Abs(_wheel.groundSpeed.x) < skidSpeed)
		{
			_skidmarkTime = 0f;
			_wheel.lastSkidmark = -1;
			return false;
		}

		_skidmarkTime += Time.deltaTime;
		if (_skidmarkTime >= GameCore.TimeBetweenTiremarks)
		{
			_skidmarkTime = 0f;
			_wheel.lastSkidmark = AddDecal();
			_wheel.lastEmitPosition = _hit.point;
			_wheel.lastEmitTime = Time.time;
		}
		return true;
	}

	/// <summary>
	/// Leaves dirt where the wheel is once it is at least _minDistance from its last dirt.
	/// </summary>
	public void UpdateDirt(Transform _wheelCollider, Transform _car, float _minDistance)
	{
		Vector3 last;
		if (!mLastDirt.TryGetValue(_wheelCollider, out last) || Vector3.Distance(last, _wheelCollider.position) >= _minDistance)
		{
			mLastDirt[_wheelCollider] = _wheelCollider.position;
			AddDecal();
		}
	}

	private int AddDecal()
	{
		int index = mNextDecal;
		mNextDecal = (mNextDecal + 1) % GameCore.MaximumTotalDecals;
		return index;
	}
}
