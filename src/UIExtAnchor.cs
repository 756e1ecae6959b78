/*
 * Places its object on one of nine sides, either of a widget or of the UI camera's pixel rect,
 * when AnchorTheObject is called rather than every frame. Widget mode works in the widget's local
 * space. Camera mode picks a screen point, converts it to world space and divides it by the UI
 * root's scale. ScreenBase calls it when a screen opens and when objects are added to a screen.
 */
using UnityEngine;

// this script should work in the same way as UIAnchor, however this script can be activated at any time
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/ExtAnchor")]
public class UIExtAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft, 
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}
	
	public static bool showGizmos = true;

#region Variables

    protected Camera uiCamera;
    protected Transform uiRootTrans;
    protected Transform mTrans;
    /// <summary>
    /// Cached in Awake; turns on the half-pixel shift in camera mode.
    /// </summary>
    protected bool mIsWindows;
	
	public UIWidget relativeToWidget;			// uses either the widget or the relativeOffset to position this object
	public float localDepthOffset = 0;			// allows us to have higher buttons and lower images (or some weird like that) - more for anchored UI to be presets then nothing else
	public Side side = Side.Center;           	// what side can it be attached to?
	public Vector2 relativeOffset = Vector2.zero;  // give this object some base offset to positioning
    public bool useLayoutOffset;
    public bool useLayoutOffsetX;
    public bool useLayoutOffsetY;

#endregion Variables
	
	void Awake()
	{
		mTrans = this.transform;
        this.mIsWindows = Application.platform == RuntimePlatform.WindowsEditor ||
                          Application.platform == RuntimePlatform.WindowsPlayer ||
                          Application.platform == RuntimePlatform.WindowsWebPlayer;
	}

    /// <summary>
    /// The camera and the root are looked up once and then cached. Nothing moves while no camera is
    /// found for the object's layer.
    /// </summary>
    public void AnchorTheObject()
	{
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
        }

        if (this.uiRootTrans == null)
        {
            this.uiRootTrans = NGUITools.FindInParents<UIRoot>(this.gameObject).transform;
        }

		
		if (this.relativeToWidget != null && this.uiCamera != null)
		{
			Vector3 r = this.relativeToWidget.cachedTransform.localPosition;
			Vector2 pivotOffset = this.relativeToWidget.pivotOffset;
			Vector2 localWidgetSize = new Vector2(this.relativeToWidget.cachedTransform.localScale.x * this.relativeToWidget.relativeSize.x, this.relativeToWidget.cachedTransform.localScale.y * this.relativeToWidget.relativeSize.y);
			
			// ignore position offset when anchoring onto a widget
			Vector3 pivotPosOffset = new Vector3(pivotOffset.x * localWidgetSize.x, pivotOffset.y * localWidgetSize.y, 0.0f);
			// pivotPos is the widget's position shifted by its pivot offset times its size. The
			// side then moves right by half or all of the width and down by half or all of the
			// height. Example: position (100, 50), pivot offset (-0.5, 0.5) and size 200x80 give
			// pivotPos (0, 90), and Side.Right then gives (200, 50).
			Vector3 pivotPos = r + pivotPosOffset;
			
			Vector2  realWidgetSize = localWidgetSize;
			Vector3 targetLocalPos = pivotPos;
			
			if (this.side != Side.TopLeft)
			{
				if (this.side == Side.Top || this.side == Side.Center || this.side == Side.Bottom)
				{
					targetLocalPos.x = targetLocalPos.x + 0.5f * realWidgetSize.x;
				}
				else if (this.side == Side.TopRight || this.side == Side.Right || this.side == Side.BottomRight)
				{
					targetLocalPos.x = targetLocalPos.x + realWidgetSize.x;
				}
				
				if (this.side == Side.Left || this.side == Side.Center || this.side == Side.Right)
				{
					targetLocalPos.y = targetLocalPos.y - 0.5f * realWidgetSize.y;
				}
				else if (this.side == Side.BottomLeft || this.side == Side.Bottom || this.side == Side.BottomRight)
				{
					targetLocalPos.y = targetLocalPos.y - realWidgetSize.y;
				}
			}
            
			targetLocalPos.z = targetLocalPos.z + this.localDepthOffset;
			
			// In widget mode relativeOffset is a fraction of the widget's size.
			targetLocalPos.x += this.relativeOffset.x  *  realWidgetSize.x;
			targetLocalPos.y += this.relativeOffset.y  *  realWidgetSize.y;
			
			// Rounding to whole units keeps an orthographic UI on pixel boundaries.
			if (this.uiCamera.orthographic)
			{
				targetLocalPos.x = Mathf.RoundToInt(targetLocalPos.x);
				targetLocalPos.y = Mathf.RoundToInt(targetLocalPos.y);
			}
			
            if (this.mTrans.localPosition != targetLocalPos)
            {
                this.mTrans.localPosition = targetLocalPos;
            }
		}
		else if (this.uiCamera != null)
		{
			// Camera mode starts at the centre of the camera's pixel rect, with localDepthOffset
			// as the distance from the camera.
			Rect pixelRect = this.uiCamera.pixelRect;
			float x = (pixelRect.xMin + pixelRect.xMax) * 0.5f;
			float y = (pixelRect.yMin + pixelRect.yMax) * 0.5f;
			
			Vector3 screenPos = new Vector3(x, y, this.localDepthOffset);
			
			if (this.side != Side.Center)
			{
				if (this.side == Side.Right || this.side == Side.TopRight || this.side == Side.BottomRight)
				{
					// Right-hand sides are inset from the edge by ResManager.ViewPort.x and, if
					// enabled, by the right layout distance; left, top and bottom sides follow the
					// same pattern.
					screenPos.x = pixelRect.xMax - ResManager.ViewPort.x;
					if (this.useLayoutOffset || this.useLayoutOffsetX)
					{
						screenPos.x -= ResManager.LayoutDistRight;
					}
				}
				else if (this.side == Side.Top || this.side == Side.Center || this.side == Side.Bottom)
				{
					screenPos.x = x;
				}
				else
				{
					screenPos.x = pixelRect.xMin + ResManager.ViewPort.x;
					if (this.useLayoutOffset || this.useLayoutOffsetX)
					{
						screenPos.x += ResManager.LayoutDistLeft;
					}
				}
				
				if (this.side == Side.Top || this.side == Side.TopRight || this.side == Side.TopLeft)
				{
					screenPos.y = pixelRect.yMax - ResManager.ViewPort.y;
					if (this.useLayoutOffset || this.useLayoutOffsetY)
					{
						screenPos.y -= ResManager.LayoutDistTop;
					}
				}
				else if (this.side == Side.Left || this.side == Side.Center || this.side == Side.Right)
				{
					screenPos.y = y;
				}
				else
				{
					screenPos.y = pixelRect.yMin + ResManager.ViewPort.y;
					if (this.useLayoutOffset || this.useLayoutOffsetY)
					{
						screenPos.y += ResManager.LayoutDistBottom;
					}
				}
			}
			
			// Here relativeOffset is a fraction of the viewport size; for example, 0.1 on a
			// 1000-pixel-wide viewport moves the object 100 pixels.
			screenPos.x += this.relativeOffset.x  *  ResManager.ViewPort.width;
			screenPos.y += this.relativeOffset.y  *  ResManager.ViewPort.height;
			
			if (this.uiCamera.orthographic)
			{
				screenPos.x = Mathf.RoundToInt(screenPos.x);
				screenPos.y = Mathf.RoundToInt(screenPos.y);
                // Windows builds shift the point by half a pixel after rounding.
                if (this.mIsWindows)
                {
                    screenPos.x -= 0.5f;
                    screenPos.y += 0.5f;
                }
			}
			
			screenPos = this.uiCamera.ScreenToWorldPoint(screenPos);
			
			// The root is found by name on each call, and the world point is divided by its scale
			// to give the local position.
			Transform root = GameObject.Find("UI Root (2D)").transform;
			screenPos.x /= root.localScale.x;
			screenPos.y /= root.localScale.y;
			screenPos.z /= root.localScale.z;

            if (this.mTrans.localPosition != screenPos)
            {
                this.mTrans.localPosition = screenPos;
            }
		}
	}
}
