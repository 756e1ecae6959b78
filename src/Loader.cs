using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the scenes: the menu, where the game starts, and the race scenes on top of it.
/// </summary>
public static class Loader
{
	public const string MENU_SCENE = "Menu";

	/// <summary>
	/// True when the game was started from the menu scene, the normal start.
	/// </summary>
	public static bool InitializedFromMenu = true;

	public static string AndroidOBBDataLocation = Application.persistentDataPath;

	public static AssetBundle AtlasBundle = WWW.LoadFromCacheOrDownload("jar:file://" + AndroidOBBDataLocation + "!/Bundled-Atlases.unity3d", 5).assetBundle;

	/// <summary>
	/// Objects that live through the race scene's load and go when the race is left.
	/// </summary>
	public static List<GameObject> GameLoadSceneObjectsToDestroy = new List<GameObject>();

	public static bool sInGameScene;

	public static void StartLoadingGameScene(TrackType _track)
	{
		GameLoader.TrackToLoad = _track;
		ScreenManager.Instance.ForceBlack = true;
		new GameObject("GameLoader").AddComponent<GameLoader>();
	}

	public static AsyncOperation LoadGameScene(TrackType _track)
	{
		sInGameScene = true;
		return Application.LoadLevelAsync(Data.Tracks.Get(_track).SceneToLoad);
	}

	public static void ReturnToMainMenu()
	{
	}

	public static void RestartGame()
	{
	}

	public static void LoadTestScene()
	{
	}
}
