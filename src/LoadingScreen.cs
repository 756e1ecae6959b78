/*
 * Shows a spinning gear and a centered loading label while the game loads. The first frame of its
 * transition in starts the game loader, and FinishLoading exits it and starts the in-game music.
 * Closing it opens the gameplay screen and asks that screen to load its GUI. It also sets and
 * clears the screen manager's ForceBlack flag around its own transitions.
 */
using UnityEngine;


public class LoadingScreen : ScreenBase
{
    private const float GEAR_SPIN_SPEED = -75.0f;
    private Transform mGear;
    private UILocaLabel mLoadingLabel;
    public static LoadingScreen Instance { get; private set; }

    protected override void Awake () 
    {
        LoadingScreen.Instance = this;
        base.Awake();

        this.mGear = transform.FindChild("UIElements/Anchor_TL_Lay/LoadingObject/GearIcon");
        this.mLoadingLabel = transform.FindChild("UIElements/Anchor_TL_Lay/LoadingObject/LocaLabel").GetComponent<UILocaLabel>();
	}
	
	protected override void Start() 
    {
        base.Start();

        var textWidth = NGUIHelper.GetTextsize(mLoadingLabel).x;
        // Shifts the label left by half its text width and down 29 units, so a 200-wide text ends
        // up at (-100, -29, 0).
        mLoadingLabel.transform.localPosition = Vector3.zero - new Vector3(textWidth * 0.5f, 29.0f, 0.0f);
    }

    public void Init(TrackType _track)
    {
    }

    public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen)
    {
        base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);
        // Scaled by frame time, the gear turns 75 degrees per second about z, with the sign
        // setting the direction.
        this.mGear.Rotate(0.0f, 0.0f, LoadingScreen.GEAR_SPIN_SPEED * Time.deltaTime);
    }

    protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
    {
        base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);

        // The black cover is dropped from the second frame of the transition in onward, one frame
        // after loading is started below.
        if (_transitionOn && !_firstFrame && ScreenManager.Instance.ForceBlack)
        {
            ScreenManager.Instance.ForceBlack = false;
        }

        if (_transitionOn && _firstFrame)
        {
            GameLoader.Instance.StartLoading();
        }

        // Set again on the last frame of the transition out; MainMenuScreen.Open is one place that
        // clears it.
        if (!_transitionOn && _lastFrame)
        {
            ScreenManager.Instance.ForceBlack = true;
        }
    }

    public override void ExitScreen()
    {
        base.ExitScreen();
    }

	public void FinishLoading()
	{
		ExitScreen();
		AudioController.PlayMusic("Ingame");
	}

    public override void Close()
    {
        base.Close();
        ScreenManager.Instance.OpenScreen("GamePlayScreen");

        if (GamePlayScreen.Instance != null)
        {
            GamePlayScreen.Instance.LoadGUI();
        }
    }
}
