/*
 * Drives the game's tutorial popups in two parts: a per-frame state machine for the in-race
 * tutorial, and a set of screen-opened hooks for the menu tutorial. Each step opens a
 * "TutorialPopupScreen" with up to three message configs. In the race, a state that shows a popup
 * parks mCurrentInGameState at Idle and queues a follow-up in mNextInGameState;
 * HandleTutorialScreenClosed promotes that follow-up when the popup closes, and timed states then
 * count mTimer down before showing theirs. Checkpoint and timing events arrive from outside
 * through TriggerIngameState and HandleGoodOrPerfect. Menu steps chain through Closed handlers
 * that each unsubscribe themselves, and record progress either in session flags or in the shared
 * TutorialProgress object, so Init must run before any member that reads mProgress.
 */
using UnityEngine;
using System;

public class TutorialManager : MonoBehaviour
{
  #region Constants
  /// <summary>
  /// Seconds, since the timed states subtract Time.deltaTime. It is set when the Start popup opens
  /// but only counted down once that popup closes and BeforeFirstCP becomes current, so the first
  /// hints appear about 7 seconds after the start message is dismissed.
  /// </summary>
  private const float BEFORE_FIRST_CP_TIME = 7.0f;
  /// <summary>
  /// Loaded when the first-checkpoint popup opens and consumed by AfterFirstCP only after that
  /// popup closes and the state is promoted.
  /// </summary>
  private const float AFTER_FIRST_CP_TIME = 4.0f;
  private const float AFTER_FOURTH_CP_TIME = 4.0f;
  /// <summary>
  /// Title and message identifiers handed to TutorialMessageConfig; within one step each panel
  /// takes the title and message with the same numeric suffix, e.g. AFTER1ST_TITLE2 with
  /// AFTER1ST_MESSAGE2.
  /// </summary>
  private const string START_TITLE1 = "TUTORIAL_StartTitle1";
  private const string START_MESSAGE1 = "TUTORIAL_StartMessage1";
  private const string BEFORE1ST_TITLE1 = "TUTORIAL_Before1stTitle1";
  private const string BEFORE1ST_TITLE2 = "TUTORIAL_Before1stTitle2";
  private const string BEFORE1ST_MESSAGE1 = "TUTORIAL_Before1stMessage1";
  private const string BEFORE1ST_MESSAGE2 = "TUTORIAL_Before1stMessage2";
  private const string FIRSTCP_TITLE1 = "TUTORIAL_FirstCPTitle1";
  private const string FIRSTCP_MESSAGE1 = "TUTORIAL_FirstCPMessage1NoKeys";
  private const string AFTER1ST_TITLE1 = "TUTORIAL_After1stTitle1";
  private const string AFTER1ST_TITLE2 = "TUTORIAL_After1stTitle2";
  private const string AFTER1ST_TITLE3 = "TUTORIAL_After1stTitle3";
  private const string AFTER1ST_MESSAGE1 = "TUTORIAL_After1stMessage1";
  private const string AFTER1ST_MESSAGE2 = "TUTORIAL_After1stMessage2";
  private const string AFTER1ST_MESSAGE3 = "TUTORIAL_After1stMessage3";
  private const string AFTER4TH_TITLE1 = "TUTORIAL_After4thTitle1";
  private const string AFTER4TH_TITLE2 = "TUTORIAL_After4thTitle2";
  private const string AFTER4TH_TITLE3 = "TUTORIAL_After4thTitle3";
  private const string AFTER4TH_MESSAGE1 = "TUTORIAL_After4thMessage1";
  private const string AFTER4TH_MESSAGE2 = "TUTORIAL_After4thMessage2";
  private const string AFTER4TH_MESSAGE3 = "TUTORIAL_After4thMessage3";
  private const string GOODTIMING_TITLE1 = "TUTORIAL_GoodTimingTitle1";
  private const string GOODTIMING_TITLE2 = "TUTORIAL_GoodTimingTitle2";
  private const string GOODTIMING_TITLE3 = "TUTORIAL_GoodTimingTitle3";
  private const string GOODTIMING_MESSAGE1 = "TUTORIAL_GoodTimingMessage1";
  private const string GOODTIMING_MESSAGE2 = "TUTORIAL_GoodTimingMessage2";
  private const string GOODTIMING_MESSAGE3 = "TUTORIAL_GoodTimingMessage3";
  private const string BADTIMING_TITLE = "TUTORIAL_BadTimingTitle";
  private const string BADTIMING_MESSAGE = "TUTORIAL_BadTimingMessage";
  private const string RS_WELCOME_TITLE1 = "TUTORIAL_RallySelectionWelcomeTitle1";
  private const string RS_WELCOME_MESSAGE1 = "TUTORIAL_RallySelectionWelcomeMessage1";
  private const string RO_WELCOME_TITLE1 = "TUTORIAL_RallyOverviewWelcomeTitle1";
  private const string RO_WELCOME_TITLE2 = "TUTORIAL_RallyOverviewWelcomeTitle2";
  private const string RO_WELCOME_TITLE3 = "TUTORIAL_RallyOverviewWelcomeTitle3";
  private const string RO_WELCOME_TITLE4 = "TUTORIAL_RallyOverviewWelcomeTitle4";
  private const string RO_WELCOME_TITLE5 = "TUTORIAL_RallyOverviewWelcomeTitle5";
  private const string RO_WELCOME_MESSAGE1 = "TUTORIAL_RallyOverviewWelcomeMessage1";
  private const string RO_WELCOME_MESSAGE2 = "TUTORIAL_RallyOverviewWelcomeMessage2";
  private const string RO_WELCOME_MESSAGE3 = "TUTORIAL_RallyOverviewWelcomeMessage3";
  private const string RO_WELCOME_MESSAGE4 = "TUTORIAL_RallyOverviewWelcomeMessage4";
  private const string RO_WELCOME_MESSAGE5 = "TUTORIAL_RallyOverviewWelcomeMessage5";
  private const string SP_WELCOME_TITLE1 = "TUTORIAL_SelectPacenoteWelcomeTitle1";
  private const string SP_WELCOME_MESSAGE1 = "TUTORIAL_SelectPacenoteWelcomeMessage1";
  private const string RO_2NDTIME_TITLE1 = "TUTORIAL_RallyOverview2ndTimeTitle1";
  private const string RO_2NDTIME_TITLE2 = "TUTORIAL_RallyOverview2ndTimeTitle2";
  private const string RO_2NDTIME_TITLE3 = "TUTORIAL_RallyOverview2ndTimeTitle3";
  private const string RO_2NDTIME_MESSAGE1 = "TUTORIAL_RallyOverview2ndTimeMessage1";
  private const string RO_2NDTIME_MESSAGE2 = "TUTORIAL_RallyOverview2ndTimeMessage2";
  private const string RO_2NDTIME_MESSAGE3 = "TUTORIAL_RallyOverview2ndTimeMessage3";
  private const string RS_3RDRALLY_TITLE1 = "TUTORIAL_RallySelectionAfter3rdRallyTitle1";
  private const string RS_3RDRALLY_MESSAGE1 = "TUTORIAL_RallySelectionAfter3rdRallyMessage1";
  private const string RO_SWEDEN_TITLE1 = "TUTORIAL_RallyOverviewAfterSwedenTitle1";
  private const string RO_SWEDEN_MESSAGE1 = "TUTORIAL_RallyOverviewAfterSwedenMessage1";
  private const string RO_CARDSLOT_TITLE1 = "TUTORIAL_RallyOverviewCardSlotTitle1";
  private const string RO_CARDSLOT_MESSAGE1 = "TUTORIAL_RallyOverviewCardSlotMessage1";
  #endregion /constants

  #region Structs
  /// <summary>
  /// Start, FirstCP and BadTiming open their popup on the first Update in which they are current.
  /// BeforeFirstCP, AfterFirstCP and AfterFourthCP first wait for mTimer to drop below zero.
  /// GoodTiming shows its popup only once per Initialize. Idle does nothing except the key-1
  /// shortcut, waiting either for a popup to close or for TriggerIngameState.
  /// </summary>
  public enum InGameTutorialState { Idle, Start, BeforeFirstCP, FirstCP, AfterFirstCP, AfterFourthCP, GoodTiming, BadTiming };
  #endregion /structs


  #region Variables
  /// <summary>
  /// Set by Awake, so Instance is null until this component has awoken; if several instances awake,
  /// the last assignment wins.
  /// </summary>
  private static TutorialManager mInstance = null;
  /// <summary>
  /// Progress object taken from GameProgressManager in Init; the finished flags and the one-off
  /// hint flags are read and written on it directly.
  /// </summary>
  private TutorialProgress mProgress = null;
  /// <summary>
  /// State handled by the next UpdateInGameTutorial call.
  /// </summary>
  private InGameTutorialState mCurrentInGameState = InGameTutorialState.Idle;
  /// <summary>
  /// State that was current before the last transition. The Idle case and
  /// HandleTutorialScreenClosed use it to tell which popup is open, and a repeated GoodTiming
  /// returns to it.
  /// </summary>
  private InGameTutorialState mLastInGameState = InGameTutorialState.Idle;
  /// <summary>
  /// State promoted to current when the open popup closes; it is reset to Idle after each
  /// promotion, so a popup with no follow-up leaves the machine waiting for TriggerIngameState.
  /// </summary>
  private InGameTutorialState mNextInGameState = InGameTutorialState.Idle;
  /// <summary>
  /// Countdown in seconds shared by BeforeFirstCP, AfterFirstCP and AfterFourthCP; it only
  /// decreases while one of those states is current.
  /// </summary>
  private float mTimer = 0.0f;
  /// <summary>
  /// Makes the GoodTiming popup a one-time event per Initialize; later GoodTiming triggers fall
  /// straight back to the previous state.
  /// </summary>
  private bool mGoodTimingMsgShown = false;

  /// <summary>
  /// Scene object names looked up with GameObject.Find. If a HUD button is renamed, Find returns
  /// null and the following button.transform access throws in every state that points at it.
  /// </summary>
  private const string STANDARD_CURVE_BUTTON_NAME = "PlayCardButton_1";
  private const string STANDARD_STRAIGHT_BUTTON_NAME = "PlayCardButton_2";
  private const string SPECIAL_CURVE_BUTTON_NAME = "PlayCardButton_3";
  /// <summary>
  /// Cached in Initialize. HandleTutorialScreenPressed passes it to CardButtonPlayCard, so a tap on
  /// the tutorial's clickable area, or key 1, plays that button's card.
  /// </summary>
  private GameObject mSenderForLeftmostButton = null;
  private static readonly Color ARROW_INGAME_COLOR = Props.COLOR_TUTORIAL_BLUE;
  private static readonly Color ARROW_MENU_COLOR = Props.COLOR_TUTORIAL_BLUE;
  /// <summary>
  /// Added to a button's local position to place the message beside it; with the Bottom layout, a
  /// button at (-300, 40, 0) gets its message at (-300, 128, 0). The two side layouts pair their x
  /// shift with a Left arrow.
  /// </summary>
  private static readonly Vector3 MESSAGE_OFFSET_FOR_HUD_BOTTOM = new Vector3(0, 88, 0);
  private static readonly Vector3 MESSAGE_OFFSET_FOR_HUD_SIDESBOTTOM = new Vector3(100, 39, 0);
  private static readonly Vector3 MESSAGE_OFFSET_FOR_HUD_SIDESCENTER = new Vector3(110, 47, 0);
  /// <summary>
  /// Lifts the card-slot message 170 units above the slot's local position in the third
  /// rally-overview welcome popup.
  /// </summary>
  private static readonly Vector3 CARDSLOT_OFFSET = new Vector3(0, 170, 0);

  public static TutorialManager Instance
  {
    get
    {
      return mInstance;
    }
  }

  /// <summary>
  /// Both this and MenuTutorialFinished read mProgress, so they throw a NullReferenceException if
  /// Init has not run yet.
  /// </summary>
  public bool IngameTutorialFinished
  {
    get
    {
      return mProgress.IngameTutorialFinished;
    }
  }

  public bool MenuTutorialFinished
  {
    get
    {
      return mProgress.MenuTutorialFinished;
    }
  }

  /// <summary>
  /// Gate for the race state machine: Update does nothing without it, and Initialize returns early
  /// while it is false. Awake clears it, so it must be set before Initialize is called for a
  /// tutorial race.
  /// </summary>
  public bool IngameTutorialInProgress { get; set; }

  /// <summary>
  /// True from Initialize until the first-checkpoint popup opens.
  /// </summary>
  public bool BeforeFirstCheckpoint { get; private set; }

  /// <summary>
  /// Session flags kept on this component rather than in mProgress, cleared by Initialize; they
  /// stop a menu screen from replaying its step. mRallySelectionWelcomeShown is set when its popup
  /// opens, while the other three are set only when their last popup closes.
  /// </summary>
  private bool mRallySelectionWelcomeShown = false;
  private bool mRallyOverviewWelcomeShown = false;
  private bool mSelectPacenotWelcomeShown = false;
  private bool mRallyOverviewSecondTimeShown = false;
  #endregion /variables


  #region Init
  /// <summary>
  /// Only registers the singleton and clears the race flag; mProgress stays null until Init is
  /// called.
  /// </summary>
  private void Awake()
  {
    mInstance = this;
    IngameTutorialInProgress = false;
  }


  /// <summary>
  /// Must run before Initialize, the two finished properties and the menu hooks, all of which
  /// dereference mProgress.
  /// </summary>
  public void Init()
  {
    mProgress = GameProgressManager.Instance.CurrentTutorialProgress;
  }


  /// <summary>
  /// Resets the race machine to Start so the next racing frame opens the first popup. It also
  /// reopens the menu tutorial by clearing MenuTutorialFinished and the session welcome flags. Does
  /// nothing unless IngameTutorialInProgress is already true.
  /// </summary>
  public void Initialize()
  {
    if (!IngameTutorialInProgress)
      return;

    mLastInGameState = InGameTutorialState.Idle;
    mCurrentInGameState = InGameTutorialState.Start;
    mNextInGameState = InGameTutorialState.Idle;
    mTimer = 0.0f;
    mGoodTimingMsgShown = false;
    BeforeFirstCheckpoint = true;
    mProgress.MenuTutorialFinished = false;
    mRallySelectionWelcomeShown = false;
    mRallyOverviewWelcomeShown = false;
    mSelectPacenotWelcomeShown = false;
    mRallyOverviewSecondTimeShown = false;

    // Looked up once here, so the HUD card buttons must exist in the scene when Initialize runs;
    // otherwise GameObject.Find returns null and the cached sender stays null.
    mSenderForLeftmostButton = GameObject.Find(STANDARD_CURVE_BUTTON_NAME);
  }
  #endregion /init

  #region Methods
  /// <summary>
  /// Ticks the race tutorial only while a session exists and IsRacing is true, so timers do not
  /// advance outside racing.
  /// </summary>
  private void Update()
  {
    if (IngameTutorialInProgress && GameSessionManager.Instance != null && GameSessionManager.Instance.IsRacing)
    {
      UpdateInGameTutorial();
    }
  }


  /// <summary>
  /// Runs one step of the race tutorial per frame. Each popup-showing state follows the same
  /// pattern: build up to three TutorialMessageConfig panels, open the popup and subscribe Closed.
  /// It then sets last to the shown state, current to Idle and next to the follow-up.
  /// </summary>
  private void UpdateInGameTutorial()
  {
    TutorialMessageConfig config1;
    TutorialMessageConfig config2;
    TutorialMessageConfig config3;
    TutorialPopupScreen popup;
    Color color = ARROW_INGAME_COLOR;

    switch (mCurrentInGameState)
    {
      case InGameTutorialState.Idle:
        // Only while the FirstCP or BadTiming popup is up, both of which make the leftmost card
        // button clickable, does key 1 act as a tap on that button.
        if ((mLastInGameState == InGameTutorialState.FirstCP) ||
            (mLastInGameState == InGameTutorialState.BadTiming))
        {
          // Mirrors a tap on the clickable area: it plays the card via
          // HandleTutorialScreenPressed, then calls OnClick. Resetting mLastInGameState to Idle
          // stops the key from being handled again for this popup.
          if (Input.GetKeyDown(KeyCode.Alpha1))
          {
            // Fetches the popup already on screen instead of opening a new one.
            popup = (TutorialPopupScreen)ScreenManager.Instance.GetScreenInstance("TutorialPopupScreen");
            // If the popup cannot close yet, this key press is dropped; since GetKeyDown is true
            // only on the frame of the press, the player has to press again.
            if (popup.ClosingPossible)
            {
              HandleTutorialScreenPressed(popup, EventArgs.Empty);
              popup.OnClick();
              popup.Closed += HandleTutorialScreenClosed;
              mLastInGameState = InGameTutorialState.Idle;
            }
          }
        }
        break;

      case InGameTutorialState.Start:
        // Queues BeforeFirstCP with its 7-second timer. The timer only starts running after this
        // popup closes, because the Idle case never touches mTimer.
        config1 = new TutorialMessageConfig(new Vector3(480, -380, 0), 600, UITutorialMessage.ArrowSide.Bottom, 0.5f, false, color, START_TITLE1, START_MESSAGE1);
        config2 = null;
        config3 = null;
        popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
        popup.Init(config1, config2, config3, true);
        popup.Closed += HandleTutorialScreenClosed;
        mLastInGameState = mCurrentInGameState;
        mCurrentInGameState = InGameTutorialState.Idle;
        mNextInGameState = InGameTutorialState.BeforeFirstCP;
        mTimer = BEFORE_FIRST_CP_TIME;
        break;

      case InGameTutorialState.BeforeFirstCP:
        // At 60 frames per second each frame subtracts about 0.0167, so 7.0 runs out after roughly
        // 420 frames.
        mTimer -= Time.deltaTime;
        if (mTimer < 0.0f)
        {
          mTimer = 0.0f;
          GameObject button = GameObject.Find(STANDARD_CURVE_BUTTON_NAME);
          UIExtAnchor anchor = NGUIHelper.GetParentUIExtAnchor(button.transform);
          UITutorialMessage.ArrowSide arrowSide = UITutorialMessage.ArrowSide.Bottom;
          float arrowOffset = 0;
          Vector3 messageOffset = Vector3.zero;
          // Arrow side, arrow offset and message shift depend on where the HUD places the card
          // buttons. Bottom uses a Bottom arrow, both side layouts a Left arrow, and any other
          // configuration keeps the Bottom arrow with zero offset and no shift.
          switch(ResManager.CurrentHudCardButtonsConfiguration)
          {
            case ResManager.HUDCardButtonsConfiguration.Bottom:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.091f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesCenter:
              arrowSide = UITutorialMessage.ArrowSide.Left;
              arrowOffset = 1;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_SIDESCENTER;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesBottom:
              arrowSide = UITutorialMessage.ArrowSide.Left;
              arrowOffset = 1;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_SIDESBOTTOM;
              break;
          }
          // The first panel sits at (480, -80) for Bottom and SidesBottom and at (346, -120) for
          // SidesCenter, relative to the TopLeft anchor passed in config1.
          float xPosition = (ResManager.CurrentHudCardButtonsConfiguration != ResManager.HUDCardButtonsConfiguration.SidesCenter) ? 480.0f : 346;
          float yPosition = (ResManager.CurrentHudCardButtonsConfiguration != ResManager.HUDCardButtonsConfiguration.SidesCenter) ? -80.0f : -120;
          config1 = new TutorialMessageConfig(UIExtAnchor.Side.TopLeft, true, false, new Vector3(xPosition, yPosition, 0), 450, UITutorialMessage.ArrowSide.Top, 0.019f, true, color, BEFORE1ST_TITLE1, BEFORE1ST_MESSAGE1, false);
          // Message position is the button's local position plus the layout offset; with
          // SidesCenter, a button at (-400, 0, 0) puts it at (-290, 47, 0).
          config2 = new TutorialMessageConfig(anchor.side, anchor.useLayoutOffset, anchor.useLayoutOffsetX, anchor.useLayoutOffsetY, button.transform.localPosition + messageOffset, 450, arrowSide, arrowOffset, true, color, BEFORE1ST_TITLE2, BEFORE1ST_MESSAGE2, false);
          config3 = null;
          popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
          popup.Init(config1, config2, config3, false);
          popup.Closed += HandleTutorialScreenClosed;
          mLastInGameState = mCurrentInGameState;
          mCurrentInGameState = InGameTutorialState.Idle;
          // Nothing follows automatically; FirstCP has to be triggered from outside through
          // TriggerIngameState.
          mNextInGameState = InGameTutorialState.Idle;
        }
        break;

      // Entered through TriggerIngameState. It needs the leftmost card button to exist, since a
      // null result from GameObject.Find makes button.transform throw.
      case InGameTutorialState.FirstCP:
        {
          GameObject button = GameObject.Find(STANDARD_CURVE_BUTTON_NAME);
          UIExtAnchor anchor = NGUIHelper.GetParentUIExtAnchor(button.transform);
          UITutorialMessage.ArrowSide arrowSide = UITutorialMessage.ArrowSide.Bottom;
          float arrowOffset = 0;
          Vector3 messageOffset = Vector3.zero;
          switch(ResManager.CurrentHudCardButtonsConfiguration)
          {
            case ResManager.HUDCardButtonsConfiguration.Bottom:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.091f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesCenter:
              arrowSide = UITutorialMessage.ArrowSide.Left;
              arrowOffset = 1;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_SIDESCENTER;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesBottom:
              arrowSide = UITutorialMessage.ArrowSide.Left;
              arrowOffset = 1;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_SIDESBOTTOM;
              break;
          }
          config1 = new TutorialMessageConfig(anchor.side, anchor.useLayoutOffset, anchor.useLayoutOffsetX, anchor.useLayoutOffsetY, button.transform.localPosition + messageOffset, 450, arrowSide, arrowOffset, true, color, FIRSTCP_TITLE1, FIRSTCP_MESSAGE1, false);
          config2 = null;
          config3 = null;
          popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
          popup.Init(config1, config2, config3, true);
          // Only the button region is clickable, and Pressed routes a tap there to
          // HandleTutorialScreenPressed, which plays the card.
          popup.SetClickableArea(button);
          popup.Closed += HandleTutorialScreenClosed;
          popup.Pressed += HandleTutorialScreenPressed;
          mLastInGameState = mCurrentInGameState;
          mCurrentInGameState = InGameTutorialState.Idle;
          mNextInGameState = InGameTutorialState.AfterFirstCP;
          // AfterFirstCP starts counting these 4 seconds only after this popup closes and
          // HandleTutorialScreenClosed promotes it.
          mTimer = AFTER_FIRST_CP_TIME;
          BeforeFirstCheckpoint = false;
        }
        break;

      case InGameTutorialState.AfterFirstCP:
        mTimer -= Time.deltaTime;
        if (mTimer < 0.0f)
        {
          config1 = new TutorialMessageConfig(new Vector3(480, -70, 0), 450, UITutorialMessage.ArrowSide.Top, 0.5f, false, color, AFTER1ST_TITLE1, AFTER1ST_MESSAGE1);

          GameObject button = GameObject.Find(STANDARD_CURVE_BUTTON_NAME);
          UIExtAnchor anchor = NGUIHelper.GetParentUIExtAnchor(button.transform);
          UITutorialMessage.ArrowSide arrowSide = UITutorialMessage.ArrowSide.Bottom;
          float arrowOffset = 0;
          Vector3 messageOffset = Vector3.zero;
          switch(ResManager.CurrentHudCardButtonsConfiguration)
          {
            case ResManager.HUDCardButtonsConfiguration.Bottom:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.113f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesCenter:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.113f;
              // With SidesCenter the bottom offset is scaled by 1.25, giving (0, 110, 0) instead
              // of (0, 88, 0); in this state all three layouts use a Bottom arrow.
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM * 1.25f;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesBottom:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.113f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM;
              break;
          }
          config2 = new TutorialMessageConfig(anchor.side, anchor.useLayoutOffset, anchor.useLayoutOffsetX, anchor.useLayoutOffsetY, button.transform.localPosition + messageOffset, 300, arrowSide, arrowOffset, true, color, AFTER1ST_TITLE2, AFTER1ST_MESSAGE2, false);

          // Same placement for the straight-card button, reusing the locals; its arrow offset
          // 0.887 equals 1 minus the curve panel's 0.113.
          button = GameObject.Find(STANDARD_STRAIGHT_BUTTON_NAME);
          anchor = NGUIHelper.GetParentUIExtAnchor(button.transform);
          arrowSide = UITutorialMessage.ArrowSide.Bottom;
          arrowOffset = 0;
          messageOffset = Vector3.zero;
          switch(ResManager.CurrentHudCardButtonsConfiguration)
          {
            case ResManager.HUDCardButtonsConfiguration.Bottom:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.887f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesCenter:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.887f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM * 1.25f;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesBottom:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.887f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM;
              break;
          }
          // Mirror messageOffset over the X axis (x => -x).
          messageOffset = new Vector3(-messageOffset.x, messageOffset.y, messageOffset.z);
          config3 = new TutorialMessageConfig(anchor.side, anchor.useLayoutOffset, anchor.useLayoutOffsetX, anchor.useLayoutOffsetY, button.transform.localPosition + messageOffset, 300, arrowSide, arrowOffset, true, color, AFTER1ST_TITLE3, AFTER1ST_MESSAGE3, false);

          popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
          // Curve sprites are enabled before Init, and among the shown states only this popup does
          // so.
          popup.EnableCurveSprites(true);
          popup.Init(config1, config2, config3, false);
          popup.Closed += HandleTutorialScreenClosed;
          mLastInGameState = mCurrentInGameState;
          mCurrentInGameState = InGameTutorialState.Idle;
          mNextInGameState = InGameTutorialState.Idle;
          // Reloads the timer even though Idle is queued next; AfterFourthCP counts it down once
          // triggered.
          mTimer = AFTER_FIRST_CP_TIME;
        }
        break;

      case InGameTutorialState.AfterFourthCP:
        mTimer -= Time.deltaTime;
        if (mTimer < 0.0f)
        {
          mTimer = 0.0f;
          GameObject button = GameObject.Find(SPECIAL_CURVE_BUTTON_NAME);
          UIExtAnchor anchor = NGUIHelper.GetParentUIExtAnchor(button.transform);
          UITutorialMessage.ArrowSide arrowSide = UITutorialMessage.ArrowSide.Bottom;
          float arrowOffset = 0;
          Vector3 messageOffset = Vector3.zero;
          switch(ResManager.CurrentHudCardButtonsConfiguration)
          {
            case ResManager.HUDCardButtonsConfiguration.Bottom:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.0f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesCenter:
              arrowSide = UITutorialMessage.ArrowSide.Left;
              arrowOffset = 0.0f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_SIDESCENTER;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesBottom:
              arrowSide = UITutorialMessage.ArrowSide.Left;
              arrowOffset = 0.0f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_SIDESBOTTOM;
              break;
          }
          config1 = new TutorialMessageConfig(anchor.side, anchor.useLayoutOffset, anchor.useLayoutOffsetX, anchor.useLayoutOffsetY, button.transform.localPosition + messageOffset, 450, arrowSide, arrowOffset, true, color, AFTER4TH_TITLE1, AFTER4TH_MESSAGE1, false);
          config2 = new TutorialMessageConfig(new Vector3(480, -70, 0), 450, UITutorialMessage.ArrowSide.Top, 0.5f, false, color, AFTER4TH_TITLE3, AFTER4TH_MESSAGE3);
          config3 = null;
          popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
          popup.Init(config1, config2, config3, false);
          popup.Closed += HandleTutorialScreenClosed;
          mLastInGameState = mCurrentInGameState;
          mCurrentInGameState = InGameTutorialState.Idle;
          mNextInGameState = InGameTutorialState.Idle;

          // Tops energy up to at least 5 before the HUD refresh: 2 becomes 5, while 7 stays 7.
          if (GameSessionManager.SessionData.CurrentEnergy < 5)
            GameSessionManager.SessionData.CurrentEnergy = 5;
          GamePlayScreen.Instance.UpdateEnergyHUD();

          // Arms the good-timing lesson. The next GoodOrPerfect event triggers GoodTiming, and
          // HandleGoodOrPerfect then unsubscribes itself, so this fires once per AfterFourthCP
          // popup.
          World.Inst.CardController.GoodOrPerfect += HandleGoodOrPerfect;
        }
        break;

      case InGameTutorialState.GoodTiming:
        if (!mGoodTimingMsgShown)
        {
          // Three panels on one row at x 300, 480 and 660, all with a Top arrow.
          config1 = new TutorialMessageConfig(new Vector3(300, -230, 0), 300, UITutorialMessage.ArrowSide.Top, 1.0f, false, color, GOODTIMING_TITLE1, GOODTIMING_MESSAGE1);
          config2 = new TutorialMessageConfig(new Vector3(480, -230, 0), 300, UITutorialMessage.ArrowSide.Top, 0.5f, false, color, GOODTIMING_TITLE2, GOODTIMING_MESSAGE2);
          config3 = new TutorialMessageConfig(new Vector3(660, -230, 0), 300, UITutorialMessage.ArrowSide.Top, 0f, false, color, GOODTIMING_TITLE3, GOODTIMING_MESSAGE3);
          popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
          popup.Init(config1, config2, config3, false);
          popup.Closed += HandleTutorialScreenClosed;
          mLastInGameState = mCurrentInGameState;
          mCurrentInGameState = InGameTutorialState.Idle;
          mNextInGameState = InGameTutorialState.Idle;
          mGoodTimingMsgShown = true;
        }
        else
        {
          // Already shown, so no popup opens: the machine drops back to the state that
          // TriggerIngameState stored in mLastInGameState when GoodTiming was triggered.
          mCurrentInGameState = mLastInGameState;
        }
        break;

      // Reached only when TriggerIngameState accepted the checkpoint name. It uses the same button
      // placement and clickable area as FirstCP but queues no follow-up state.
      case InGameTutorialState.BadTiming:
        {
          GameObject button = GameObject.Find(STANDARD_CURVE_BUTTON_NAME);
          UIExtAnchor anchor = NGUIHelper.GetParentUIExtAnchor(button.transform);
          UITutorialMessage.ArrowSide arrowSide = UITutorialMessage.ArrowSide.Bottom;
          float arrowOffset = 0;
          Vector3 messageOffset = Vector3.zero;
          switch(ResManager.CurrentHudCardButtonsConfiguration)
          {
            case ResManager.HUDCardButtonsConfiguration.Bottom:
              arrowSide = UITutorialMessage.ArrowSide.Bottom;
              arrowOffset = 0.091f;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_BOTTOM;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesCenter:
              arrowSide = UITutorialMessage.ArrowSide.Left;
              arrowOffset = 1;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_SIDESCENTER;
              break;
            case ResManager.HUDCardButtonsConfiguration.SidesBottom:
              arrowSide = UITutorialMessage.ArrowSide.Left;
              arrowOffset = 1;
              messageOffset = MESSAGE_OFFSET_FOR_HUD_SIDESBOTTOM;
              break;
          }
          config1 = new TutorialMessageConfig(anchor.side, anchor.useLayoutOffset, anchor.useLayoutOffsetX, anchor.useLayoutOffsetY, button.transform.localPosition + messageOffset, 450, arrowSide, arrowOffset, true, color, BADTIMING_TITLE, BADTIMING_MESSAGE, false);
          config2 = null;
          config3 = null;
          popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
          popup.Init(config1, config2, config3, false);
          popup.SetClickableArea(button);
          popup.Pressed += HandleTutorialScreenPressed;
          popup.Closed += HandleTutorialScreenClosed;
          mLastInGameState = mCurrentInGameState;
          mCurrentInGameState = InGameTutorialState.Idle;
          mNextInGameState = InGameTutorialState.Idle;
        }
        break;
    }
  }
  #endregion /methods


  #region Methods: Menu
  /// <summary>
  /// Called when the rally-selection screen opens. The two branches need opposite values of
  /// MenuTutorialFinished, so at most one popup opens per call: the welcome while the menu tutorial
  /// runs, or the statistics hint afterwards.
  /// </summary>
  public void RallySelectionScreenOpened()
  {
    if (!MenuTutorialFinished && !mRallySelectionWelcomeShown)
    {
      ShowRallySelectionWelcome();
    }

    // Shown at most once per progress record, because the flag lives in mProgress and is set as
    // soon as the popup opens. It needs at least 3 rallies raced, so 3 qualifies and 2 does not.
    if (!mProgress.RallySelectionAfter3rdRallyShown && MenuTutorialFinished && GameProgressManager.Instance.NumberOfRalliesRaced >= 3)
    {
      TutorialMessageConfig config1 = new TutorialMessageConfig(new Vector3(756, -125, 0), 270, UITutorialMessage.ArrowSide.Top, 0.5f, true, ARROW_MENU_COLOR, RS_3RDRALLY_TITLE1, RS_3RDRALLY_MESSAGE1);
      TutorialPopupScreen popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
      popup.Init(config1, null, null, false);
      // The hierarchy path must match the scene; HandleShowStatistics looks up the same path again
      // when the popup closes.
      GameObject statisticsButton = GameObject.Find("TopBar").transform.FindChild("Animation/AnchorTopRight/PlayerProgressBar/StatisticsButton").gameObject;
      popup.SetClickableArea(statisticsButton);
      // Closing this popup presses the statistics button through HandleShowStatistics.
      popup.Closed += HandleShowStatistics;
      mProgress.RallySelectionAfter3rdRallyShown = true;
    }
  }


  /// <summary>
  /// Opens the command tutorial screen first, and the pacenote welcome popup follows from its
  /// Closed event. This repeats on every opening until HandlePacenoteSelected sets the flag.
  /// </summary>
  public void SelectPacenoteScreenOpened()
  {
    if (!MenuTutorialFinished && !mSelectPacenotWelcomeShown)
    {
      ShowCommandTutorialScreen();
    }
  }


  /// <summary>
  /// The first opening during the menu tutorial plays the three-part welcome, and a later opening
  /// plays the second-time popup whose close finishes the menu tutorial. The welcome flag is set
  /// only when the welcome's last popup closes, so reopening the screen before that starts the
  /// welcome again.
  /// </summary>
  public void RallyOverviewScreenOpened(TrackType _track)
  {
    if (!MenuTutorialFinished && !mRallyOverviewWelcomeShown)
    {
      ShowRallyOverviewWelcome();
    }
    else if (!MenuTutorialFinished && !mRallyOverviewSecondTimeShown)
    {
      ShowRallyOverviewSecondTime();
    }

    TutorialMessageConfig config1 = null, config2 = null;
    // Both one-off hints require the menu tutorial to be finished, so they never share a call with
    // the welcome steps. Each flag is kept in mProgress and set when its popup opens.
    bool swedenMessage = (!mProgress.RallyOverviewSwedenSelectedShown && MenuTutorialFinished && (_track == TrackType.Sweden));
    // More than 3 unlocked card slots is required, e.g. 4 qualifies.
    bool cardSlotMessage = (!mProgress.RallyOverviewSecondCardSlotShown && MenuTutorialFinished && (GameProgressManager.Instance.TotalUnlockedCardSlots > 3));
    // When both hints apply they share one popup as two panels at x 439 and 521; a single hint
    // gets one panel at (480, -250).
    if (swedenMessage && cardSlotMessage)
    {
      config1 = new TutorialMessageConfig(new Vector3(439, -213, 0), 400, UITutorialMessage.ArrowSide.Top, 1.0f, false, ARROW_MENU_COLOR, RO_SWEDEN_TITLE1, RO_SWEDEN_MESSAGE1);
      config2 = new TutorialMessageConfig(new Vector3(521, -213, 0), 400, UITutorialMessage.ArrowSide.Top, 0.0f, false, ARROW_MENU_COLOR, RO_CARDSLOT_TITLE1, RO_CARDSLOT_MESSAGE1);
      mProgress.RallyOverviewSwedenSelectedShown = true;
      mProgress.RallyOverviewSecondCardSlotShown = true;
    }
    else if (swedenMessage)
    {
      config1 = new TutorialMessageConfig(new Vector3(480, -250, 0), 400, UITutorialMessage.ArrowSide.Top, 0.5f, false, ARROW_MENU_COLOR, RO_SWEDEN_TITLE1, RO_SWEDEN_MESSAGE1);
      config2 = null;
      mProgress.RallyOverviewSwedenSelectedShown = true;
    }
    else if (cardSlotMessage)
    {
      config1 = new TutorialMessageConfig(new Vector3(480, -250, 0), 400, UITutorialMessage.ArrowSide.Top, 0.5f, false, ARROW_MENU_COLOR, RO_CARDSLOT_TITLE1, RO_CARDSLOT_MESSAGE1);
      config2 = null;
      mProgress.RallyOverviewSecondCardSlotShown = true;
    }

    // No popup opens when neither hint applies, because config1 stays null.
    if (config1 != null)
    {
      TutorialPopupScreen popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
      popup.Init(config1, config2, null, false);
    }
  }
  #endregion /methods: Menu


  #region  Methods Menu: Support
  /// <summary>
  /// Fixed clickable rectangle in Rect's x, y, width, height form, covering x from -390 to -150 and
  /// y from -240 to 160; the rally-selection welcome uses it instead of a GameObject area.
  /// </summary>
  private Rect GetCorrectRectForMonacoButton()
  {
    return new Rect(-390, -240, 240, 400);
  }

  /// <summary>
  /// Covers x from -410 to -250 and y from -170 to 70; it serves as the clickable area of the
  /// pacenote welcome popup.
  /// </summary>
  private Rect GetCorrectRectForCommandCard()
  {
    return new Rect(-410, -170, 160, 240);
  }
  #endregion /Methods: Menu: Support


  #region Methods: Menu: Rally Selection Screen
  /// <summary>
  /// Marks the welcome shown as soon as it opens; closing it clicks the Monaco track button on
  /// RallySelectionScreen.
  /// </summary>
  private void ShowRallySelectionWelcome()
  {
    TutorialMessageConfig config1, config2, config3;
    TutorialPopupScreen popup;
    Color color = ARROW_MENU_COLOR;
    config1 = new TutorialMessageConfig(new Vector3(344, -363, 0), 545, UITutorialMessage.ArrowSide.Left, 0.5f, true, color, RS_WELCOME_TITLE1, RS_WELCOME_MESSAGE1);
    config2 = null;
    config3 = null;
    popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
    popup.Init(config1, config2, config3, false);
    popup.SetClickableArea(GetCorrectRectForMonacoButton());
    popup.Closed += HandleMonacoButtonClicked;
    mRallySelectionWelcomeShown = true;
  }
  #endregion /methods: Menu: Rally Selection Screen


  #region  Methods: Menu: Rally Overview Screen
  /// <summary>
  /// First of three chained popups: closing it opens part two, and closing that opens part three.
  /// Each handler removes itself from the popup that raised it.
  /// </summary>
  private void ShowRallyOverviewWelcome()
  {
    TutorialMessageConfig config1, config2, config3;
    TutorialPopupScreen popup;
    Color color = ARROW_MENU_COLOR;
    config1 = new TutorialMessageConfig(new Vector3(425, -213, 0), 400, UITutorialMessage.ArrowSide.Top, 1.0f, false, color, RO_WELCOME_TITLE1, RO_WELCOME_MESSAGE1);
    config2 = new TutorialMessageConfig(new Vector3(535, -213, 0), 400, UITutorialMessage.ArrowSide.Top, 0.0f, false, color, RO_WELCOME_TITLE2, RO_WELCOME_MESSAGE2);
    config3 = null;
    popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
    popup.Init(config1, config2, config3, false);
    popup.Closed += ShowRallyOverviewWelcomePartTwo;
  }


  /// <summary>
  /// Runs when the part-one popup closes; the sender is cast to TutorialPopupScreen to detach this
  /// handler.
  /// </summary>
  private void ShowRallyOverviewWelcomePartTwo(object sender, EventArgs e)
  {
    (sender as TutorialPopupScreen).Closed -= ShowRallyOverviewWelcomePartTwo;
    TutorialMessageConfig config1, config2, config3;
    TutorialPopupScreen popup;
    Color color = ARROW_MENU_COLOR;
    config1 = new TutorialMessageConfig(new Vector3(425, -213, 0), 400, UITutorialMessage.ArrowSide.Top, 1.0f, false, color, RO_WELCOME_TITLE3, RO_WELCOME_MESSAGE3);
    config2 = new TutorialMessageConfig(new Vector3(760, -213, 0), 400, UITutorialMessage.ArrowSide.Top, 0.615f, true, color, RO_WELCOME_TITLE4, RO_WELCOME_MESSAGE4);
    config3 = null;
    popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
    popup.Init(config1, config2, config3, false);
    popup.Closed += ShowRallyOverviewWelcomePartThree;
  }


  /// <summary>
  /// Needs RallyOverviewScreen.Instance to supply the tutorial card slot. The message sits 170
  /// units above the slot, only the slot is clickable, and closing this popup completes the
  /// welcome.
  /// </summary>
  private void ShowRallyOverviewWelcomePartThree(object sender, EventArgs e)
  {
    (sender as TutorialPopupScreen).Closed -= ShowRallyOverviewWelcomePartThree;
    TutorialMessageConfig config1, config2, config3;
    TutorialPopupScreen popup;
    Color color = ARROW_MENU_COLOR;
    GameObject cardSlot = RallyOverviewScreen.Instance.GetCardSlotForTutorial;
    UIExtAnchor anchor = NGUIHelper.GetParentUIExtAnchor(cardSlot.transform);
    UITutorialMessage.ArrowSide arrowSide = UITutorialMessage.ArrowSide.Bottom;
    float arrowOffset = 0.455f;
    Vector3 messageOffset = CARDSLOT_OFFSET;
    config1 = new TutorialMessageConfig(anchor.side, anchor.useLayoutOffset, anchor.useLayoutOffsetX, anchor.useLayoutOffsetY, cardSlot.transform.localPosition + messageOffset, 400, arrowSide, arrowOffset, true, color, RO_WELCOME_TITLE5, RO_WELCOME_MESSAGE5, false);
    config2 = null;
    config3 = null;
    popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
    popup.Init(config1, config2, config3, true);
    popup.SetClickableArea(cardSlot);
    popup.Closed += HandleRallyOverviewWelcomeShown;
  }
  #endregion /methods: Menu: Rally Overview Screen


  #region Methods: Menu: Select Pacenote Screen
  /// <summary>
  /// Starts the pacenote step; the welcome popup opens only after this screen closes.
  /// </summary>
  private void ShowCommandTutorialScreen()
  {
    CommandTutorialScreen screen = (CommandTutorialScreen)ScreenManager.Instance.OpenScreen("CommandTutorialScreen");
    screen.Closed += ShowSelectPacenoteWelcome;
  }


  /// <summary>
  /// Runs when the command tutorial screen closes, so the sender is cast to CommandTutorialScreen
  /// here rather than TutorialPopupScreen.
  /// </summary>
  private void ShowSelectPacenoteWelcome(object sender, EventArgs e)
  {
    (sender as CommandTutorialScreen).Closed -= ShowSelectPacenoteWelcome;
    TutorialMessageConfig config1, config2, config3;
    TutorialPopupScreen popup;
    Color color = ARROW_MENU_COLOR;
    config1 = new TutorialMessageConfig(new Vector3(237, -329, 0), 321, UITutorialMessage.ArrowSide.Left, 0.5f, true, color, SP_WELCOME_TITLE1, SP_WELCOME_MESSAGE1);
    config2 = null;
    config3 = null;
    popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
    popup.Init(config1, config2, config3, false);
    popup.SetClickableArea(GetCorrectRectForCommandCard());
    popup.Closed += HandlePacenoteSelected;
  }
  #endregion /methods: Menu: Select Pacenote Screen


  #region Methods: Menu: Rally Overview Second Time Screen
  /// <summary>
  /// Three panels in one popup; closing it marks the whole menu tutorial finished in mProgress.
  /// </summary>
  private void ShowRallyOverviewSecondTime()
  {
    TutorialMessageConfig config1, config2, config3;
    TutorialPopupScreen popup;
    Color color = ARROW_MENU_COLOR;
    config1 = new TutorialMessageConfig(new Vector3(425, -285, 0), 400, UITutorialMessage.ArrowSide.Top, 1.0f, false, color, RO_2NDTIME_TITLE1, RO_2NDTIME_MESSAGE1);
    config2 = new TutorialMessageConfig(new Vector3(535, -285, 0), 400, UITutorialMessage.ArrowSide.Top, 0.0f, false, color, RO_2NDTIME_TITLE2, RO_2NDTIME_MESSAGE2);
    config3 = new TutorialMessageConfig(new Vector3(857, -123, 0), 263, UITutorialMessage.ArrowSide.Top, 0.611f, true, color, RO_2NDTIME_TITLE3, RO_2NDTIME_MESSAGE3);
    popup = (TutorialPopupScreen)ScreenManager.Instance.OpenScreen("TutorialPopupScreen");
    popup.Init(config1, config2, config3, false);
    popup.Closed += HandleMenuTutorialFinished;
  }


  #endregion /methods: Menu: Rally Overview Second Time Screen


  #region Methods Menu: Event Handler
  /// <summary>
  /// Advances the race machine when a popup closes. For example, after the Start popup (last Start,
  /// current Idle, next BeforeFirstCP), it leaves last Idle, current BeforeFirstCP and next Idle.
  /// The FirstCP check runs before last is overwritten and turns off the highlight set by
  /// HandleTutorialScreenPressed.
  /// </summary>
  private void HandleTutorialScreenClosed(object sender, EventArgs e)
  {
    if (mLastInGameState == InGameTutorialState.FirstCP)
      GamePlayScreen.Instance.HighlightLastButtonPressed(false, false);
    mLastInGameState = mCurrentInGameState;
    mCurrentInGameState = mNextInGameState;
    mNextInGameState = InGameTutorialState.Idle;
    (sender as TutorialPopupScreen).Closed -= HandleTutorialScreenClosed;
  }


  /// <summary>
  /// Plays the card of the cached leftmost button and highlights it; it removes itself, so each
  /// subscription plays at most one card.
  /// </summary>
  private void HandleTutorialScreenPressed(object sender, EventArgs e)
  {
    GamePlayScreen.Instance.CardButtonPlayCard(mSenderForLeftmostButton);
    GamePlayScreen.Instance.HighlightLastButtonPressed(true, false);
    (sender as TutorialPopupScreen).Pressed -= HandleTutorialScreenPressed;
  }

  /// <summary>
  /// Once the welcome closes, clicks the Monaco track button through RallySelectionScreen as if the
  /// player had pressed it.
  /// </summary>
  private void HandleMonacoButtonClicked(object sender, EventArgs e)
  {
    (sender as TutorialPopupScreen).Closed -= HandleMonacoButtonClicked;
    RallySelectionScreen.Instance.OnTrackButtonClicked(RallySelectionScreen.Instance.MonacoButtonObject);
  }


  /// <summary>
  /// Sets the welcome flag only now, after part three closes, then selects the second slot on the
  /// overview screen.
  /// </summary>
  private void HandleRallyOverviewWelcomeShown(object sender, EventArgs e)
  {
    (sender as TutorialPopupScreen).Closed -= HandleRallyOverviewWelcomeShown;
    mRallyOverviewWelcomeShown = true;
    RallyOverviewScreen.Instance.OnSlot2Selected();
  }


  /// <summary>
  /// On close, marks the pacenote welcome shown, finds the pacenote button by this exact object
  /// name and toggles it on. The name must match the button in the scene.
  /// </summary>
  private void HandlePacenoteSelected(object sender, EventArgs e)
  {
    (sender as TutorialPopupScreen).Closed -= HandlePacenoteSelected;
    mSelectPacenotWelcomeShown = true;
    GameObject button = GameObject.Find("000000000");
    button.GetComponent<UIToggleButtonScreenMessage>().SetToggled(true, true);
  }


  /// <summary>
  /// End of the menu tutorial: the finished flag in mProgress enables the one-off hints in
  /// RallySelectionScreenOpened and RallyOverviewScreenOpened.
  /// </summary>
  private void HandleMenuTutorialFinished(object sender, EventArgs e)
  {
    (sender as TutorialPopupScreen).Closed -= HandleMenuTutorialFinished;
    mProgress.MenuTutorialFinished = true;
    mRallyOverviewSecondTimeShown = true;
  }


  /// <summary>
  /// Entry point for race events. BadTiming is accepted only when the card controller has a current
  /// checkpoint whose GameObject name matches _checkpointName exactly (so "CP_3" passes for "CP_3"
  /// but "cp_3" or a null checkpoint is ignored); other states ignore the name. The new state
  /// replaces the current one at once, even a running countdown, while mNextInGameState is left
  /// alone, so a follow-up queued by an open popup still takes over when that popup closes.
  /// </summary>
  public void TriggerIngameState(InGameTutorialState _state, string _checkpointName)
  {
    if (_state == InGameTutorialState.BadTiming)
    {
      if ((World.Inst.CardController.CurrentCheckpoint == null) || (string.Compare(World.Inst.CardController.CurrentCheckpoint.gameObject.name, _checkpointName) != 0))
      {
        return;
      }
    }

    mLastInGameState = mCurrentInGameState;
    mCurrentInGameState = _state;
  }


  /// <summary>
  /// Called once per subscription made in AfterFourthCP; it passes no checkpoint name because only
  /// BadTiming checks one.
  /// </summary>
  public void HandleGoodOrPerfect(object _sender, EventArgs _e)
  {
    TriggerIngameState(InGameTutorialState.GoodTiming, null);
    World.Inst.CardController.GoodOrPerfect -= HandleGoodOrPerfect;
  }


  /// <summary>
  /// Finds the statistics button by the same hierarchy path used in RallySelectionScreenOpened and
  /// presses it through TopBar.
  /// </summary>
  public void HandleShowStatistics(object _sender, EventArgs _e)
  {
    (_sender as TutorialPopupScreen).Closed -= HandleShowStatistics;
    TopBar.Instance.OnStatisticsButtonPressed(GameObject.Find("TopBar").transform.FindChild("Animation/AnchorTopRight/PlayerProgressBar/StatisticsButton").gameObject);
  }
  #endregion /Methods Menu: Event Handler
}
