/*
 * Moves an overhead track-view camera and paints a full-screen gradient before each render.
 * SetTarget starts an eased one-second glide to a point at height 100, and LateUpdate advances
 * that glide. JumpToPosition places the camera at once, clamped to the bounds from SetBoundaries,
 * and stops any glide.
 */
using UnityEngine;

public class PacenotesTrackCamera : MonoBehaviour
{
	public Material gradientMaterial;
	
	public Vector3 TargetPosition { get; private set; }
	
	private Camera mCamera;
	private float mTimeMoving;
	private Vector3 mInitialPos = Vector3.zero;
	
	private float mMinX;
	private float mMaxX;
	private float mMinY;
	private float mMaxY;
	
	private const float MAX_TIME_MOVING = 1f; // seconds
	
	private bool mMovingEnabled;
	

	private void Awake()
	{
		mCamera = transform.GetComponent<Camera>();
		TargetPosition = Vector3.zero;
		mInitialPos = Vector3.zero;
		mTimeMoving = 0f;
		mMovingEnabled = false;
	}
	
	private void LateUpdate()
	{
		if(mMovingEnabled)
		{
			mTimeMoving += Time.deltaTime;
			if(mTimeMoving > MAX_TIME_MOVING)
			{
				mCamera.transform.position = TargetPosition;
				mMovingEnabled = false;
			}
			else
			{
				// The fraction of MAX_TIME_MOVING that has passed, after easing, sets how far the
				// camera lies between its start and the target; once past the limit, the camera
				// snaps to the target.
				mCamera.transform.position = Vector3.Lerp(mInitialPos, TargetPosition, Easing.Quartic.easeOut(mTimeMoving / MAX_TIME_MOVING));
			}
		}
	}
	
	
	public void SetTarget(Vector2 _target)
	{
		mInitialPos = transform.position;
		mTimeMoving = 0f;
		// The 2D target's y becomes world z; unlike JumpToPosition, no bounds are applied here.
		TargetPosition = new Vector3(_target.x, 100, _target.y);
		mMovingEnabled = true;
	}
	
	public void JumpToPosition(Vector3 _pos)
	{
		// The track-image y bounds clamp world z. SetBoundaries must run first, or every bound is
		// 0 and x and z clamp to 0.
		Vector3 newPos = new Vector3(Mathf.Clamp(_pos.x, mMinX, mMaxX), _pos.y, Mathf.Clamp(_pos.z, mMinY, mMaxY));
		mCamera.transform.position = newPos;
		mTimeMoving = 0f;
		mMovingEnabled = false;
	}
	
	/// <summary>
	/// Sets the boundaries of the track images.
	/// </summary>
	public void SetBoundaries(float _minX, float _maxX, float _minY, float _maxY)
	{
		mMinX = _minX;
		mMaxX = _maxX;
		mMinY = _minY;
		mMaxY = _maxY;
	}
	
	private void OnPreRender()
    {
		GL.PushMatrix ();
		gradientMaterial.SetPass(0);
		GL.LoadOrtho ();
		GL.Color (Color.white);
    	GL.Begin (GL.QUADS);
		GL.TexCoord(new Vector3(0,0,0)); 
		// LoadOrtho maps 0..1 to the screen, so these four vertices cover the whole view, with the
		// gradient texture mapped corner to corner.
		GL.Vertex3(0,0, .99f);
		GL.TexCoord(new Vector3(0,1,0));
		GL.Vertex3(0,1, .99f);
		GL.TexCoord(new Vector3(1,1,0));
		GL.Vertex3(1,1, .99f);
		GL.TexCoord(new Vector3(1,0,0)); 
		GL.Vertex3(1,0, .99f);
    	GL.End();
		GL.PopMatrix ();
	}
}
