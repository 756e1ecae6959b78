/*
 * Handles features marked as not implemented: opening this screen shows a message popup with a
 * fixed text and exits at once. Its own accept button plays a voice clip, now and then opens one
 * of two web pages, and leaves with a randomly chosen transition. Its background sprites rotate
 * every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NotImplementedScreen : ScreenBase
{
    private UISprite mBgLeft;
    private UISprite mBgRight;
    private GameObject mStar;

    public NotImplementedScreen()
    {
        
    }

    public static void Show()
    {
        MessageScreen msg = ScreenManager.Instance.OpenScreen("MessageScreen") as MessageScreen;
        msg.Init("NotImplemented");
    }

    protected override void Awake()
    {
        // Looked up by name across the whole scene before the base Awake runs.
        this.mBgLeft = GameObject.Find("ButtonBGRotatingL").GetComponent<UISprite>();
        this.mBgRight = GameObject.Find("ButtonBGRotatingR").GetComponent<UISprite>();
        this.mStar = GameObject.Find("ButtoM");
        
        base.Awake();
    }

    public override void Open()
    {
        // base.Open is not called; the popup opens and this screen starts exiting in the same
        // call.
        NotImplementedScreen.Show();
        ExitScreen();
    }

    private void SelectTransitionType()
    {
        // An exclusive upper bound of 7 gives values 0 to 6.
        int rand = UnityEngine.Random.Range(0, 7);

        // Each of the seven values sets the same transition for both on and off; for example, 2
        // gives Left for both.
        switch (rand)
        {
            case 0:
                TransitionOn = TransitionType.Bottom;
                TransitionOff = TransitionType.Bottom;
                break;

            case 1:
                TransitionOn = TransitionType.Top;
                TransitionOff = TransitionType.Top;
                break;

            case 2:
                TransitionOn = TransitionType.Left;
                TransitionOff = TransitionType.Left;
                break;

            case 3:
                TransitionOn = TransitionType.Right;
                TransitionOff = TransitionType.Right;
                break;

            case 4:
                TransitionOn = TransitionType.RotateX;
                TransitionOff = TransitionType.RotateX;
                break;

            case 5:
                TransitionOn = TransitionType.RotateY;
                TransitionOff = TransitionType.RotateY;
                break;

            case 6:
                TransitionOn = TransitionType.RotateXY;
                TransitionOff = TransitionType.RotateXY;
                break;

            default:
                TransitionOn = TransitionType.None;
                TransitionOff = TransitionType.None;
                break;
        }
    }

    public void OnAcceptButtonPressed(GameObject _sender)
    {
        AudioController.Play("voice_3_en", AudioHolder.AudioHolderTransform);

        // Next(50) yields 0 to 49, so each of the two cases has a 1 in 50 chance, 2 in 50
        // together, of opening a web page; every other value opens nothing.
        switch (new System.Random().Next(50))
        {
            case 39:
                Application.OpenURL("http://heyyeyaaeyaaaeyaeyaa.com/");
                break;

            case 22:
                Application.OpenURL("http://www.movenowthinklater.com/");
                break;

            default:
                break;
        }
        SelectTransitionType();
        ExitScreen();
    }

    public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen)
    {
        base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);


        // Scaled by frame time at 50 degrees per second: the two backgrounds turn in opposite
        // directions about z, and the star turns about y.
        mBgLeft.transform.Rotate(0.0f, 0.0f, 50.0f * Time.deltaTime);
        mBgRight.transform.Rotate(0.0f, 0.0f, -50.0f * Time.deltaTime);
        mStar.transform.Rotate(0.0f, 50.0f * Time.deltaTime, 0.0f);
    }
}
