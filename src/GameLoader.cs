using System.Collections;
using UnityEngine;


public class GameLoader : MonoBehaviour
{
	public static TrackType? TrackToLoad { get; set; }
	public static GameLoader Instance { get; private set; }

    private void Awake()
    {
		// Instance is the last GameLoader whose Awake ran.
		Instance = this;
    }

	void Start ()
	{
		DontDestroyOnLoad (this);
		//Immediate call to the screen
		LoadingScreen loadingScreen = (LoadingScreen)ScreenManager.Instance.OpenScreen("LoadingScreen");
		// TrackToLoad must be set before this object starts, or Value throws.
		loadingScreen.Init (TrackToLoad.Value);
	}

	public void StartLoading()
	{
		StartCoroutine(LoadSceneBundled());
	}

	private IEnumerator LoadSceneBundled()
	{
		string originalAssetBundleName = "Bundled-" + Data.Tracks.Get (TrackToLoad.Value).SceneToLoad + ".unity.unity3d";
		
		string path = "jar:file://" + Loader.AndroidOBBDataLocation + "!/" + originalAssetBundleName;
		// The cache is keyed by this version number; changing it forces the bundle to be fetched
		// again.
		WWW download = WWW.LoadFromCacheOrDownload(path, 5);
		yield return download;
		
		if (download.error != null) 
		{
			Debug.LogError("GameLoader: " + originalAssetBundleName + " not loaded: " + download.error);
			download.Dispose();
			// On error the loading screen is never finished and this object stays alive.
			yield break;
		}

		AssetBundle asset = download.assetBundle;
		download.Dispose();

		UnityEngine.AsyncOperation async = Loader.LoadGameScene(TrackToLoad.Value);
		yield return async;
		//hack : give duration to load
		yield return new WaitForSeconds(4f);
		//until track part and cinematic for start buttons
		World.Inst.PauseGame(false);
		// Unloading with false frees the bundle data but keeps objects already loaded into the
		// scene.
		asset.Unload(false);
		PostLoadingCalls();
	}

	/// <summary>
	/// Called after the level has been loaded to do cleanup and to show GUI
	/// These two steps are left here so that the loading screen cost less
	/// </summary>
	private void PostLoadingCalls()
	{
		LoadingScreen.Instance.FinishLoading();
		Destroy(this.gameObject);
	}
}
