using UnityEngine;

/// <summary>
/// This script makes the camera's viewport rectangle and orthographic size follow the screen-space area
/// between two transforms, as seen by the source camera.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	Camera mCam;
	
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	void Start ()
	{
		mCam = camera;
		// Without a source camera, the main camera does the projection.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Sync the rectangle and the size.
	/// </summary>

	void LateUpdate ()
	{
		
		if (topLeft != null && bottomRight != null)
		{

			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// The viewport rect is normalized with its origin at the bottom left, so the bottom
			// comes from br. tl must be left of and above br.
			Rect rect = new Rect(
				tl.x / Screen.width, 
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width, 
				(tl.y - br.y) / Screen.height);

			// Size follows the viewport height, so a half-height viewport gets half of fullSize.
			float size = fullSize * rect.height;
			
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
			
		}
	}
}
