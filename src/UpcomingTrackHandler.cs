using UnityEngine;

/// <summary>
/// The HUD's strip of the next checkpoints' shapes.
/// </summary>
public class UpcomingTrackHandler
{
	private GameObject mRoot;

	public UpcomingTrackHandler(GameObject _root)
	{
		mRoot = _root;
	}

	public Checkpoint NextCheckpointForButtons { get; private set; }

	public void NextShape()
	{
	}

	public void SetShapeColorDependingOnTiming(CardPlayedNotificatonType _type)
	{
	}

	public void UpdateShapes()
	{
	}
}
