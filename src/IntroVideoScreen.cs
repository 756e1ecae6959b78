/*
 * Registers itself as the shared Instance on Awake. When opened, it clears the follow-up screen so
 * that closing it opens nothing further. Play just starts the exit, and Close runs the
 * communication manager's logging before the base close.
 */
using UnityEngine;

internal class IntroVideoScreen : ScreenBase
{
    public static IntroVideoScreen Instance { get; private set; }

    protected override void Awake()
    {
        IntroVideoScreen.Instance = this;
        base.Awake();
    }

    public override void Open()
    {
        this.ScreenToOpenOnClose = string.Empty;
        base.Open();
    }

    public override void Close()
    {
        CommunicationManager.Instance.Logging();  
        base.Close();
    }
    
    protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
    {
        base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);
    }

    public override void UpdateScreen(bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        base.UpdateScreen(otherScreenHasFocus, coveredByOtherScreen);
    }

    public void Play()
    {
        // Play does no playback of its own; it only starts the exit.
        this.ExitScreen();
    }

    private void OnAbort(GameObject _sender)
    {
    }

    public void Stop()
    {
    }

    public override void ExitScreen()
    {
        base.ExitScreen();
    }
}
