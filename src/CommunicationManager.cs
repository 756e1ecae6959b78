using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Save/load entry point and highscore upload to the racing portal. On this device load finishes
/// synchronously and leaderboards and achievements are no-ops.
/// </summary>
public class CommunicationManager : MonoBehaviour
{
	private const string CURRENT_DEVICE = "android";

	private const string POST_URL = "https://www.racing-portal.example/json-portlet/api/secure/jsonws/game/send-level-data/data/";
	private const string POST_USER = "gameapp@racing-portal.example";
	private const string POST_PW = "<password>";
	
	private MessageScreen mMessageScreen;
	
	public static CommunicationManager Instance { get; private set; }

    public void Awake()
    {
        Instance = this;
    }

	public void Start ()
	{

	}

	public void Update ()
	{
	}
	
	/// <summary>
	/// Sends the highscore to server.
	/// </summary>
	/// <param name="_name">Player's name.</param>
	/// <param name="_level">Track identifier.</param>
	/// <param name="_time">Track time in milliseconds(10^-3)</param>
	private void SendHighscoreToServer(string _name, uint _level, uint _time)
	{
		string device = CURRENT_DEVICE;

		WWWForm form = new WWWForm();
		// The level is sent both as a form field and as the last URL segment.
		form.AddField("level", _level.ToString());
		form.AddField("name", _name);
		form.AddField("time", _time.ToString());
		
		string url = POST_URL + _level.ToString();
		
		// Basic auth header value is base64 of "user:password" in UTF-8.
		byte[] basic = System.Text.Encoding.UTF8.GetBytes(POST_USER + ":" + POST_PW);
		string b64 = System.Convert.ToBase64String(basic);
		Hashtable ht = new Hashtable();
		ht.Add("Accept", "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8");
		ht.Add("Host", "www.racing-portal.example");
		ht.Add("Authorization", "Basic " + b64);
		ht.Add("Connection", "keep-alive");


		// Passing form data makes WWW send a POST with these headers.
		WWW www = new WWW(url, form.data, ht);
		StartCoroutine(WaitForRequest(www));
	}

	public void Logging()
	{
	}

    public void LoadGame()
    {
		GameProgressManager.Instance.Load();

		// since there is no native cloud on android we directly init the game
		OnLoadCompleted();
    }

    public void SaveGame()
    {
		GameProgressManager.Instance.Save();
    }

    /// <summary>
    /// The track enum's numeric value is used as the portal's level id.
    /// </summary>
    public void SendHighscore(string _name, TrackType _level, uint _timeInMilliseconds)
    {
		// post to server
		SendHighscoreToServer(_name, (uint)_level, _timeInMilliseconds);
    }

    public void OpenLeaderboard(TrackType _track)
    {
		// we do not have leaderboards on android, as they are online ourselves
    }

    public void SendAchievement(AchievementType _type, float _percentage)
    {
		// not supported on android
		string id = Data.Achievements.GetOnlineID(_type, false);
    }

    public void OpenAchievements()
    {
		// not supported on android
    }
	
	/// <summary>
	/// Resets local achievements.
	/// (e.g. when the user logs in from another device)
	/// </summary>
	public void ResetAchievements()
	{
		// not supported on android
	}

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("CommunicationManager: highscore not sent: " + www.error);
        }
    }

	public void OnLoadCompleted()
	{
		GameCore.InitAfterGameProgressLoad();
	}
	
	public void OnSaveCompleted()
	{
	}

	public void OnLoadTimeout()
	{
		// Load timeout and load error both show the same retry prompt.
		mMessageScreen = (MessageScreen)ScreenManager.Instance.OpenScreen("MessageScreen");
		mMessageScreen.Init("LOAD_GAME_FAILED", "LOAD_GAME_RETRY");
		mMessageScreen.CallAfterClose = true;
		mMessageScreen.Confirmed += OnLoadRetry;
	}
	
	public void OnLoadError()
	{
		mMessageScreen = (MessageScreen)ScreenManager.Instance.OpenScreen("MessageScreen");
		mMessageScreen.Init("LOAD_GAME_FAILED", "LOAD_GAME_RETRY");
		mMessageScreen.CallAfterClose = true;
		mMessageScreen.Confirmed += OnLoadRetry;
	}

	public void OnSaveTimeout()
	{
	}
	
	private void OnLoadRetry(object sender, EventArgs e)
	{
		// Unsubscribed before reloading so repeated failures never stack handlers on the screen.
		mMessageScreen.Confirmed -= OnLoadRetry;
		LoadGame();
	}
}
