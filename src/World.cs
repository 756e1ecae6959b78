using System;
using UnityEngine;

/// <summary>
/// The race scene's hub: holds the car, its drive info and the card, camera and track controllers,
/// sets the race up and runs their per-frame work while the game is not paused. The race scene
/// starts paused; GameLoader unpauses it once the loading is done.
/// </summary>
public class World : MonoBehaviour
{
	public static World Inst { get; private set; }

	/// <summary>
	/// Raised once, when the countdown ends and the race begins.
	/// </summary>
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
		GamePaused = true;
	}

	void Start()
	{
		TrackType track = GameLoader.TrackToLoad.Value;
		GameSessionManager.InitGameSession(GameSessionManager.GameplayState.Start, track);

		// The deck chosen for the track; empty (-1) and locked (-2) slots give no card.
		int[] cardIds = GameProgressManager.Instance.GetSelectedCards(track);
		CardData[] cards = new CardData[cardIds.Length];
		for (int i = 0; i < cardIds.Length; i++)
		{
			cards[i] = Data.CardsDatabase.Get(cardIds[i]);
		}
		GameSessionManager.SessionData.CardsSelected = cards;

		CardController.Initialize();
		CardController.InitCheckpoints();
		CameraController.StartStartCamera();
	}

	void Update()
	{
		if (GamePaused)
		{
			return;
		}
		// The track values first: the car and the cards steer and judge by them.
		TrackController.UpdateController();
		CameraController.UpdateController();
		Car.UpdateController();
		CardController.UpdateController();
		GameSessionManager.Instance.UpdateGamePlay();
	}

	void FixedUpdate()
	{
		if (!GamePaused)
		{
			CameraController.FixedUpdateController();
		}
	}

	/// <summary>
	/// While paused nothing of the race moves: the car is held where it is and keeps its speed for
	/// the resume.
	/// </summary>
	public void PauseGame(bool _pause)
	{
		GamePaused = _pause;
		Car.rigidbody.isKinematic = _pause;
	}

	public void StartRace()
	{
		if (RaceStarted != null)
		{
			RaceStarted(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The car has crossed the finish: the finish camera takes over and the session ends the race.
	/// </summary>
	public void FinishRace()
	{
		CameraController.SwitchToEndCamera();
		GameSessionManager.Instance.RaceFinished();
	}

	/// <summary>
	/// The event is static: the race's car would stay subscribed into the next race.
	/// </summary>
	void OnDestroy()
	{
		RaceStarted = null;
	}
}
