using UnityEngine;

/// <summary>
/// The race's track: the AITrack the car drives on and where it ends. Until the finish it tells
/// the car each frame how far along the track it is, where to steer and look, how fast to go there
/// and on which terrain.
/// </summary>
public class TrackController : MonoBehaviour
{
	public AITrack CurrentTrack;
	public TerrainController TerrainController;

	/// <summary>
	/// How far ahead on the track the car steers to, in metres.
	/// </summary>
	public float CarTargetDistance = 10f;

	/// <summary>
	/// The race point the car passed last. The car's progress is looked for on the stretch around
	/// it: where the track comes back close to itself, the car is not taken for being on the other
	/// stretch.
	/// </summary>
	private int mRacePoint;
	private bool mEndZoomTriggered;

	public float EndTrackProgress
	{
		get { return CurrentTrack.EndTrackProgress; }
	}

	public void UpdateController()
	{
		if (GameSessionManager.Instance.State == GameSessionManager.GameplayState.End)
		{
			return;
		}

		TrackValues values = World.Inst.CarDriveInfo.TrackValues;
		float progress = CurrentTrack.BinarySearchGetSplineClosestPosition(World.Inst.Car.CurrentPosition, mRacePoint);
		mRacePoint = CurrentTrack.GetPreviousRacePointIndex(progress);

		values.CurrentCarProgress = progress;
		CurrentTrack.GetSpeedAndHandbrake(progress, mRacePoint, out values.SpeedFactor, out values.AccelerationFactor,
		                                  out values.SteerFactor, out values.GripFactor, out values.HandbrakeEnabled);
		values.CarTarget = CurrentTrack.StepInSpline(progress, CarTargetDistance, mRacePoint);
		values.CameraTarget = CurrentTrack.StepInSpline(progress, CameraAnimation.Instance.STEP_CAMERA_FORWARD_DISTANCE, mRacePoint);

		TerrainType terrain = CurrentTrack.GetTrackTerrain(progress);
		if (terrain != TerrainController.GetCurrentTerrain())
		{
			TerrainController.ChangeTerrain(terrain);
		}

		// On the last stretch before the finish the chase camera closes in behind the car.
		if (!mEndZoomTriggered && mRacePoint == CurrentTrack.m_endPoint - 1)
		{
			mEndZoomTriggered = true;
			CameraAnimation.Instance.TriggerEndZoom();
		}
	}
}
