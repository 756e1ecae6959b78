/*
 * Manages the persistent top bar of the menus: logo or headline, progress bar or best-time bar,
 * background, and buttons for return, statistics, leaderboard and rally start. Awake finds the
 * parts by scene and child names, and Start resolves four anchors, which Update reapplies every
 * frame. Each screen calls UpdateTopBar to choose which parts show and to record itself as
 * CurrentScreen. Update then keeps the bar's colliders in step with that screen's InputActive.
 * Starting a rally checks the selected cards against the track set by SetupBestTimeBar and either
 * asks for confirmation, shows a wrong-card notice, or saves and loads the track.
 */
using UnityEngine;

public class TopBar : MonoBehaviour
{
	private static TopBar sInstance;

	[SerializeField]
	public GameObject mBackgroundGO;
	
	/// <summary>
	/// Filled in Start in a fixed order: background, top, top left and top right.
	/// </summary>
	private UIExtAnchor[] anchors = new UIExtAnchor[4];
	
	private GameObject mLogo;
	private GameObject mReturnHeadline;
	private GameObject mPlayerProgressBar;
	private GameObject mBestTimeStart;
	
	private UISprite mBackgroundSprite;

	private UILabel mHeadline;
	private UIPlayerProgressBar mProgressBar;
	private Animation mAnimation;
	private BestTimeBarHandler mBestTimeBarHandler;
	private MessageScreen mMessageScreen;

	private Collider[] mColliders;
	/// <summary>
	/// Set only by SetupBestTimeBar and used by OnStartRally to check cards against the current
	/// track.
	/// </summary>
	private TrackInfo mTrackInfo;
	
	private bool mButtonsEnabled;

	private UIExtButton[] mButtons;
	
	//These only exist due to translation issues
	private UILocaLabel mStartLabel;
	private Transform mStartArrowsSpriteTrans;
	
	public static TopBar Instance
	{
		get
		{
			return sInstance;
		}
	}
	
	public string PreviousScreen { get; private set; }
	public ScreenBase CurrentScreen { get; private set; }
	
	public GameObject Client { get; private set; }
	
	/// <summary>
	/// Reports the first collider's state, while the setter switches every collider found under the
	/// bar in Awake.
	/// </summary>
	public virtual bool InputActive
	{
		get { return mColliders[0].enabled; }
		protected set
		{		
			foreach (Collider c in mColliders)
				c.enabled = value;
		}
	}

	void Awake()
	{	
		sInstance = this;
		Client = gameObject;

		mLogo = GameObject.Find("MainMenuScreenTitle");
		mReturnHeadline = GameObject.Find("ReturnHeadline");
		mHeadline = mReturnHeadline.transform.Find("Headline").GetComponent<UILabel>();
		mPlayerProgressBar = GameObject.Find("PlayerProgressBar");
		mBestTimeStart = GameObject.Find("BestTimeStart");
		mBackgroundSprite = GameObject.Find("BackgroundSprite").GetComponent<UISprite>();

		mBestTimeBarHandler = new BestTimeBarHandler(mBestTimeStart);
		mAnimation = transform.Find("Animation").GetComponent<Animation>();
		// Collected once, so colliders and buttons added under the bar later are not switched by
		// InputActive or EnableButtons.
		mColliders = this.GetComponentsInChildren<Collider>();
		mButtons = this.GetComponentsInChildren<UIExtButton>();
		
		mStartLabel = transform.Find("Animation/AnchorTopRight/BestTimeStart/Extended Button/LocaLabelRally").GetComponent<UILocaLabel>();
		mStartArrowsSpriteTrans = transform.Find("Animation/AnchorTopRight/BestTimeStart/Extended Button/Sprite (doublearrow_forward)").GetComponent<UISprite>().transform;
	}
	
	void Start()
	{
		mButtonsEnabled = true;
		
		string[] paths = new string[] { "AnchorBackground", "Animation/AnchorTop", "Animation/AnchorTopLeft", "Animation/AnchorTopRight" };
		for (int i = 0; i < 4; i++)
			anchors[i] = transform.Find(paths[i]).GetComponent<UIExtAnchor>();
		InitAnchors();
		
		mProgressBar = null;
		
		// Places the arrow sprite right after the end of the localized label text, rounded to a
		// whole unit. For example, a label at x 10 with a text width 85.4 puts the arrow at x 95.
		mStartArrowsSpriteTrans.localPosition = new Vector3(Mathf.RoundToInt(mStartLabel.transform.localPosition.x + NGUIHelper.GetTextsize(mStartLabel).x), mStartArrowsSpriteTrans.localPosition.y, mStartArrowsSpriteTrans.localPosition.z);
	}
	
	public void InitAnchors()
	{
		for (int i = 0; i < 4; i++)
			anchors[i].AnchorTheObject();
	}
	
	void Update()
	{
		// Anchors are reapplied each frame rather than once, so the bar follows screen size
		// changes.
		InitAnchors();
		
		//Make sure button functionality is consistent with screen - currently no better way to do this without too massive a rework
		if(CurrentScreen != null && InputActive != CurrentScreen.InputActive)
			InputActive = CurrentScreen.InputActive;
	}
	
	private void ShowMainMenuLogo()
	{
		mLogo.SetActiveRecursively(true);
		mReturnHeadline.SetActiveRecursively(false);
	}
	
	private void ShowReturnHeadline()
	{
		mReturnHeadline.SetActiveRecursively(true);
		mLogo.SetActiveRecursively(false);
	}
	
	private void ShowProgressBar()
	{
		// The progress bar is created lazily on first use; UpdateProgressBar does the same, so
		// either method can come first.
		if(mProgressBar == null)
		{
			mProgressBar = new UIPlayerProgressBar(mPlayerProgressBar);
		}
		
		
		mPlayerProgressBar.SetActiveRecursively(true);
		mBestTimeStart.SetActiveRecursively(false);
	}
	
	private void ShowBestTimeBar()
	{
		mPlayerProgressBar.SetActiveRecursively(false);
		mBestTimeStart.SetActiveRecursively(true);
	}
	
	public void EnableButtons(bool _b)
	{
		mButtonsEnabled = _b;
		
		foreach(UIExtButton b in mButtons)
		{
			b.enabled = _b;
		}
	}
	
	public void SetHeadline(string _newHeadline)
	{
		mHeadline.text = _newHeadline;
	}
	
	public void UpdatePlayerName()
	{
		if(mProgressBar != null)
			mProgressBar.UpdatePlayerName();
	}
	
	public void UpdateProgressBar()
	{
		if (mProgressBar == null)
		{
			mProgressBar = new UIPlayerProgressBar(mPlayerProgressBar);
		}
		
		mProgressBar.UpdateProgressBar();
	}
	
	public void Hide()
	{
		// Also hides the background object, unlike HideTopBar, which keeps the background visible.
		Client.SetActiveRecursively(false);
		mBackgroundGO.SetActiveRecursively(false);
	}
	
	public void HideTopBar(bool _instant)
	{
		if (_instant)
		{
			Client.SetActiveRecursively(false);
			// This has to be done after because the background shouldn't disappear.
			gameObject.active = true;
			mBackgroundSprite.gameObject.active = true;
		}
	}
	
	public void Show (bool _withAnimation)
	{
		if(_withAnimation) 
		{		
			// Both branches activate the bar; only the animated branch plays the intro animation.
			Client.SetActiveRecursively(true);
			mAnimation.Play();
		}
		else
			Client.SetActiveRecursively(true);
	}
	
	public void SetupBestTimeBar(TrackType _track)
	{
		// Must run before OnStartRally checks cards with ids above 1, since that check reads
		// mTrackInfo.
		mTrackInfo = TrackCheckpointData.TRACK_CHECKPOINT_DATA[_track];
		mBestTimeBarHandler.UpdateTrackType(_track);
	}
	
	public void UpdateTopBar(ScreenBase _screen, string _previousScreen, string _headline,
		bool _enableReturnButtonHeadline, bool _enableLogo, bool _enableProgressBar, bool _enableBestTimeBar, bool _enableBackgroundSprite, bool _enableBackgroundGO)
	{
		Client.SetActiveRecursively(true);
		CurrentScreen = _screen;
		PreviousScreen = _previousScreen;
		
		
		// The headline takes priority over the logo, and the progress bar over the best-time bar.
		// If neither flag of a pair is set, the parts shown before stay as they were.
		if(_enableReturnButtonHeadline)
		{
			ShowReturnHeadline();
			// The argument is a localization key, not display text.
			SetHeadline(Loca.Get(_headline));	
		}			
		else if(_enableLogo)
			ShowMainMenuLogo();
		
		if(_enableProgressBar)
		{
			ShowProgressBar();
		}		
		else if(_enableBestTimeBar)
			ShowBestTimeBar();
		
		mBackgroundSprite.gameObject.active = _enableBackgroundSprite;		
		mBackgroundGO.SetActiveRecursively(_enableBackgroundGO);
	}
	
	
	public void SetBackgroundTexAlpha(float _alpha)
	{
		mBackgroundSprite.alpha = _alpha;
	}
	
	public void OnReturn(GameObject _sender)
	{
		AudioController.Play("cancel", AudioHolder.AudioHolderTransform);
		
		// The current screen opens the recorded previous screen when it closes, which makes the
		// button act as a back step.
		CurrentScreen.ScreenToOpenOnClose = PreviousScreen;
		
		CurrentScreen.ExitScreen();
				
	}
	
	private void OnMainMenuLogoPressed(GameObject _sender)
	{
		//It should only follow the link if it is the same button on release as on pressed
		if(_sender.GetComponent<UIButtonScreenMessage>().Pressed)
		{
			FlurryEventTracker.Instance.SendLinkClick();
			
			Application.OpenURL("http://www.game-homepage.example/");
		}	
	}

	public void OnStatisticsButtonPressed(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
		ScreenManager.Instance.OpenScreen("StatisticsScreen");	
		return;
	}

	private void OnStartRally(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
		
		// Verifica daca toate cardurile necesare sunt alese
		int[] cards = GameProgressManager.Instance.GetSelectedCards(mBestTimeBarHandler.Track);
		
		for (int card = 0; card < cards.Length; ++card)
		{
			// Inca nu a fost ales nici un card pentru slotul card
			if (cards[card] == -1)
            {
            	// Handlers are added per prompt and removed in both StartRally and
            	// CancelStartRally; answered at close, a prompt closed any other way cancels, so
            	// they never outlive it.
            	mMessageScreen = (MessageScreen) ScreenManager.Instance.OpenScreen("MessageScreen");
				mMessageScreen.Init("START_RACE_UNPICKED_CARDS", "START_RACE_UNPICKED_CARDS_ACCEPT", "START_RACE_UNPICKED_CARDS_CANCEL");
				mMessageScreen.CallAfterClose = true;
				mMessageScreen.Confirmed +=  StartRally;
            	mMessageScreen.Canceled +=  CancelStartRally;
            	return;
			}
			// Cards with ids (card.CardID) <= 1 (¿0 || 1?) don't have a category
			else if (cards[card] > 1)
			{
				TrackInfo.CardSelectionType valid = mTrackInfo.CheckCardWithTrack(cards[card]);
				// While a tutorial popup is showing, the wrong-card notice is skipped and the loop
				// stops, so the rally starts despite the invalid card.
				if(valid != TrackInfo.CardSelectionType.VALID)
				{
					if (!RallyOverviewScreen.Instance.ShowingTutorialPopup)
					{
						RallyOverviewScreen.Instance.ShowWrongCard(card, valid);
						return;
					}
					break;
				}
			}
		}
		
		// The game is saved before the track load is queued, so the card selection is stored
		// before the scene changes.
		CommunicationManager.Instance.SaveGame();
		RallyOverviewScreen.Instance.LoadTrackOnClose(mBestTimeBarHandler.Track);
		CurrentScreen.ExitScreen();			
	}
	
	private void OnBestTimeBarClicked(GameObject _sender)
	{
		CommunicationManager.Instance.OpenLeaderboard(mBestTimeBarHandler.Track);
	}

	private void CancelStartRally(object sender, System.EventArgs e)
	{
		// Removing both handlers here and in StartRally means one prompt can trigger at most one
		// of them.
		mMessageScreen.Confirmed -=  StartRally;
        mMessageScreen.Canceled -=  CancelStartRally;
	}


	private void StartRally(object sender, System.EventArgs e)
	{
		mMessageScreen.Confirmed -=  StartRally;
        mMessageScreen.Canceled -=  CancelStartRally;
		
		CommunicationManager.Instance.SaveGame();
		((RallyOverviewScreen)CurrentScreen).LoadTrackOnClose(mBestTimeBarHandler.Track);
		CurrentScreen.ExitScreen();
	}
}
