using UnityEngine;

/// <summary>
/// Chase camera for the car in m_target. CameraController drives it through UpdateCamera on the
/// fixed step, so LateUpdate is left empty.
/// </summary>
public class CameraAnimation : MonoBehaviour
{
	private const float TIME_SWITCHING_TO_END_CAMERA = 0f;
	
	public static CameraAnimation Instance = null;
	public Transform m_target;
	
	public float SSLerpFactor = 20f;
	public float m_minCameraOffset = 20f;
	public float m_maxCameraOffset = 30f;
	public float m_minFieldOfView = 15f;
	public float m_zoomOffsetBehindCar = 25f;
	public float m_zoomEndLookAhead = 3f;
	
	public float TimeUntilDestiny { get; private set; }

	public float STEP_CAMERA_FORWARD_DISTANCE = 15f;
	
	private Vector3 mLastTargetPos = Vector3.zero;
	private Vector3 mTargetPosition = Vector3.zero;
	private Quaternion mTargetRotation = Quaternion.identity;
	
	private Car mCar;
	private Camera mFollowCamera;
	private Vector3 mOffsetDir;
	
	private float mZoomStartTrackProgress;
	private float mZoomProgress;
	private float mZoomStartFieldOfView;
	private float mZoomStartCameraForwardDist;
	private bool mZooming;
	

	private void Awake()
	{
		Instance = this;
		
		mFollowCamera = transform.GetComponent<Camera>();
		// m_target must carry a Car component. The speed factors below read its TopSpeed and
		// rigidbody.
		mCar = m_target.gameObject.GetComponent<Car>();
		
		TimeUntilDestiny = TIME_SWITCHING_TO_END_CAMERA;
		mZooming = false;
	}

    /// <summary>
	/// Inits the camera.(move the camera to its starting position)
	/// </summary>
	/// <param name="_positionInitial">Position initial.</param>
	/// <param name="_rotationInitial">Rotation initial.</param>
	public void InitCamera(Vector3 _positionInitial, Quaternion _rotationInitial)
	{
		// These three reads must come before the pose is overwritten. The chase keeps the rotation
		// and offset direction the camera had in the scene, not those of the start pose.
		mTargetRotation = transform.rotation;
		mLastTargetPos = mFollowCamera.transform.position;
		// The camera sits back along its own view direction, so positive offsets place it behind
		// the target point.
		mOffsetDir = -mFollowCamera.transform.forward;
		
		transform.position = _positionInitial;
		transform.rotation = _rotationInitial;
	}

	// LateUpdate is called once per frame
	public void LateUpdate ()
	{
		
	}
	
	/// <summary>
	/// Updates the camera according to the delta time
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public void UpdateCamera(float deltaTime)
	{
    	UpdateFlyAheadCamera(deltaTime);
	}
	
	/// <summary>
	/// Updates the fly ahead camera.
	/// </summary>
	private void UpdateFlyAheadCamera(float deltaTime)
	{
		if(TimeUntilDestiny <= 0f)
		{
			// Ranges from 0 to 2. The Lerp below clamps it, so the full offset is reached at half
			// of top speed.
			float factorCamDist = GetCamDistFactorBasedOnCarSpeed();
			
			Vector3 offset;
			
			// Zoom behind car
			if (mZooming) {
				// Clamped to 0..1. It is 0 where TriggerEndZoom was called and 1 at the track's
				// end progress.
				mZoomProgress = Mathf.InverseLerp(mZoomStartTrackProgress, World.Inst.TrackController.EndTrackProgress, World.Inst.CarDriveInfo.TrackValues.CurrentCarProgress);
				mFollowCamera.fieldOfView = Mathf.Lerp(mZoomStartFieldOfView, m_minFieldOfView, mZoomProgress);
				STEP_CAMERA_FORWARD_DISTANCE = Mathf.Lerp(mZoomStartCameraForwardDist, m_zoomEndLookAhead, mZoomProgress);
				
				Vector3 behindCarOffset = -mCar.transform.forward * m_zoomOffsetBehindCar;
				
				offset = mOffsetDir * Mathf.Lerp(m_minCameraOffset, m_maxCameraOffset, factorCamDist) + behindCarOffset * mZoomProgress;
				
				// The turn rate is scaled by the zoom progress, so the rotation holds still when
				// the zoom starts and tightens toward the finish.
				mFollowCamera.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(World.Inst.CarDriveInfo.TrackValues.CameraTarget - mFollowCamera.transform.position), deltaTime * GetCamSpeedFactorBasedOnCarSpeed() * mZoomProgress);
			}
			else {
				// normal chase camera
				offset = mOffsetDir * Mathf.Lerp(m_minCameraOffset, m_maxCameraOffset, factorCamDist);
				// Turns toward the rotation captured in InitCamera at half the speed factor.
				mFollowCamera.transform.rotation = Quaternion.Slerp(transform.rotation, mTargetRotation, deltaTime * GetCamSpeedFactorBasedOnCarSpeed() * 0.5f);
			}
			
			
			Vector3 camTarget = World.Inst.CarDriveInfo.TrackValues.CameraTarget + offset;
			
			// The speed factor is 0 at or below 1 unit/s. Then t is 0 inside SuperSmoothLerp and
			// the result is NaN.
			Vector3 smoothedPosition = SuperSmoothLerp(mFollowCamera.transform.position, mLastTargetPos, camTarget, GetCamSpeedFactorBasedOnCarSpeed(), deltaTime);
			
			// Only x is checked. On NaN the camera keeps its last position for this step.
			if (!float.IsNaN(smoothedPosition.x))
			{
				mFollowCamera.transform.position = smoothedPosition;
			}
			
			// SuperSmoothLerp needs the previous target to estimate how fast the target moves.
			mLastTargetPos = camTarget;
		}
		else
		{
			TimeUntilDestiny -= deltaTime;
			
			if(TimeUntilDestiny <= 0f)
			{
				// Clamped to exactly 0 so the equality test in CameraController can fire.
				TimeUntilDestiny = 0f;
			}
			
			mFollowCamera.transform.position = Vector3.Slerp(mLastTargetPos, mTargetPosition, (TIME_SWITCHING_TO_END_CAMERA - TimeUntilDestiny) / TIME_SWITCHING_TO_END_CAMERA);
		}
	}
	
	/// <summary>
	/// Jumps the camera to the target position
	/// </summary>
	public void JumpToPosition()
	{
		// Places the camera at the minimum offset behind the target with no smoothing, as used
		// when there is no start camera.
		mFollowCamera.transform.position = m_target.position + mOffsetDir * m_minCameraOffset;
	}
	
	/// <summary>
	/// Switches camera to the target position.
	/// </summary>
	/// <param name="_transform">The transform to switch to.</param>
	public void SwitchToEndCamera(Transform _transform)
	{
		// With the switch time at 0, the chase branch keeps running and CameraController starts
		// the finish camera on the next fixed step.
		TimeUntilDestiny = TIME_SWITCHING_TO_END_CAMERA;
		
		mTargetPosition = _transform.position;
		
		mLastTargetPos = mFollowCamera.transform.position;
	}

	/// <summary>
	/// Starts the zoom from the current field of view and look-ahead distance so there is no jump.
	/// The current car progress is the zoom's 0 point.
	/// </summary>
	public void TriggerEndZoom()
	{
		mZoomStartTrackProgress = World.Inst.CarDriveInfo.TrackValues.CurrentCarProgress;
		mZoomStartFieldOfView = mFollowCamera.fieldOfView;
		mZoomStartCameraForwardDist = STEP_CAMERA_FORWARD_DISTANCE;
		
		mZoomProgress = 0f;
		mZooming = true;
	}
	
	/// <summary>
	/// Transforms local axis to world axis.
	/// </summary>
	/// <returns>The translated axis.</returns>
	private Vector3 TransformNormal(Vector3 normal, Matrix4x4 matrix)
	{
		Vector3 final = new Vector3();
		
	    Vector3 m = new Vector3(matrix.m00, matrix.m01, matrix.m02);
	    Vector3 n = new Vector3(matrix.m10, matrix.m11, matrix.m12);
	    Vector3 o = new Vector3(matrix.m20, matrix.m21, matrix.m22);
	
	    final.x = Vector3.Dot(normal, m);
	    final.y = Vector3.Dot(normal, n);
	    final.z = Vector3.Dot(normal, o);
		
		return final;
	}
	
	/// <summary>
	/// Gets the camera distance factor based on car speed.
	/// </summary>
	/// <returns>The camera distance factor based on car speed.</returns>
	private float GetCamDistFactorBasedOnCarSpeed()
	{
		// Example: min 20, max 30, car at a quarter of top speed. The factor is 0.5 and the offset
		// is 25.
		return Mathf.InverseLerp(0f, mCar.TopSpeed, mCar.rigidbody.velocity.magnitude) * 2f;
	}
	
	/// <summary>
	/// Gets the camera speed factor based on car speed.
	/// </summary>
	/// <returns>The camera speed factor based on car speed.</returns>
	private float GetCamSpeedFactorBasedOnCarSpeed()
	{
		// Ranges from 0 to SSLerpFactor. It stays 0 until the car exceeds 1 unit/s.
		return Mathf.InverseLerp(1f, mCar.TopSpeed, mCar.rigidbody.velocity.magnitude) * SSLerpFactor;
	}
	
	private void OnDrawGizmos()
	{
	}	
	
	/// <summary>
	/// Lerps smoothly according to the delta time
	/// </summary>
    private Vector3 SuperSmoothLerp(Vector3 pastPosition, Vector3 pastTargetPosition, Vector3 targetPosition, float speed, float deltaTime)
    {
        float t = deltaTime * speed;
        Vector3 v = (targetPosition - pastTargetPosition) / t;
        Vector3 f = pastPosition - pastTargetPosition + v;
        return targetPosition - v + f * Mathf.Exp(-t);
    }
}
