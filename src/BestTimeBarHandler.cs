/*
 * Remembers the chosen track and sets a sprite, found in the scene by the name FlagSprite, to that
 * track's flag from the track data.
 */
using UnityEngine;

public class BestTimeBarHandler
{
	private UILabel mBestTimeLabel;
	private UISprite mFlagSprite;

	public BestTimeBarHandler(GameObject _button)
	{
		mFlagSprite = GameObject.Find("FlagSprite").GetComponent<UISprite>();
	}

	public TrackType Track { get; private set; }

	public void UpdateTrackType(TrackType _track)
	{
		Track = _track;

		mFlagSprite.spriteName = Data.Tracks.Get(_track).FlagSprite;
	}
}
