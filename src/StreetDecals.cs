using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skid marks and dirt left on the road by the car's wheels: decal positions in a ring of at most
/// GameCore.MaximumTotalDecals, the oldest giving way to the newest. A skid mark joins the wheel's
/// previous one into a strip.
/// </summary>
public class StreetDecals : MonoBehaviour
{
	/// <summary>
	/// Sideways speed of a wheel over the ground, in metres per second, from which it skids.
	/// </summary>
	public float skidSpeed = 2f;
	public float dirtMinDistanceBehindCar = 1f;
	public float dirtDistVelocityComponent = 1f;

	private Vector3[] mDecals;
	/// <summary>
	/// For each skid mark the mark it continues, -1 at the start of a strip or for dirt.
	/// </summary>
	private int[] mJoinedTo;
	private int mNextDecal;
	private Dictionary<Transform, Vector3> mLastDirt = new Dictionary<Transform, Vector3>();

	void Start()
	{
		mDecals = new Vector3[GameCore.MaximumTotalDecals];
		mJoinedTo = new int[GameCore.MaximumTotalDecals];
	}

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
			_wheel.lastSkidmark = AddDecal(_hit.point, _wheel.lastSkidmark);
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
			AddDecal(_wheelCollider.position, -1);
		}
	}

	private int AddDecal(Vector3 _position, int _joinedTo)
	{
		int index = mNextDecal;
		mDecals[index] = _position;
		mJoinedTo[index] = _joinedTo;
		mNextDecal = (mNextDecal + 1) % mDecals.Length;
		return index;
	}
}
