using UnityEngine;

class BlankScreen: ScreenBase {

	public BlankScreen() {
	}

	public override void Open() {
		base.Open();
		TopBar.Instance.HideTopBar (true);
	} 
	
	protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame) {
		base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);
		if(_transitionOn){
			if(_lastFrame){
                Handheld.PlayFullScreenMovie(
                #if UNITY_IOS
                #if UNITY_4_5
                "OBLELIO_Intro.mp4",  
                #else
                "OBLELIO_Intro.m4v",
                #endif
                #else
                "OBLELIO_Intro.mp4",
                #endif
                Color.black, 
                FullScreenMovieControlMode.CancelOnInput, 
                FullScreenMovieScalingMode.AspectFit);
				AudioController.PlayMusic("Menu");
				ExitScreen ();
			}
		}
	}
    public override void Close() {
		base.Close();
        CommunicationManager.Instance.Logging();
		TopBar.Instance.Show (true);
        ScreenManager.Instance.OpenScreen("MainMenuScreen");
    }
}
