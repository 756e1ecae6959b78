using UnityEngine;

/// <summary>
/// The race's track: the AITrack the car drives on and where it ends.
/// </summary>
public class TrackController : MonoBehaviour
{
	public AITrack CurrentTrack;

	public float EndTrackProgress
	{
		get { return CurrentTrack.EndTrackProgress; }
	}
}
