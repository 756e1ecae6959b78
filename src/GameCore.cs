using UnityEngine;

/// <summary>
/// Contains functions that are shared between the front-end and in-game, like references to
/// gloabl assets, or global logic.
/// </summary>
public class GameCore : MonoBehaviour
{
	/// <summary>
	/// Quality flags are only meaningful after SetupQuality has run; until then they hold default
	/// values.
	/// </summary>
	public static bool EnableBlobShadow { get; private set; }
	public static bool EnableParticles { get; private set; }
	public static int MaximumTotalDecals { get; private set; }
	public static float TimeBetweenTiremarks { get; private set; }
	public static bool EnableBoostTrails { get; private set; }
	public static bool EnableBackfire { get; private set; }
	public static bool EnableSkidSmoke { get; private set; }
	public static bool EnableBrakeLightsHalo { get; private set; }

	/// <summary>
	/// Flag representing if start up is complete. This is as we use OnApplicationQuit to save the game (needed)
	/// but is called at other times too (in the editor) and causes the game not to save.
	/// </summary>
	static bool mStartUpDone = false;


	/// <summary>
	/// Runs before Start, so data and the first game load are requested before any scene logic uses
	/// them.
	/// </summary>
	void Awake()
	{
		// FPS counter
		if (Debug.isDebugBuild)
		{
			FPS.Activate();
		}

		// Keeps this object and the UI root alive across scene loads, so the quit and pause
		// handlers still fire in-game.
		DontDestroyOnLoad(this);

		var uiroot = GameObject.Find("/UI Root (2D)");
		DontDestroyOnLoad (uiroot);

		//Load any needed data.
		Data.Initialize();

		// first time we use game progress manager
		if (!Loader.InitializedFromMenu)
		{
			CommunicationManager.Instance.LoadGame();
		}

		//Cap at 30 fps
		Application.targetFrameRate = 30;
	}

	public static void InitAfterGameProgressLoad()
	{
		// Start game is callback to the fact that assets are loaded.
		if (FlurryEventTracker.Instance != null)
		{
			FlurryEventTracker.Instance.Init();
			FlurryEventTracker.Instance.SendStartGameEvent();
		}

		// Set volume settings according to user preference
		AudioController.GetCategory("SoundFX").Volume = GameProgressManager.Instance.SoundVolume;
		AudioController.GetCategory("Music").Volume = GameProgressManager.Instance.MusicVolume;
		AudioController.SetCategoryVolume("SoundFX",
										  GameProgressManager.Instance.SoundEffectsEnabled ?
										  GameProgressManager.Instance.
										  SoundVolume : 0);
		SingletonMonoBehaviour<AudioController>.Instance.musicEnabled =  GameProgressManager.
																		 Instance.
																		 MusicEnabled;

		if (AchievementManager.Instance != null)
		{
			AchievementManager.Instance.LoadLocalAchievements();
		}

		// Init tutorial
		if (TutorialManager.Instance != null)
		{
			TutorialManager.Instance.Init();
		}

		// Set before quality setup so that quit and pause handlers save and track from this point
		// on.
		mStartUpDone = true;

		// Set quality
		QualitySettings.SetQualityLevel(GameProgressManager.Instance.SavedQualityLevel);
		SetupQuality();
	}

	void Start()
	{
		// This call runs whether or not Awake already loaded the game.
		CommunicationManager.Instance.LoadGame();

		if (!Loader.InitializedFromMenu)
		{
			Loader.LoadTestScene();
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Sets the quality.
	/// </summary>
	public static void SetupQuality()
	{
		// Any level outside 0 to 2 resets to level 0 and re-runs this method, so the flags always
		// end up set.
		switch (QualitySettings.GetQualityLevel())
		{
		case 0:
			EnableBlobShadow = true;
			Shader.globalMaximumLOD = 300;
			EnableParticles = true;
			MaximumTotalDecals = 2048;
			TimeBetweenTiremarks = 0.02f;
			EnableBoostTrails = true;
			EnableSkidSmoke = true;
			EnableBrakeLightsHalo = true;
			EnableBackfire = true;
			break;
		case 1:
			EnableBlobShadow = true;
			Shader.globalMaximumLOD = 300;
			EnableParticles = true;
			MaximumTotalDecals = 1024;
			TimeBetweenTiremarks = 0.03f;
			EnableBoostTrails = true;
			EnableSkidSmoke = true;
			EnableBrakeLightsHalo = true;
			EnableBackfire = true;
			break;
		case 2:
			EnableBlobShadow = true;
			Shader.globalMaximumLOD = 200;
			EnableParticles = false;
			MaximumTotalDecals = 512;
			TimeBetweenTiremarks = 0.03f;
			EnableBoostTrails = false;
			EnableSkidSmoke = false;
			EnableBrakeLightsHalo = false;
			EnableBackfire = false;
			break;
		default:
			// The recursion ends because level 0 is handled by the first case.
			QualitySettings.SetQualityLevel(0);
			SetupQuality();
			break;
		}
	}

	// Desktop-only event, saves username and progress data before closing
    private void OnApplicationQuit()
	{
		// Without this guard a quit before progress has loaded would save default data over the
		// player's progress.
		if (!mStartUpDone)
		{
			return;
		}

		CommunicationManager.Instance.SaveGame();
		if (FlurryEventTracker.Instance != null)
		{
			FlurryEventTracker.Instance.EndSession();
		}
    }

	// Mobile-only event, saves username and progress data and ends session
	// when the application is fully closed or minimized
    private void OnApplicationPause(bool _pause)
	{
		// Pause events before start-up would end or open a session before the tracker was
		// initialised.
		if (!mStartUpDone)
		{
			return;
		}

        if (_pause)
		{
			CommunicationManager.Instance.SaveGame();
			if (FlurryEventTracker.Instance != null)
			{
				FlurryEventTracker.Instance.EndSession();
			}
        }
		else if (FlurryEventTracker.Instance != null)
		{
			FlurryEventTracker.Instance.Init();
		}
	}
}
