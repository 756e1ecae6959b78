/*
 * Switches the race scene between its start, chase, finish and overview cameras, and records the
 * active phase in CurrentCameraState. StartStartCamera plays the start camera, whose
 * StartCameraTrigger calls StartRaceCamera once gameplay leaves the Start state. StartRaceCamera
 * then hands a starting pose to the CameraAnimation singleton, which FixedUpdateController drives
 * each fixed step. At the finish, SwitchToEndCamera sets SwitchingToFinish, and
 * FixedUpdateController keeps updating until the chase camera reports TimeUntilDestiny of zero,
 * then calls StartEndCamera. Without a start camera the race camera is used directly.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public Camera m_clearCamera;
	public Camera m_overviewCamera;
	public Camera m_raceCamera;
	public Camera m_raceStartCamera;
	public Camera m_raceFinishCamera;
	
	public Color m_sceneSkyColor = new Color(.5411765f, .6784314f, .83137256f); // Die Default WebBG-Farbe ist .7019, .7137, .7411 in Linear Space oder .85, .875, .91 in Gamma Space. auf Display sieht aber "zu weiss" aus. .5411, .6784 und .83137 bringt aber die Farben genau auf die WebBG-Farbe
	private Color m_sceneBGColor;
	
	public CameraState CurrentCameraState { get; private set; }
	public CarDriveInfo DriveInfo { get; set; }
	public Camera CurrentCameraToEnable{get;set;}
	public Camera CurrentCameraToDisable{get;set;}
	
	public enum CameraState { Start, Follow, Finish, SwitchingToFinish}
	
	private void Awake()
	{
		if(m_raceStartCamera == null)
		{
			m_raceCamera.gameObject.active = true;
			m_overviewCamera.gameObject.active = false;
		}
		else
		{
			m_raceCamera.gameObject.active = false;
			m_overviewCamera.gameObject.active = false;
			
			m_raceStartCamera.gameObject.active = true;
			// Setting normalizedTime and speed to 0 holds the start camera at its clip's first
			// frame.
			m_raceStartCamera.animation[m_raceStartCamera.animation.clip.name].normalizedTime = 0f;
			m_raceStartCamera.animation[m_raceStartCamera.animation.clip.name].speed = 0f;
			
			m_raceFinishCamera.gameObject.active = false;
		}
		
		if (m_clearCamera != null) {
			// The clear camera's own colour is kept so that SwitchBGColor(false) can restore it
			// after a switch to the sky colour.
			m_sceneBGColor = m_clearCamera.backgroundColor;
		}
	}

	private void Start ()
	{
		DriveInfo = World.Inst.CarDriveInfo;
	}
	
	public void StartStartCamera()
	{
		// Turns off any cameras stored in CurrentCameraToDisable and CurrentCameraToEnable and
		// turns the race camera on; the branch below turns it off again when a start camera
		// exists.
		RestartCameras();
		
		if(m_raceStartCamera != null)
		{
			m_raceCamera.gameObject.active = false;
			CurrentCameraState = CameraState.Start;
			
			StartCameraTrigger startCameraTrigger = m_raceStartCamera.GetComponent<StartCameraTrigger>();
			startCameraTrigger.Play();
		}
		else
			StartRaceCamera();
	}
	
	public void StartRaceCamera ()
	{
		if(m_raceStartCamera)
		{
			m_raceStartCamera.gameObject.active = false;
			m_raceCamera.gameObject.active = true;
			CurrentCameraState = CameraState.Follow;
			// The chase camera starts from the start camera's pose, so the handover from the intro
			// happens without a jump.
			CameraAnimation.Instance.InitCamera(m_raceStartCamera.transform.position, m_raceStartCamera.transform.rotation);
		}
		else
		{
			m_raceCamera.gameObject.active = true;
			CurrentCameraState = CameraState.Follow;
			CameraAnimation.Instance.InitCamera(CameraAnimation.Instance.transform.position, CameraAnimation.Instance.transform.rotation);
			// With no intro pose to continue from, the camera is put straight at its minimum
			// offset from the target.
			CameraAnimation.Instance.JumpToPosition();
		}
	}
	
	public void SwitchToEndCamera()
	{
		// Without a finish camera the chase camera stays on, as in StartEndCamera.
		if(m_raceFinishCamera == null)
			return;
		RestartCameras();
		CurrentCameraState = CameraState.SwitchingToFinish;
		CameraAnimation.Instance.SwitchToEndCamera(m_raceFinishCamera.transform);
	}
	
	public void StartEndCamera()
	{
		if(m_raceFinishCamera != null)
		{
			RestartCameras();
			
			m_raceCamera.gameObject.active = false;
			m_raceFinishCamera.gameObject.active = true;
	        CurrentCameraState = CameraState.Finish;
			EndCameraTrigger endCameraTrigger = m_raceFinishCamera.GetComponent<EndCameraTrigger>();
			endCameraTrigger.Play();
		}
	}
	
	public void RestartCameras()
	{
		if (CurrentCameraToDisable != null) {
			CurrentCameraToDisable.gameObject.active = false;
		}

		if (CurrentCameraToEnable != null) {
			CurrentCameraToEnable.gameObject.active = false;
		}
		
		m_raceCamera.gameObject.active = true;
	}
	
	public void SwitchBGColor(bool _toSky) {
		if (m_clearCamera != null) {
			m_clearCamera.backgroundColor = _toSky? m_sceneSkyColor : m_sceneBGColor;
		}
	}
	
	public void UpdateController ()
	{
	}

	public void FixedUpdateController ()
	{
	    if (GameSessionManager.SessionData.RaceStarted && CurrentCameraState == CameraState.Follow)
	    {
			// In the Follow state the chase camera moves only after the race has started.
			CameraAnimation.Instance.UpdateCamera(Time.fixedDeltaTime);
	    }
	    else if (CurrentCameraState == CameraState.SwitchingToFinish)
		{
			CameraAnimation.Instance.UpdateCamera(Time.fixedDeltaTime);
			
			// The exact comparison works because CameraAnimation clamps TimeUntilDestiny to 0f
			// once it has counted down.
			if(CameraAnimation.Instance.TimeUntilDestiny == 0f)
				StartEndCamera();
		}
	}
}
