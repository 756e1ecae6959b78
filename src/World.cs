using System;
using UnityEngine;

/// <summary>
/// The race scene's hub: holds the car, its drive info and the card, camera and track controllers,
/// and the race's pause, start and finish.
/// </summary>
public class World : MonoBehaviour
{
	public static World Inst { get; private set; }

	public static event EventHandler RaceStarted;

	public Car Car;
	public CardController CardController;
	public CameraController CameraController;
	public TrackController TrackController;
	public CarDriveInfo CarDriveInfo = new CarDriveInfo();

	public bool GamePaused { get; private set; }

	void Awake()
	{
		Inst = this;
	}

	public void PauseGame(bool _pause)
	{
		GamePaused = _pause;
	}

	public void StartRace()
	{
		if (RaceStarted != null)
		{
			RaceStarted(this, EventArgs.Empty);
		}
	}

	public void FinishRace()
	{
	}
}
