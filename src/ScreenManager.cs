/*
 * Owns every screen: it instantiates the screen prefabs once, keeps the open ones in a list
 * ordered bottom to top, and updates them each frame starting from the top, so focus and covering
 * pass downward. Opening or removing a screen marks the list for re-layering along z. After the UI
 * camera renders, it paints a black quad whose alpha comes from a screen using a FadeBlack
 * transition, or is forced to full by ForceBlack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour
{
    private const int SCREEN_DEPTH_OFFSET = 50;

    /// <summary>
    /// Set in Awake; screens reach the manager through it.
    /// </summary>
    public static ScreenManager Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the list of open screens.
    /// </summary>
    public ScreenBase[] Screens
    {
        get
        {
            return this.screens.ToArray();
        }
    }

    public Texture blankTexture;

    public bool traceEnabled;

    public GameObject[] screenPrefabs;
	public string startScreen;

	protected Material	mBlankTextureMaterial;

	protected float	mFadeBlackAlpha;
	protected Camera mUiCamera;
	protected List<ScreenBase> screens = new List<ScreenBase>();
	protected List<ScreenBase> screensToUpdate = new List<ScreenBase>();
	/// <summary>
	/// Screens keyed by type name; a later prefab with the same type replaces an earlier one.
	/// </summary>
	protected Dictionary<string, ScreenBase> mAllScreensDict;

	private bool mUpdateScreenDepths;

	public bool ForceBlack;

    public void Awake()
    {
		ScreenManager.Instance = this;

		mUpdateScreenDepths = false;

		RegisterPostRenderEvent();
		CreateBlankTexShader();
		
		InitScreens();
	}

	public void InitScreens()
	{
		// Initialize Dictionary
		mAllScreensDict = new Dictionary<string, ScreenBase>();
		
		// Instantiate all the Screen-Prefabs
		foreach(GameObject screenPrefab in screenPrefabs)
		{
			// Each prefab is instantiated under the manager and made inactive; any instance
			// without a ScreenBase is destroyed right away.
			GameObject screenGo = (GameObject)GameObject.Instantiate(screenPrefab); 
			screenGo.transform.parent = this.transform;
			screenGo.transform.position = Vector3.zero;
			screenGo.transform.rotation = Quaternion.identity;
			screenGo.transform.localScale = Vector3.one;

			// Make the screen-game-object inactive
			screenGo.SetActiveRecursively(false);
			
			ScreenBase screen = screenGo.GetComponent<ScreenBase>();
			if (screen == null)
			{
				UnityEngine.Object.DestroyImmediate(screenGo);
			}
			else
			{
				// ToString gives the namespace-qualified type name, which is the key OpenScreen
				// and GetScreenInstance look up.
				this.mAllScreensDict[screen.GetType().ToString()] = screen;
			}
		}
	}
	
    public void Start()
    {
        // Opens the screen only if a prefab registered one under that name; otherwise nothing
        // happens.
        this.OpenScreen("BlankScreen");
    }

    #region Global Rendering

	/// <summary>
	/// Hooks OnPostRender to the UI camera's UICameraEvents. Without a camera for this layer, or
	/// without that component, the fade overlay is never drawn.
	/// </summary>
	private void RegisterPostRenderEvent()
	{
		this.mUiCamera = NGUITools.FindCameraForLayer( this.gameObject.layer );
		if( this.mUiCamera != null )
		{
			UICameraEvents uiCameraEvents = this.mUiCamera.GetComponent<UICameraEvents>();
			if ( uiCameraEvents != null )
			{
				uiCameraEvents.OnPostRenderEvent += OnPostRender;
				return;
			}
		}
	}

	private void CreateBlankTexShader()
	{
		Shader shader = Shader.Find( "UIToolkit/Alpha No Tint (Medium)" );
		
		this.mBlankTextureMaterial = new Material( shader );
		this.mBlankTextureMaterial.mainTexture = this.blankTexture;
	}

	#endregion

    public void Update()
    {
		// Check if time is running
		if( Time.timeScale == 0.0f )
		{
			return;
		}
		
		#region Update Screens
		// Working on a copy lets UpdateScreen remove screens mid-loop. RemoveScreen also drops
		// them from this copy, so they are not updated after removal.
		this.screensToUpdate.Clear();
		foreach( ScreenBase screen in this.screens )
		{
			this.screensToUpdate.Add( screen );
		}
		
		bool otherScreenHasFocus = false;
		bool nonPopupScreenCovered = false;
		this.mFadeBlackAlpha = 0.0f;
		
		// Update each nonpopup screen lower than and including us.
        while (this.screensToUpdate.Count > 0)
		{
			// Taken from the end, so the most recently opened screen is updated first.
			ScreenBase currentScreen = this.screensToUpdate[this.screensToUpdate.Count-1];
            this.screensToUpdate.RemoveAt(this.screensToUpdate.Count-1);
			currentScreen.UpdateScreen(otherScreenHasFocus, nonPopupScreenCovered);
			
			// Calculate the new alpha
			if( ( currentScreen.ScreenState == ScreenState.TransitionOn && currentScreen.TransitionOn == TransitionType.FadeBlack ) ||
				( currentScreen.ScreenState == ScreenState.TransitionOff && currentScreen.TransitionOff == TransitionType.FadeBlack ) )
			{
				// Each fading screen overwrites this value, so the bottom-most of them decides the
				// fade alpha for the frame; the others leave it alone.
				this.mFadeBlackAlpha = Easing.Quartic.easeInOut( currentScreen.TransitionPosition );
			}

            // If this is an active non-popup, inform any subsequent
            // screens that they are covered by it.
            if ((currentScreen.ScreenState == ScreenState.TransitionOn ||
				currentScreen.ScreenState == ScreenState.Active))
			{				
				// Only the topmost screen in TransitionOn or Active gets focus and the back and
				// menu keys; every screen after it is told that another screen has focus.
				if (!otherScreenHasFocus)
				{
					otherScreenHasFocus = true;

                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
						currentScreen.HandleAndroidBackButton();
                    }
					else if ( Input.GetKeyDown( KeyCode.Menu ) )
					{
						currentScreen.HandleAndroidMenuButton();
					}
				}

				if (!currentScreen.IsPopup)
				{
					nonPopupScreenCovered = true;
				}
			}
		}
		#endregion
		
		// Check if we have to update screen's depth
		if (this.mUpdateScreenDepths)
		{
			this.mUpdateScreenDepths = false;
			// Example: three screens get z values 100, 50 and 0, from bottom to top.
			int depth = SCREEN_DEPTH_OFFSET * (this.screens.Count - 1);
			foreach (ScreenBase screen in this.screens)
			{
				Vector3 position = screen.ClientTransform.localPosition;
				position.z = depth;
				screen.ClientTransform.localPosition = position;
				depth -= SCREEN_DEPTH_OFFSET;
			}
		}
		
		if ( this.traceEnabled )
		{
			TraceScreens();
		}

		// Applied after the screens, so it overrides any fade for this frame.
		if( this.ForceBlack )
		{
			this.mFadeBlackAlpha = 1.0f;
		}
	}

	private void TraceScreens()
	{
		List<string> screenNames = new List<string>();
		
		foreach (ScreenBase screen in this.screens)
		{
			screenNames.Add(screen.GetType().Name);
		}
	}

    public ScreenBase GetScreenInstance(string _name)
    {
        if (!this.mAllScreensDict.ContainsKey(_name))
        {
            return null;
        }

        return this.mAllScreensDict[_name];
    }

    /// <summary>
    /// Returns null for an unknown name, or for a screen that is not Disabled, so a screen that is
    /// already open is not opened twice.
    /// </summary>
    public ScreenBase OpenScreen(string _name)
	{
		if (!this.mAllScreensDict.ContainsKey(_name))
		{
			return null;
		}

		ScreenBase screen = this.mAllScreensDict[_name];
		if (screen.ScreenState != ScreenState.Disabled)
		{
			return null;
		}

		// Apply some transformation.
		screen.ClientTransform.position = Vector3.zero;
		screen.ClientTransform.rotation = Quaternion.identity;
		screen.ClientTransform.localScale = Vector3.one;

		screen.Open();
        this.screens.Add(screen);
		this.mUpdateScreenDepths = true;

		return screen;
	}
	
	/// <summary>
	/// Screens already Disabled are ignored, so removing a screen twice does nothing.
	/// </summary>
	public void RemoveScreen(ScreenBase screen)
	{
		if (screen.ScreenState == ScreenState.Disabled)
		{
			return;
		}

		this.screens.Remove(screen);
		this.screensToUpdate.Remove(screen);
		screen.Close();

		this.mUpdateScreenDepths = true;
	}

	public void ExitAllScreens()
	{
		// Iterates backwards because ExitScreen may remove the screen from the list at once.
		for (int i = this.screens.Count - 1; i >= 0; --i)
		{
			this.screens[i].ExitScreen();
		}
	}

	public void RemoveAllScreens()
	{
		for (int i = this.screens.Count - 1; i >= 0; --i)
		{
			this.RemoveScreen(this.screens[i]);
		}
	}

	/// <summary>
	/// Draws a black quad centred on the UI camera, one unit wider than half the viewport on each
	/// side, with alpha mFadeBlackAlpha; nothing is drawn while the alpha is zero.
	/// </summary>
	private void OnPostRender()
	{
		if( this.mFadeBlackAlpha > 0.0f )
		{
			Rect viewPort = ResManager.ViewPort;

			// Make sure we render into the frustum at the near clip plane.
			float depth = -1.99f;
			float width = viewPort.width * 0.5f + 1.0f;
			float height = viewPort.height * 0.5f + 1.0f;
			Vector3 camPosition = this.mUiCamera.transform.position;
			GL.PushMatrix();
			
			this.mBlankTextureMaterial.SetPass(0);

			GL.Begin(GL.QUADS);
			
			GL.Color( new Color( 0.0f, 0.0f, 0.0f, this.mFadeBlackAlpha ) );

			GL.TexCoord( new Vector3( 0.0f, 0.0f, 0.0f ) );
			GL.Vertex3( camPosition.x - width, camPosition.y - height, camPosition.z + depth );
			GL.TexCoord( new Vector3( 0.0f, 1.0f, 0.0f ) );
			GL.Vertex3( camPosition.x - width, camPosition.y + height, camPosition.z + depth );
			GL.TexCoord( new Vector3( 1.0f, 1.0f, 0.0f ) );
			GL.Vertex3( camPosition.x + width, camPosition.y + height, camPosition.z + depth );
			GL.TexCoord( new Vector3( 1.0f, 0.0f, 0.0f ) );
			GL.Vertex3( camPosition.x + width, camPosition.y - height, camPosition.z + depth );
			GL.End();
			GL.PopMatrix();
		}
	}
}
