using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the scenes: the menu, where the game starts, and the race scenes in its place. The menu's
/// objects keep themselves alive across the loads (GameCore keeps itself and the UI root), so the
/// menus are still there when a race is left.
/// </summary>
public static class Loader
{
	public const string MENU_SCENE = "Menu";

	/// <summary>
	/// The scene a race is left for: empty, as the menu's objects have kept themselves.
	/// </summary>
	public const string RETURN_SCENE = "ReturnToMenu";

	/// <summary>
	/// The track LoadTestScene races on.
	/// </summary>
	private const TrackType TEST_TRACK = TrackType.Monaco;

	/// <summary>
	/// True when the game was started from the menu scene, the normal start.
	/// </summary>
	public static bool InitializedFromMenu = true;

	public static string AndroidOBBDataLocation = Application.persistentDataPath;

	private static AssetBundle sAtlasBundle;

	/// <summary>
	/// The atlases' bundle, loaded again when it has been unloaded.
	/// </summary>
	public static AssetBundle AtlasBundle
	{
		get { return sAtlasBundle != null ? sAtlasBundle : sAtlasBundle = WWW.LoadFromCacheOrDownload("jar:file://" + AndroidOBBDataLocation + "!/Bundled-Atlases.unity3d", 5).assetBundle; }
	}

	/// <summary>
	/// Objects that live through the race scene's load and go when the race is left or loaded again.
	/// </summary>
	public static List<GameObject> GameLoadSceneObjectsToDestroy = new List<GameObject>();

	/// <summary>
	/// True from the race scene's load until the race is left.
	/// </summary>
	public static bool sInGameScene;

	/// <summary>
	/// Starts the GameLoader, which shows the loading screen and loads the track's scene. The screen
	/// stays black until the loading screen shows.
	/// </summary>
	public static void StartLoadingGameScene(TrackType _track)
	{
		GameLoader.TrackToLoad = _track;
		ScreenManager.Instance.ForceBlack = true;
		new GameObject("GameLoader").AddComponent<GameLoader>();
	}

	public static AsyncOperation LoadGameScene(TrackType _track)
	{
		DestroyGameLoadSceneObjects();
		sInGameScene = true;
		return Application.LoadLevelAsync(Data.Tracks.Get(_track).SceneToLoad);
	}

	/// <summary>
	/// Leaves the race for the menus: an empty scene replaces the race, FromGameScreen opens the
	/// right menu.
	/// </summary>
	public static void ReturnToMainMenu()
	{
		DestroyGameLoadSceneObjects();
		sInGameScene = false;
		ScreenManager.Instance.ForceBlack = true;
		Application.LoadLevel(RETURN_SCENE);
		ScreenManager.Instance.OpenScreen("FromGameScreen");
	}

	/// <summary>
	/// Loads the race's track again.
	/// </summary>
	public static void RestartGame()
	{
		StartLoadingGameScene(GameSessionManager.Instance.CurrentTrack);
	}

	/// <summary>
	/// A race started without the menu.
	/// </summary>
	public static void LoadTestScene()
	{
		StartLoadingGameScene(TEST_TRACK);
	}

	private static void DestroyGameLoadSceneObjects()
	{
		foreach (GameObject go in GameLoadSceneObjectsToDestroy)
		{
			Object.Destroy(go);
		}
		GameLoadSceneObjectsToDestroy.Clear();
	}
}
