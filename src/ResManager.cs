/*
 * Computes a letterboxed viewport whose aspect ratio is clamped between 1.3333 and 1.7778
 * (inverted in portrait). From it, it derives a virtual resolution, a centered layout area and a
 * texture quality tier, and publishes them through static properties. Initialize runs the setup
 * steps in a fixed order, and each step reads the statics written by the steps before it: aspect
 * ratios, screen viewport, black bars, virtual viewport, layout port, texture quality, then UI
 * root and anchors. The black bars are two GUITexture children drawn by this object's own camera
 * on a dedicated layer. Awake initializes, Start raises ResolutionChanged once, and Update
 * re-initializes while debugInitialized is false and then follows allowed device orientations.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(GUILayer))]
public class ResManager : MonoBehaviour
{
	public enum TexQuality
	{
		SD = 0,
		HD = 1,
		HDR = 2
	}
	
	public enum AspectRatio
	{
		AR_3by2 = 0,
		AR_4by3 = 1,
		AR_16by9 = 2,
		Free = 3
	}
	
	public enum HUDCardButtonsConfiguration
	{
		Bottom = 0,
		SidesCenter = 1,
		SidesBottom = 2,
		/// <summary>
		/// BottomCenter is an alias with the same value as Bottom (0), so the two compare equal and
		/// a switch cannot have separate cases for both.
		/// </summary>
		BottomCenter = Bottom
	}
	
	/// <summary>
	/// Reads Android display metrics once, in the static constructor, on first access. On any other
	/// platform every property keeps its default of zero.
	/// </summary>
	public class DisplayMetricsAndroid
    {
        public static float Density {get;protected set;}
		
        public static int DensityDPI {get;protected set;}

        public static int HeightPixels {get;protected set;}

        public static int WidthPixels {get;protected set;}

        public static float ScaledDensity {get;protected set;}

        public static float XDPI {get;protected set;}

        public static float YDPI {get;protected set;}

        public static float Diagonal {get;protected set;}

        static DisplayMetricsAndroid()
        {
		
            if (Application.platform != RuntimePlatform.Android)
                return;
            
            // Each Java object is wrapped in a using block so its Java reference is released when
            // the block ends.
            using (var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
            using (new AndroidJavaClass("android.util.DisplayMetrics"))
            using (var dm = new AndroidJavaObject ("android.util.DisplayMetrics"))
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager"))
            using (var defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay"))
            {
                defaultDisplay.Call("getMetrics", dm);
                Density = dm.Get<float>("density");
                DensityDPI = dm.Get<int>("densityDpi");
                HeightPixels = dm.Get<int>("heightPixels");
                WidthPixels = dm.Get<int>("widthPixels");
                ScaledDensity = dm.Get<float>("scaledDensity");
                XDPI = dm.Get<float>("xdpi");
                YDPI = dm.Get<float>("ydpi");
                
                // Pixels divided by dots per inch gives inches, so Diagonal is the physical screen
                // diagonal in inches. For example, 1920/400 = 4.8 and 1080/400 = 2.7 give about
                // 5.5.
                var width = WidthPixels/XDPI;
                var height = HeightPixels/YDPI;
                Diagonal = Mathf.Sqrt(width * width + height * height);
            }
		
        }
    }
	

	
	private const Single ASPECT_RATIO_3_BY_2 = 1.5f;
	private const Single ASPECT_RATIO_4_BY_3 = 1.3333334f;
	private const Single ASPECT_RATIO_16_BY_9 = 1.7777778f;
	private const Boolean LANDSCAPE_MODE = true;
	private const Int32 BLACK_BAR_LAYER = 26;
	
	
	private const Single ASPECT_RATIO_ALLOWED_MIN = 1.3333334f;
	private const Single ASPECT_RATIO_ALLOWED_MAX = 1.7777778f;
	private const Single ASPECT_RATIO_MID = 1.5f;
	
	// Virtual viewport height for standard virtual resolution (640x960) 
	// is 640 (width is calculated according to aspect ratio)
	private const Int32 VIRTUAL_VIEWPORT_HEIGHT_AR_MIN = 768; 
	private const Int32 VIRTUAL_VIEWPORT_HEIGHT_AR_MAX = 640;
	
	private const Int32 VIRTUAL_LAYOUTPORT_HEIGHT_BASE = 640;
	
	
	private const Int32 HD_MIN_WIDTH_OR_HEIGHT = 800;
	private const Int32 HDR_MIN_WIDTH_OR_HEIGHT = 1920;
	
	
	/// <summary>
	/// Update calls Initialize every frame while this is false. Clearing it in the inspector forces
	/// a full re-layout, including in edit mode.
	/// </summary>
	public bool debugInitialized = false;
	public Boolean debugShowLayoutPort = true;
	public Color debugLayoutPortColor = Color.magenta;
	public Boolean debugShowViewPort = true;
	public Color debugViewPortColor = Color.magenta;
	public bool debugUseCustomQuality = false;
	public TexQuality debugTexQuality = TexQuality.SD;
	public bool debugUseCustomLayout = false;
	public int debugLayoutOffsetX = 0;
	public int debugLayoutOffsetY = 0;
	public Color debugBlackBarColor = Color.black;
	public bool debugUseCustomBlackBars = false;
	public bool debugBlackBarsHorizontal = false;
	public int debugBlackBarsSize = 0;
	public bool debugUseCustomAspectRatio = false;
	public AspectRatio debugAspectRatio = AspectRatio.AR_4by3;
	public float debugAspectRatioFreeValue = 1.0f;
	
	public static event EventHandler<EventArgs> ResolutionChanged;
	
	public bool SD_Enabled {
		get { return true; }
	}
	
	public bool HD_Enabled {
		get { return true; }
	}
	
	public bool HDR_Enabled {
		get { return true; }
	}
	
	
	
	/// <summary>
	/// These statics are shared by all instances, so the most recently initialized ResManager
	/// determines the values every caller sees.
	/// </summary>
	public static TexQuality TextureQuality { get; private set; }
	public static bool IsIpad { get; private set; }
	public static bool IsHD { get; private set; }
	
	public static bool IsIpad3Or4
	{
		// True when either screen dimension is exactly 2048 pixels, in either orientation.
		get {return (Screen.width == 2048 || Screen.height == 2048);}
	}

	public static bool IsLandscapeMode {
		get { return LANDSCAPE_MODE; }
	}
	
	
	public static float AspectRatioAllowedMin {
		get { return ASPECT_RATIO_ALLOWED_MIN; }
	}
	
	public static float AspectRatioAllowedMax {
		get { return ASPECT_RATIO_ALLOWED_MAX; }
	}
	
	public static int LayoutDistLeft { get; private set; }
	public static int LayoutDistRight { get; private set; }
	public static int LayoutDistTop { get; private set; }
	public static int LayoutDistBottom { get; private set; }
	
	
	
	public static Rect ViewPort { get; private set; }
	public static Rect ViewPortNormalized { get; private set; }
	public static Vector2 ViewPortCenter { get; private set; }
	public static float ViewPortAspectRatio { get; private set; }
	public static float ScreenAspectRatio { get; private set; }
	
	
	public static Rect VirtualViewPort { get; private set; }
	public static float ScaleVirtualToScreenRes { get; private set; }
	
	public static Rect VirtualLayoutPort { get; private set; }
	
	
	/// <summary>
	/// Holds the extra layout margins in virtual units. Their index order is remapped between
	/// landscape and portrait in SetupVirtualLayoutPort.
	/// </summary>
	private static readonly Single[] LAYOUT_DISTANCES_ADDITIONAL = new Single[4];
	
	private static Transform[] mLayoutAnchors = new Transform[4];
	private static Transform[] mAnchors = new Transform[4];
	
	/// <summary>
	/// Stored by SetupAspectRatios for comparison with later resolutions.
	/// </summary>
	private Vector2 mLastResolution;
	
	private DeviceOrientation mLastDeviceOrientation;
	private DeviceOrientation[] mAllowedDeviceOrientations;
	
	private GUITexture mBlackBar1;
	private GUITexture mBlackBar2;
	private Texture2D mBlackBarTex;
	private Camera mBlackBarCam;
	
	private UIRoot mUiRoot;
	
	public static HUDCardButtonsConfiguration CurrentHudCardButtonsConfiguration {get; private set;}
	
	
	void Awake ()
	{
		DontDestroyOnLoad(this);
		Initialize();
	}
	
	void Start ()
	{
		if (ResolutionChanged != null)
		{
			// Raised once here rather than in Awake, so listeners that subscribe in their own
			// Awake receive the first notification.
			ResolutionChanged(this, EventArgs.Empty);
		}
	}
	
	/// <summary>
	/// The order matters because each step reads statics set by earlier ones. The viewport needs
	/// the aspect ratios, black bars and texture quality need ViewPort, the layout port needs
	/// VirtualViewPort and ScaleVirtualToScreenRes, and SetupUiRoot needs LayoutDistTop and
	/// LayoutDistBottom.
	/// </summary>
	public void Initialize()
	{
		CheckConfiguration();
		SetupOrientation();
		SetupAspectRatios();
		SetupViewPort();
		SetupBlackBars();
		DebugSetupAspectRatioAndBlackBars();
		SetupVirtualViewPort();
		SetupVirtualLayoutPort();
		SetupTextureQuality_SD_HD_HDR();
		SetupUiRoot();
		debugInitialized = true;
		
		InitiHUDButtonsConfigurationType();
	}
	
	private void InitiHUDButtonsConfigurationType()
	{
		// Off Android, Diagonal is 0, so the layout is SidesCenter. A 10-inch tablet gets
		// SidesBottom, and a 5.5-inch phone gets SidesCenter.
		if(ResManager.DisplayMetricsAndroid.Diagonal >= 7)
		{
			CurrentHudCardButtonsConfiguration = HUDCardButtonsConfiguration.SidesBottom;
		}
		else
		{
			CurrentHudCardButtonsConfiguration = HUDCardButtonsConfiguration.SidesCenter;
		}
	}
	
	private void CheckConfiguration()
	{
	}
	
	private void SetupOrientation()
	{
		if (IsLandscapeMode)
		{
			mAllowedDeviceOrientations = new DeviceOrientation[] {
				DeviceOrientation.LandscapeLeft,
				DeviceOrientation.LandscapeRight
			};
		}
		else
		{
			mAllowedDeviceOrientations = new DeviceOrientation[] {
				DeviceOrientation.Portrait,
				DeviceOrientation.PortraitUpsideDown
			};
		}
		
		// Screen orientations with no listed match, such as auto-rotation, leave the initial
		// LandscapeLeft in place.
		DeviceOrientation current = DeviceOrientation.LandscapeLeft;
		switch (Screen.orientation)
		{
		case ScreenOrientation.LandscapeLeft:
			current = DeviceOrientation.LandscapeLeft;
			break;
		case ScreenOrientation.LandscapeRight:
			current = DeviceOrientation.LandscapeRight;
			break;
		case ScreenOrientation.Portrait:
			current = DeviceOrientation.Portrait;
			break;
		case ScreenOrientation.PortraitUpsideDown:
			current = DeviceOrientation.PortraitUpsideDown;
			break;
		default:
			break;
		}
		mLastDeviceOrientation = current;
		
		// Turns off on-screen keyboard rotation in all four orientations, so the keyboard does not
		// rotate independently of the manually set Screen.orientation.
		TouchScreenKeyboard.autorotateToLandscapeLeft = false;
		TouchScreenKeyboard.autorotateToLandscapeRight = false;
		TouchScreenKeyboard.autorotateToPortrait = false;
		TouchScreenKeyboard.autorotateToPortraitUpsideDown = false;
	}
	
	private void SetupAspectRatios()
	{
		mLastResolution = new Vector2(Screen.width, Screen.height);
		ScreenAspectRatio = Screen.width / (Single)Screen.height;
		ViewPortAspectRatio = ScreenAspectRatio;
		
		// In portrait the allowed range is the inverse of the landscape one: 1/1.7778 = 0.5625 up
		// to 1/1.3333 = 0.75.
		float ar_min = IsLandscapeMode ? ASPECT_RATIO_ALLOWED_MIN : 1f / ASPECT_RATIO_ALLOWED_MAX;
		float ar_max = IsLandscapeMode ? ASPECT_RATIO_ALLOWED_MAX : 1f / ASPECT_RATIO_ALLOWED_MIN;
		
		// Values outside the allowed range are clamped, and SetupViewPort uses the difference from
		// ScreenAspectRatio to letterbox. For example, 2560x1080 gives 2.370, which is clamped to
		// 1.7778, while 1920x1080 is already 1.7778 and stays unchanged.
		ViewPortAspectRatio = Mathf.Clamp(ViewPortAspectRatio, ar_min, ar_max);
	}
	
	private void SetupViewPort()
	{
		// viewport setup for clamp scenario
		if (ScreenAspectRatio > ViewPortAspectRatio)
		{
			int height = Screen.height;
			int y = 0;
			// The screen is wider than allowed, so full height is kept and the width is centered.
			// For 2560x1080, width = (int)(1080*1.7778) = 1920 and x = (2560-1920)/2 = 320.
			int width = (int)(height * ViewPortAspectRatio);
			int x = (int)((Screen.width - width) / 2f);
			ViewPort = new Rect(x, y, width, height);
		}
		else if (ScreenAspectRatio < ViewPortAspectRatio)
		{
			// The screen is narrower than allowed, so full width is kept and the height is
			// centered. For a 1024x1024 landscape screen the ratio clamps to 1.3333, giving height
			// 768 and y = 128.
			int width = Screen.width;
			int x = 0;
			float height = (int)(width / ViewPortAspectRatio);
			float y = (int)((Screen.height - height) / 2f);
			ViewPort = new Rect(x, y, width, height);
		}
		else
		{
			ViewPort = new Rect(0, 0, Screen.width, Screen.height);
		}
		
		ViewPortNormalized = new Rect(
			ViewPort.x / Screen.width, 
			ViewPort.y / Screen.height,
			ViewPort.width / Screen.width, 
			ViewPort.height / Screen.height);
		
		ViewPortCenter = new Vector2(
			ViewPort.x + ViewPort.width / 2f, 
			ViewPort.y + ViewPort.height / 2f);
	}
	
	private void SetupBlackBars()
	{
		if (mBlackBarTex == null)
		{
			// A single white pixel stretched over each bar. The bar color then comes entirely from
			// GUITexture.color.
			mBlackBarTex = new Texture2D(1, 1);
			mBlackBarTex.SetPixel(0, 0, Color.white);
		}
		
		if (mBlackBar1 == null)
		{
			// Reuses an existing child with this name so that repeated Initialize calls do not
			// create duplicate bars.
			Transform child = transform.FindChild("BlackBar1");
			if (child != null)
			{
				mBlackBar1 = child.GetComponent<GUITexture>();
			}
			else
			{
				GameObject go = new GameObject("BlackBar1");
				child = go.transform;
				go.transform.parent = transform;
				mBlackBar1 = go.AddComponent<GUITexture>();
			}
			
			// A zero x/y scale makes the GUITexture size come from pixelInset alone, in screen
			// pixels.
			child.localScale = new Vector3(0, 0, 1);
		}
		
		if (mBlackBar2 == null)
		{
			Transform child = transform.FindChild("BlackBar2");
			if (child != null)
			{
				mBlackBar2 = child.GetComponent<GUITexture>();
			}
			else
			{
				GameObject go = new GameObject("BlackBar2");
				child = go.transform;
				go.transform.parent = transform;
				mBlackBar2 = go.AddComponent<GUITexture>();
			}
			
			child.localScale = new Vector3(0, 0, 1);
		}
		
		mBlackBarCam = GetComponent<Camera>();
		// The camera renders only the bar layer and clears depth only. Its depth of 50 draws it
		// over lower-depth cameras without erasing their image.
		mBlackBarCam.cullingMask = (1 << BLACK_BAR_LAYER);
		mBlackBarCam.clearFlags = CameraClearFlags.Depth;
		mBlackBarCam.orthographic = true;
		mBlackBarCam.orthographicSize = 1;
		mBlackBarCam.depth = 50;
		mBlackBarCam.nearClipPlane = -2;
		mBlackBarCam.farClipPlane = 2;
		
		mBlackBar1.gameObject.layer = BLACK_BAR_LAYER;
		mBlackBar1.texture = mBlackBarTex;
		mBlackBar1.color = Color.black;
		
		mBlackBar2.gameObject.layer = BLACK_BAR_LAYER;
		mBlackBar2.texture = mBlackBarTex;
		mBlackBar2.color = Color.black;
		
		// black bars setup for if ((ScreenAspectRatio > ViewPortAspectRatio) || (ScreenAspectRatio < ViewPortAspectRatio))
		if (ViewPort.x > 0 || ViewPort.width < Screen.width)
		{
			// Fills the side bars. With a viewport of x = 320 and width 1920 on a 2560x1080
			// screen, bar1 covers 0..320 and bar2 covers 2240..2560, both at full height.
			Rect rect1 = new Rect(0, 0, ViewPort.x, ViewPort.height);
			mBlackBar1.pixelInset = rect1;
			mBlackBar1.enabled = true;
			
			Rect rect2 = new Rect((ViewPort.x + ViewPort.width), 0, Screen.width - (ViewPort.x + ViewPort.width), ViewPort.height);
			mBlackBar2.pixelInset = rect2;
			mBlackBar2.enabled = true;
			
			mBlackBarCam.enabled = true;
		}
		else if (ViewPort.y > 0 || ViewPort.height < Screen.height)
		{
			// Fills the top and bottom bars. With y = 128 and height 768 on a 1024x1024 screen,
			// bar2 spans y 896..1024 and bar1 spans y 0..128.
			Rect rect2 = new Rect(
				0, (ViewPort.y + ViewPort.height), 
				ViewPort.width, (Screen.height - (ViewPort.y + ViewPort.height)));
			mBlackBar2.pixelInset = rect2;
			mBlackBar2.enabled = true;
			
			Rect rect1 = new Rect(0, 0, ViewPort.width, ViewPort.y);
			mBlackBar1.pixelInset = rect1;
			mBlackBar1.enabled = true;
			mBlackBarCam.enabled = true;
		}
		else
		{
			// When the viewport equals the screen, the bars and their camera are disabled, so
			// nothing extra is rendered.
			mBlackBar1.enabled = false;
			mBlackBar2.enabled = false;
			mBlackBarCam.enabled = false;
		}
	}

    private void DebugSetupAspectRatioAndBlackBars()
    {
    }
	
	private void SetupVirtualViewPort()
	{
		float virtual_width = 0f;
		float virtual_height = 0f;
		// Works on a landscape-style ratio of at least 1, so portrait viewports go through the
		// same interpolation after inversion.
		float viewport_aspect_ratio = IsLandscapeMode ? ViewPortAspectRatio : 1f / ViewPortAspectRatio;
		
		if (viewport_aspect_ratio > ASPECT_RATIO_MID)
		{
			float length = ASPECT_RATIO_ALLOWED_MAX - ASPECT_RATIO_MID;
			float ratio = (viewport_aspect_ratio - ASPECT_RATIO_MID) / length;
			// Both interpolation ends are VIRTUAL_VIEWPORT_HEIGHT_AR_MAX, so any ratio above 1.5
			// yields 640. For example, 1.7778 gives a 640-high, 1137.8-wide virtual viewport.
			virtual_width = Mathf.Lerp(VIRTUAL_VIEWPORT_HEIGHT_AR_MAX, VIRTUAL_VIEWPORT_HEIGHT_AR_MAX, ratio);
		}
		else if (viewport_aspect_ratio < ASPECT_RATIO_MID)
		{
			float length = ASPECT_RATIO_MID - ASPECT_RATIO_ALLOWED_MIN;
			// Ratio 0 at 1.5 and ratio 1 at the 1.3333 limit. Lerp clamps its t, so ratio 1 gives
			// 768, and 1.4167 gives ratio 0.5 and therefore 704.
			float ratio = (ASPECT_RATIO_MID - viewport_aspect_ratio) / length;
			virtual_width = Mathf.Lerp(VIRTUAL_VIEWPORT_HEIGHT_AR_MAX, VIRTUAL_VIEWPORT_HEIGHT_AR_MIN, ratio);
		}
		else
		{
			virtual_width = VIRTUAL_VIEWPORT_HEIGHT_AR_MAX;
		}
		
		if (IsLandscapeMode)
		{
			// The interpolated value is the short side. In landscape it becomes the height and the
			// width follows from the ratio. In portrait it stays the width.
			virtual_height = virtual_width;
			virtual_width = virtual_height * ViewPortAspectRatio;
		}
		else
		{
			virtual_height = virtual_width / ViewPortAspectRatio;
		}
		
		if (ScreenAspectRatio >= ViewPortAspectRatio)
		{
			// Scales by whichever screen dimension the viewport spans fully. For 1920x1080 with a
			// virtual height of 640, the scale is 1080/640 = 1.6875. For 2048x1536 with 768, it is
			// 2.
			ScaleVirtualToScreenRes = Screen.height / virtual_height;
		}
		else
		{
			ScaleVirtualToScreenRes = Screen.width / virtual_width;
		}
		
		float x = 0;
		float y = 0;
		VirtualViewPort = new Rect(x, y, virtual_width, virtual_height);
	}
	
	private void SetupVirtualLayoutPort()
	{
		float virtual_layout_height;
		float virtual_layout_width;
		
		if (IsLandscapeMode)
		{
			// The layout area is always a fixed 960x640 (3:2) in virtual units, rotated in
			// portrait, and it is centered inside the virtual viewport.
			virtual_layout_height = VIRTUAL_LAYOUTPORT_HEIGHT_BASE;
			virtual_layout_width = virtual_layout_height * ASPECT_RATIO_3_BY_2;
		}
		else
		{
			virtual_layout_width = VIRTUAL_LAYOUTPORT_HEIGHT_BASE;
			virtual_layout_height = virtual_layout_width * ASPECT_RATIO_3_BY_2;
		}
		
		// In landscape the array indices map to left, right, top and bottom in that order. In
		// portrait they are rotated so the same physical edges get the same margin.
		float offset_left = IsLandscapeMode ? LAYOUT_DISTANCES_ADDITIONAL[0] : LAYOUT_DISTANCES_ADDITIONAL[3];
		float offset_right = IsLandscapeMode ? LAYOUT_DISTANCES_ADDITIONAL[1] : LAYOUT_DISTANCES_ADDITIONAL[2];
		float offset_top = IsLandscapeMode ? LAYOUT_DISTANCES_ADDITIONAL[2] : LAYOUT_DISTANCES_ADDITIONAL[0];
		float offset_bottom = IsLandscapeMode ? LAYOUT_DISTANCES_ADDITIONAL[3] : LAYOUT_DISTANCES_ADDITIONAL[1];
		
		// Centering gaps in virtual units. A 1024x768 virtual viewport gives horizontal 32 and
		// vertical 64, while 1137.8x640 gives 88.9 and 0.
		float vertical_delta = (VirtualViewPort.height - virtual_layout_height) / 2f;
		float horizontal_delta = (VirtualViewPort.width - virtual_layout_width) / 2f;
		
		VirtualLayoutPort = new Rect(
			offset_left + horizontal_delta,
			offset_top + vertical_delta,
			virtual_layout_width - offset_left - offset_right,
			virtual_layout_height - offset_top - offset_bottom);
		
		// Converts the gaps to truncated screen pixels. At scale 2, gaps of 32 and 64 become
		// left/right 64 and top/bottom 128, measured from the virtual viewport edges.
		LayoutDistLeft = (int)((offset_left + horizontal_delta) * ScaleVirtualToScreenRes);
		LayoutDistRight = (int)((offset_right + horizontal_delta) * ScaleVirtualToScreenRes);
		LayoutDistTop = (int)((offset_top + vertical_delta) * ScaleVirtualToScreenRes);
		LayoutDistBottom = (int)((offset_bottom + vertical_delta) * ScaleVirtualToScreenRes);
	}
	
	private void SetupTextureQuality_SD_HD_HDR()
	{
		TextureQuality = TexQuality.SD;
        IsIpad = false;
		
		// Uses the larger viewport side, so orientation does not matter. A 1024x768 viewport is
		// HD, 1920x1080 is HDR, and 480x320 stays SD.
		if (Math.Max(ViewPort.width, ViewPort.height) >=  HD_MIN_WIDTH_OR_HEIGHT)
		{
			TextureQuality = TexQuality.HD;
		}
		
		if (Math.Max(ViewPort.width, ViewPort.height) >= HDR_MIN_WIDTH_OR_HEIGHT)
		{
			TextureQuality = TexQuality.HDR;
		}
		
		// A low-performance device is forced to SD regardless of viewport size.
		if(Props.LowPerformanceDevice)
		{
			TextureQuality = TexQuality.SD;
		}
		
		// Moves the chosen tier to a neighbouring one when it is disabled. All three *_Enabled
		// properties return true, so the tier is currently kept as chosen.
		switch (TextureQuality)
		{
			case TexQuality.SD:
				if(!SD_Enabled)
				{
					if(HD_Enabled) 
						TextureQuality = TexQuality.HD; 
					else 
						TextureQuality = TexQuality.HDR;
				}
				break;
			case TexQuality.HD:
				if(!HD_Enabled)
				{
					if(HDR_Enabled) 
						TextureQuality = TexQuality.HDR; 
					else 
						TextureQuality = TexQuality.SD;
				}
				break;
			case TexQuality.HDR:
				if(!HDR_Enabled)
				{
					if(HD_Enabled) 
						TextureQuality = TexQuality.HD; 
					else 
						TextureQuality = TexQuality.SD;
				}
				break;
		}
		
		IsHD = TextureQuality != TexQuality.SD;
	}
	
	private void SetupUiRoot()
	{
		// Needs a UIRoot on this object's parent chain. Otherwise, dereferencing mUiRoot in the
		// next line throws.
		mUiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		gameObject.layer = mUiRoot.gameObject.layer;	// inventing UiRoot Ui layer :)
		if (!mUiRoot.automatic)
		{
			// Sets the manual height so that the viewport height minus the layout margins maps to
			// 640 UI units. For 2048x1536 with 128-pixel margins, 1536/(1536-256)*640 = 768. For
			// 1920x1080 with no margins it is 640.
			mUiRoot.manualHeight = Mathf.RoundToInt(Screen.height / (ViewPort.height - LayoutDistTop - LayoutDistBottom) * VIRTUAL_VIEWPORT_HEIGHT_AR_MAX);
		}
		
		// Layout anchors use the layout offset and screen anchors do not. Each array holds TL, TR,
		// BL and BR at indices 0 to 3.
		CreateAnchor(mLayoutAnchors, 0, "LayoutTL", true, UIExtAnchor.Side.TopLeft);
		CreateAnchor(mLayoutAnchors, 1, "LayoutTR", true, UIExtAnchor.Side.TopRight);
		CreateAnchor(mLayoutAnchors, 2, "LayoutBL", true, UIExtAnchor.Side.BottomLeft);
		CreateAnchor(mLayoutAnchors, 3, "LayoutBR", true, UIExtAnchor.Side.BottomRight);
		
		CreateAnchor(mAnchors, 0, "ScreenTL", false, UIExtAnchor.Side.TopLeft);
		CreateAnchor(mAnchors, 1, "ScreenTR", false, UIExtAnchor.Side.TopRight);
		CreateAnchor(mAnchors, 2, "ScreenBL", false, UIExtAnchor.Side.BottomLeft);
		CreateAnchor(mAnchors, 3, "ScreenBR", false, UIExtAnchor.Side.BottomRight);
	}
	
	private void CreateAnchor(Transform[] _arr, int _index, string _name, 
		bool _layout, UIExtAnchor.Side _side)
	{
		// An existing child with this name is reused as it is, so its side and useLayoutOffset are
		// not overwritten.
		Transform child = transform.FindChild(_name);
		if (child != null)
		{
			_arr[_index] = child;
		}
		else
		{
			GameObject go = new GameObject(_name);
			// New anchors take the UIRoot's layer, so the UI cameras render whatever is parented
			// under them.
			go.layer = mUiRoot.gameObject.layer;
			go.transform.parent = transform;
			UIExtAnchor anchor = go.AddComponent<UIExtAnchor>();
			anchor.side = _side;
			anchor.useLayoutOffset = _layout;
			_arr[_index] = go.transform;
		}
	}
	
	void Update ()
	{
		if (!debugInitialized)
		{
			Initialize();
		}
		
		HandleResolutionChanges();
		HandleScreenOrientationChanges();
	}
	
	private void HandleResolutionChanges()
	{
	}
	
	private void HandleScreenOrientationChanges()
	{
		// Runs only when the reported device orientation changes. Unlisted values such as face up
		// or face down are recorded but leave Screen.orientation unchanged.
		if (mLastDeviceOrientation != Input.deviceOrientation)
		{
			mLastDeviceOrientation = Input.deviceOrientation;

			foreach (DeviceOrientation o in mAllowedDeviceOrientations)
			{
				if (mLastDeviceOrientation == o)
				{
					switch (mLastDeviceOrientation)
					{
						case DeviceOrientation.LandscapeLeft:
							Screen.orientation = ScreenOrientation.LandscapeLeft;
							break;
						case DeviceOrientation.LandscapeRight:
							Screen.orientation = ScreenOrientation.LandscapeRight;
							break;
						case DeviceOrientation.Portrait:
							Screen.orientation = ScreenOrientation.Portrait;
							break;
						case DeviceOrientation.PortraitUpsideDown:
							Screen.orientation = ScreenOrientation.PortraitUpsideDown;
							break;
						default:
							break;
					}
					
					break;
				}
			}
		}
	}
	
	public Vector2 ClampToViewPort(Vector2 _point)
	{
		// Subtracting 1 keeps the point on the last pixel inside the viewport. With x = 320 and
		// width 1920, x is clamped to 320..2239.
		_point.x = Mathf.Clamp(_point.x, ViewPort.x, ViewPort.x + ViewPort.width - 1);
		_point.y = Mathf.Clamp(_point.y, ViewPort.y, ViewPort.y + ViewPort.height - 1);
		
		return _point;
	}
	
	public int ConvertToIntPixels(float _virtualResOffset)
	{
		// The cast truncates toward zero. At scale 1.6875, 10 virtual units give 16 pixels and -10
		// give -16.
		return (int)(ScaleVirtualToScreenRes * _virtualResOffset);
	}
	
	public Vector2 ConvertToIntPixels(Vector2 _virtualResOffset)
	{
		return new Vector2(
			(int)(ScaleVirtualToScreenRes * _virtualResOffset.x),
			(int)(ScaleVirtualToScreenRes * _virtualResOffset.y));
	}
	
	public float ConvertToSubPixels(float _virtualResOffset)
	{
		// Keeps the fractional part. At scale 1.6875, 10 virtual units give 16.875 pixels.
		return ScaleVirtualToScreenRes * _virtualResOffset;
	}
	
	public Vector2 ConvertToSubPixels(Vector2 _virtualResOffset)
	{
		return new Vector2(
			ScaleVirtualToScreenRes * _virtualResOffset.x,
			ScaleVirtualToScreenRes * _virtualResOffset.y);
	}
	
	public override string ToString ()
	{
		// Reads mBlackBar1 and mBlackBar2, so it is only usable after SetupBlackBars has run.
		return "ResManager " + Screen.width + "x" + Screen.height + ", AR=" + ScreenAspectRatio.ToString("f4") + 
			"\nViewPort " + ViewPort.x + ";" + ViewPort.y + " / " + ViewPort.width + ";" + ViewPort.height + 
			" AR=" + ViewPortAspectRatio.ToString("f4") + 
			" BlackBars: " + (mBlackBar1.enabled || mBlackBar2.enabled ? 
			"enabled" : "disabled");
	}
}
