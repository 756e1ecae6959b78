using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GamePlayScreen class. Handles the HUD of the game screen and the buttons.
/// </summary>
[ExecuteInEditMode]
public class GamePlayScreen : ScreenBase {

    /// <summary>
    /// The remove light sequence timeout.
    /// </summary>
    private static float REMOVE_LIGHT_SEQ_TIMEOUT = 1.0f;
    /// <summary>
    /// The card played notif timeout.
    /// </summary>
    private static float CARD_PLAYED_NOTIF_TIMEOUT = 1.2f;
    /// <summary>
    /// The card played energy notif timeout.
    /// </summary>
    private static float CARD_PLAYED_ENERGY_NOTIF_TIMEOUT = 2.0f;

    /// <summary>
    /// The flag sprite to show the country's flag (image).
    /// </summary>
    private UISprite mFlagSprite;
    /// <summary>
    /// The country label to show the country's name.
    /// </summary>
    private UILabel mCountryLabel;

    /// <summary>
    /// Gameobject that controlls the countdown.
    /// </summary>
    private StartCountdown mStartCountdown;
    /// <summary>
    /// True if the green lights have been triggered.
    /// </summary>
    private bool mGreenLightsOn;
    /// <summary>
    /// The timeout to remove the start count down gameobject.
    /// </summary>
    private float mRemoveLightSequenceTimeout;
    /// <summary>
    /// The start light sequence game object.
    /// </summary>
    private GameObject mStartLightSequence;

    /// <summary>
    /// The pause button.
    /// </summary>
    private UIExtButton mPauseButton;
    /// <summary>
    /// The gameobject with the energy label.
    /// </summary>
    private GameObject mEnergyText;

    /// <summary>
    /// True if count down finished.
    /// </summary>
    private bool mLightSequenceIsFinished;

    /// <summary>
    /// The current hud card buttons configuration (show the buttons on the sides or in the bottom).
    /// </summary>
    private ResManager.HUDCardButtonsConfiguration mCurrentHudCardButtonsConfiguration;
    /// <summary>
    /// True if the HUD buttons configuration has been set. Static to keep value for the next time.
    /// </summary>
    private static bool[] mHUDButtonsConfigurationSet;
    /// <summary>
    /// True if the HUD general (not buttons) configuration has been set. Static to keep value for the next time.
    /// </summary>
    private static bool mHUDGeneralConfigurationSet;

    #region ANIMATIONS
    /// <summary>
    /// Enumerated for holding the different States for the HUD buttons animation.
    /// </summary>
    private enum CardAnimationState {
        NotStarted,
        CardsIn,
        CardsOut,
        Finished
    }
    /// <summary>
    /// Time to start the buttons animation. Only when in bottom view mode.
    /// </summary>
    private static float TIME_TO_BUTTONS_IN_BOTTOM = 1.5f;
    /// <summary>
    /// Interval for the cards out effect. Only for bottom view mode.
    /// </summary>
    private static float CARDS_OUT_INTERVAL_BOTTOM = 0.05f;
    /// <summary>
    /// The buttons in interval. Only for bottom view mode.
    /// </summary>
    private static float BUTTONS_IN_INTERVAL_BOTTOM = 0.15f;
    /// <summary>
    /// The buttons in duration. Only for bottom view mode.
    /// </summary>
    private static float BUTTONS_IN_DURATION_BOTTOM = 0.9f;

    /// <summary>
    /// When the cards should start the animation (time to wait). To show the card in the middle during the light sequence.
    /// </summary>
    private static float TIME_TO_CARDS_IN = 0f;
    /// <summary>
    /// Time to wait before cards go out [middle of the screen].
    /// </summary>
    private static float TIME_TO_CARDS_OUT = 1.8f;
    /// <summary>
    /// Interval for the cards in effect.
    /// </summary>
    private static float CARDS_IN_INTERVAL = 0.1f;
    /// <summary>
    /// Time to start the buttons animation. Only when in sides view mode.
    /// </summary>
    private static float TIME_TO_BUTTONS_IN_SIDES = 2f;
    /// <summary>
    /// Interval for the cards out effect. Only for sides view mode.
    /// </summary>
    private static float CARDS_OUT_INTERVAL_SIDES = 0.5f;
    /// <summary>
    /// The buttons in interval. Only for sides view mode.
    /// </summary>
    private static float BUTTONS_IN_INTERVAL_SIDES = 0.2f;
    /// <summary>
    /// The buttons in duration. Only for sides mode.
    /// </summary>
    private static float BUTTONS_IN_DURATION_SIDES = 0.9f;
    #endregion

    #region BUTTON WRONG TERRAIN FADEIN/FADEOUT

    /// <summary>
    /// The buttons alpha value when the wrong terrain.
    /// </summary>
    private static float BUTTONS_WRONG_TERRAIN_ALPHA_VALUE = 0.2f;

    /// <summary>
    /// The fade time for every button.
    /// </summary>
    private static float BUTTONS_WRONG_TERRAIN_FADE_TIME = 0.5f;

    #endregion

    #region PLAY CARD BUTTONS
    /// <summary>
    /// The play card button name prefix.
    /// </summary>
    private const string PLAYCARDBUTTON_PREFIX = "PlayCardButton_";
    /// <summary>
    /// The collider y size for low resolutions. In cm.
    /// </summary>
    public const float CARD_BUTTON_LOW_RES_COLL_Y_SIZE = 110f;
    /// <summary>
    /// The scale increasing value for low resolution.
    /// </summary>
    public const float CARD_BUTTON_LOW_RES_SCALE_INC = 0.25f;
    /// <summary>
    /// The collider y size for high resolutions. In cm.
    /// </summary>
    public const float CARD_BUTTON_HIGH_RES_COLL_Y_SIZE = 100f;
    #endregion

    #region UPCOMING TRACK
    /// <summary>
    /// The upcoming tracks string constant.
    /// </summary>
    private static string UPCOMING_STRING = "UpcomingTrackFeatures";
    #endregion

    #region SPEED TIME
    /// <summary>
    /// The speed time string constant.
    /// </summary>
    private static string TIMESPEED_STRING = "SpeedTimeFlag";
    #endregion

    #region ENERGY BARS
    /// <summary>
    /// The energy bar string constant.
    /// </summary>
    private static string ENERGYBAR_STRING = "EnergyBar";
    #endregion

    #region ANIMATIONS
    /// <summary>
    /// The state of the transition between the HUD buttons appearing and the game starting.
    /// </summary>
    private CardAnimationState mState;

    /// <summary>
    /// True if the fadein gameobject animation has finished. Not necessarily the button!!
    /// </summary>
    private bool mButtonsFadeInFinished;

    /// <summary>
    /// The animation state timeot (cards in - buttons in).
    /// </summary>
    private float mAnimationStateTimeot;
    /// <summary>
    /// The fade in state timeout (walue to fade in the buttons once in).
    /// </summary>
    private float mFadeInStateTimeout;

    /// <summary>
    /// The animation state duration to have the real transition time (cards in + buttons in).
    /// </summary>
    private float mAnimationStateDuration;

    /// <summary>
    /// The card buttons list.
    /// </summary>
    private List<UIMenuCard> mCardButtonsList;

    /// <summary>
    /// The card button animations.
    /// </summary>
    private List<ScreenAnimationDelay> mCardbuttonsAnimations;

    /// <summary>
    /// The button fade in timeout. Time between the alpha bone animations of the buttons.
    /// </summary>
    private float mAlphaTimeout;

    /// <summary>
    /// The index for the fadein. Button being faded in atm.
    /// </summary>
    private int mButtonFadeInIndex;

    /// <summary>
    /// The animated buttons sorted by fade in sequence.
    /// </summary>
    private PlayCardHandler[] mFadeInButtons;
    #endregion

    #region OTHER VARIABLES
    /// <summary>
    /// The anchors list to show or hide depending on the pause state.
    /// </summary>
    private List<GameObject> mAnchorsList;

    /// <summary>
    /// The m instance.
    /// </summary>
    private static GamePlayScreen sInstance;
    
    /// <summary>
    /// Playcard dictionary of the 6 buttons. The dictionary holds the button name as key.
    /// </summary>
    private Dictionary<string, PlayCardHandler> mPlayCardButtons;
    /// <summary>
    /// Playcard list for easy addressing. It is only for easy setting not to be used 
    /// </summary>
    private List<PlayCardHandler> mPlayCardButtonsList;
    /// <summary>
    /// The last play card clicked button.
    /// </summary>
    private PlayCardHandler mLastButtonPressed;
    /// <summary>
    /// The unused buttons list to show the non used buttons.
    /// </summary>
    private List<GameObject> mCardButtonsUnused;

    /// <summary>
    /// The card played notification timeout. Used to compare whether player confirms a shape flushing or only to see the shape on time.
    /// </summary>
    private float mCardPlayedNotificationTimeout;
    /// <summary>
    /// The card played notification type.
    /// </summary>
    private CardPlayedNotificatonType mLastCardPlayedType;
    /// <summary>
    /// True if a notification card is activated.
    /// </summary>
    private bool mCardNotificationActive;

    /// <summary>
    /// The card played notification handler.
    /// </summary>
    private CardPlayedNotificationHandler mCardPlayedNotificationHandler;
    
    /// <summary>
    /// The upcoming track shapes handler.
    /// </summary>
    private UpcomingTrackHandler mUpcomingTrackHandler;
    /// <summary>
    /// The speed and time to manage.
    /// </summary>
    private SpeedTimeHandler mSpeedTimeHandler;
    /// <summary>
    /// The energy bar to manage.
    /// </summary>
    private EnergyHandler mEnergyHandler;
    #endregion

    #region PROPERTIES
    
    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>
    /// The instance.
    /// </value>
    public static GamePlayScreen Instance {
        get {
            return sInstance;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the transform cards animation is finished.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is transform cards animation finished; otherwise, <c>false</c>.
    /// </value>
    private bool TransformCardsIntoButtonsAnimationFinished {
        get
        {
            return mState == CardAnimationState.Finished && mButtonsFadeInFinished;
        }
    }
    #endregion

    #region ScreenBase Functions

    /// <summary>
    /// Awake this instance. Where Singleton gets instantiated, initialized and many unity variables & events get accessed.
    /// Gets called once at first initialization.
    /// </summary>
    protected override void Awake() {

        // Only do a few things at 'when the object is created'-time

        // Inherited; mainly getting main objects in scene 
        base.Awake();

        // Singleton implementation
        sInstance = this;

        // Initialize members

        // GetChild GameObjects
        mStartLightSequence = GameObject.Find("StartLightSequence");
        mStartCountdown = new StartCountdown(mStartLightSequence);

        mCardPlayedNotificationHandler = new CardPlayedNotificationHandler(GameObject.Find("CardPlayedNotification"));

        // GetChild and GetComponent
        mFlagSprite = transform.Find("Panel/AnchorTopLeft/Flag/FlagSprite").GetComponent<UISprite>();
        mCountryLabel = transform.Find("Panel/AnchorTopLeft/Flag/CountryLabel").GetComponent<UILabel>();
        mPauseButton = transform.Find("Panel/AnchorTopRight/Extended Button").GetComponent<UIExtButton>();
        mEnergyText = GameObject.Find("EnergyText");
        mCardButtonsList = new List<UIMenuCard>();
        mCardbuttonsAnimations = new List<ScreenAnimationDelay>();
        mFadeInButtons = new PlayCardHandler[6];

        mAnchorsList = new List<GameObject>();
        mAnchorsList.Add(transform.Find("Panel/AnchorCardLeft").gameObject);
        mAnchorsList.Add(transform.Find("Panel/AnchorCardRight").gameObject);
        mAnchorsList.Add(transform.Find("Panel/AnchorTop").gameObject);
        mAnchorsList.Add(transform.Find("Panel/AnchorTopLeft").gameObject);
        mAnchorsList.Add(transform.Find("Panel/AnchorTopRight").gameObject);

        mHUDButtonsConfigurationSet = new bool[6];
        mHUDGeneralConfigurationSet = false;
    }

    /// <summary>
    /// Start this instance. Called at first initialization.
    /// </summary>
    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// This function gets called every time this Screen opens and gives a Screen the opportunity to set up everything it needs to work.
    /// </summary>
    public override void Open() {

        base.Open();

        // The game play screen doesn't have a top bar

        // Play control Animations
        mAnimationStateTimeot = 0f;
        mAnimationStateDuration = 0f;

        mAlphaTimeout = ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? BUTTONS_IN_INTERVAL_BOTTOM : BUTTONS_IN_INTERVAL_SIDES;
        mButtonFadeInIndex = 0;
        mButtonsFadeInFinished = false;

        // A running tutorial skips the cards-in step and starts at cards-out.
        mState = TutorialManager.Instance.IngameTutorialInProgress ? CardAnimationState.CardsOut : CardAnimationState.NotStarted;
        mFadeInStateTimeout = ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? TIME_TO_BUTTONS_IN_BOTTOM : TIME_TO_BUTTONS_IN_SIDES;

       // The screen stays inactive until LoadGUI turns it on and builds the HUD.
       gameObject.SetActiveRecursively(false);
    }
    /// <summary>
    /// Initializes the HUD every time this screen gets loaded.
    /// </summary>
    public void InitializeHUD() {

        // Assign Track name and country label
        mCurrentHudCardButtonsConfiguration = ResManager.CurrentHudCardButtonsConfiguration;
        mFlagSprite.spriteName = Data.Tracks.Get(GameSessionManager.Instance.CurrentTrack).FlagSprite;
        mCountryLabel.text = Loca.Get(Data.Tracks.Get(GameSessionManager.Instance.CurrentTrack).Name).ToUpper();

        // Activate / Deactivate flag gameobjects
        mStartLightSequence.SetActiveRecursively(true);
        mCountryLabel.enabled = true;

        // Reset local variables
        mCardNotificationActive = false;
        mLastCardPlayedType = CardPlayedNotificatonType.None;
        mCardPlayedNotificationTimeout = CARD_PLAYED_NOTIF_TIMEOUT;
        mRemoveLightSequenceTimeout = REMOVE_LIGHT_SEQ_TIMEOUT;

        mLightSequenceIsFinished = false;
        
        // Hud Generation
        GenerateSpeedAndTimeWidgets();
        GenerateEnergyBars();
        GenerateUpcomingTrackSprites();
        GenerateCardButtons();

        // If in high resolution, move the gameobject
        if(!mHUDGeneralConfigurationSet) {
            if(mCurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.SidesCenter) {

                mPauseButton.transform.localPosition *= 1.25f;
                mEnergyText.transform.localScale *= 1.25f;
                mEnergyText.transform.localPosition *= 1.25f;
                GameObject flagGameObject = GameObject.Find("Panel/AnchorTopLeft/Flag");
                flagGameObject.transform.localPosition *= 1.25f;
            }
        }

        mStartCountdown.Init();
        mGreenLightsOn = false;

        // Set flag variables
        mCardPlayedNotificationHandler.HideAnyCardPlayedNotification();

        // Must be set after the Generate calls, which check it to decide whether to apply their
        // one-time enlargement.
        mHUDGeneralConfigurationSet = true;

        foreach(PlayCardHandler card in mPlayCardButtonsList) {
            if(card != null) {
                // If tutorials are on, then make the card visible from the beginning, as the tutorial goes on anyway
                card.CardButtonAlpha = TutorialManager.Instance.IngameTutorialInProgress ? 1f : 0f;
            }
        }

        foreach(UIMenuCard item in mCardButtonsList) {
            item.Alpha = 1f;
        }
    }
    /// <summary>
    /// Generates the card buttons.
    /// </summary>
    private void GenerateCardButtons() {

        mPlayCardButtonsList = new List<PlayCardHandler>();
        mPlayCardButtons = new Dictionary<string, PlayCardHandler>();
        mCardButtonsUnused = new List<GameObject>();
        mCardButtonsList.Clear();
        mCardbuttonsAnimations.Clear();

        Vector3 extraOffsetBottom = Vector3.zero;
        Vector3 extraOffsetSides = Vector3.zero;

        // Set an offset for the card buttons if in big resolution
        if(!mHUDGeneralConfigurationSet) {

            // The offsets are applied only before the general configuration is first set, because
            // the button positions read below are scene positions that persist between loads.
            extraOffsetBottom = mCurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.SidesBottom ?
                                new Vector3(-30f, 60f, 0f): new Vector3(-10f, 40f, 0f);

            extraOffsetSides = mCurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.SidesBottom ? 
                               new Vector3(30f, 60f, 0f) : new Vector3(10f, 40f, 0f);
        }

        Vector3 leftButtonPosition = GameObject.Find(PLAYCARDBUTTON_PREFIX + 1).transform.localPosition + extraOffsetBottom;
        Vector3 rightButtonPosition = GameObject.Find(PLAYCARDBUTTON_PREFIX + 2).transform.localPosition + extraOffsetSides;

        GameObject currentButton;
        GameObject currentAnimationObject;
        ScreenAnimationDelay animationObjectTranslation;
        ScreenAnimationDelay[] animationsOrdered = new ScreenAnimationDelay[6];
        int orderIndex;
        for(int i = 0; i < 6; ++i) {

            // orderIndex is 1-based; the arrays below subtract 1, so a -1 result here would give
            // index -2 and throw.
            orderIndex = TransformStupidNumberingFromZallenixIntoNormalNumbering(i + 1);

            currentButton = GameObject.Find(PLAYCARDBUTTON_PREFIX + (i + 1));
            currentAnimationObject = transform.Find("Panel/Cards/BottomCards/AnimationCard" + (i + 1).ToString()).gameObject;
            animationObjectTranslation = currentAnimationObject.GetComponent<ScreenAnimationDelay>();
            mCardbuttonsAnimations.Add(animationObjectTranslation);
            // In BottomCenter the animations are stored in left-to-right order so the staggered
            // delays run across the row; in side modes the scene index i is kept.
            animationsOrdered[ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? orderIndex - 1 : i] = animationObjectTranslation;

            GameObject textureCardGameobject = transform.Find("Panel/Cards/BottomCards/AnimationCard" + (i + 1).ToString() + "/"
                                               + (i + 1).ToString()).gameObject;

            currentAnimationObject.SetActiveRecursively(false);
            currentAnimationObject.active = true;

            if(World.Inst.CardController.Cards[i] != null) {

                // Even scene numbers (2, 4, 6) sit in the right column in side layouts; odd ones
                // in the left.
                bool isZallenixCard = (i + 1) % 2 == 0;
                
                // Set the extra larger scale depending on the resolution
                if(!mHUDButtonsConfigurationSet[i] && mCurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.SidesCenter) {

                    // Scale x and y grow by 25%: a scale of 1.0 becomes 1.25. z is left unchanged.
                    currentButton.transform.localScale = new Vector3(currentButton.transform.localScale.x * CARD_BUTTON_LOW_RES_SCALE_INC + currentButton.transform.localScale.x,
                                                                     currentButton.transform.localScale.y * CARD_BUTTON_LOW_RES_SCALE_INC + currentButton.transform.localScale.y, 
                                                                     currentButton.transform.localScale.z);

                    Vector3 collSize = currentButton.GetComponent<BoxCollider>().size;
                    currentButton.GetComponent<BoxCollider>().size = new Vector3(collSize.x, CARD_BUTTON_LOW_RES_COLL_Y_SIZE, collSize.z);
                }

                // Set the buttons depending on the resolution
                if(mCurrentHudCardButtonsConfiguration != ResManager.HUDCardButtonsConfiguration.BottomCenter) {

                    // Rows stack upward from the first button position: i/2 is the row (0, 1, 2),
                    // times 110 in SidesBottom or 150 otherwise, so the third row sits 220 or 300
                    // units up.
                    currentButton.transform.localPosition = (isZallenixCard ? rightButtonPosition : leftButtonPosition) + new Vector3(0, 
                                            (Mathf.FloorToInt(i/2) * (mCurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.SidesBottom ? 110 : 150)), 0);

                    Vector3 collSize = currentButton.GetComponent<BoxCollider>().size;
                    currentButton.GetComponent<BoxCollider>().size = new Vector3(collSize.x, CARD_BUTTON_HIGH_RES_COLL_Y_SIZE, collSize.z);
                }

                // The last argument is true only for a right-column button in a side layout on the
                // first configuration of that slot.
                PlayCardHandler button = new PlayCardHandler(currentButton, World.Inst.CardController.Cards[i], isZallenixCard && mCurrentHudCardButtonsConfiguration != ResManager.HUDCardButtonsConfiguration.BottomCenter && !mHUDButtonsConfigurationSet[i]);
                
                // The key is the GameObject's ToString(), so the click handlers must look buttons
                // up with the same ToString() call or the lookup throws.
                mPlayCardButtons.Add(currentButton.ToString(), button);
                mPlayCardButtonsList.Add(button);

                mCardButtonsList.Add(new UIMenuCard(textureCardGameobject, World.Inst.CardController.Cards[i].Id, UIMenuCard.UIMenuCardType.SmallCard));

                mFadeInButtons[ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? orderIndex - 1 : i] = button;

                mHUDButtonsConfigurationSet[i] = true;
            } else {

                // Empty slots still get a null entry in mPlayCardButtonsList so that list index i
                // always equals card slot i, which KeyboardCardKeyPressed and
                // UpdatePlayCardButtons rely on.
                mCardButtonsUnused.Add(currentButton);
                currentButton.SetActiveRecursively(false);

                // Add these for holding the Card Play buttons linearly, so they can be accessed the same way every
                // time. This lets us address them in UpdateScreen(), constantly querying their State (Pressed or not)
                // for buttons with cards assigned and changing that cards texture when Pressed,
                // for keeping the dynamic card-visualization coherent with the Card-Class logic.
                mPlayCardButtonsList.Add(null);
                mFadeInButtons[ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? orderIndex - 1 : i] = null;
            }
        }

        // deltaIndex counts only filled slots, so delays stay evenly spaced with no gaps where a
        // card is missing. Example: with slots 0 and 2 filled, their cards-in delays are 0 and 0.1
        // s.
        int deltaIndex = 0;
        int index = 0;
        for(int i = 0; i < 6; ++i) {

            // In side layouts this walks the scene order so delays follow normal left-to-right
            // order; in BottomCenter the arrays are already in that order.
            index = ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? i :
                                TransformNormalNumberingIntoStupidNumberingFromZallenix(i + 1) - 1;

            if(mFadeInButtons[index] != null) {

                animationsOrdered[index].delayTransitionOn = deltaIndex * CARDS_IN_INTERVAL;
                animationsOrdered[index].delayTransitionOff = deltaIndex * CARDS_OUT_INTERVAL_BOTTOM;
                ++deltaIndex;
            } else {

                animationsOrdered[index].delayTransitionOn = 0f;
                animationsOrdered[index].delayTransitionOff = 0f;
            }
        }
    }

    /// <summary>
    /// Transforms the card numbering of the scene into normal numbering. The cards in the scene are numbered like 1_2_3, 6_5_4.
    /// </summary>
    /// <param name="_n">The n indexer.</param>
    /// <returns>Normalised values.</returns>
    private int TransformStupidNumberingFromZallenixIntoNormalNumbering(int _n) {

        int toReturn = -1;

        switch(_n) {
            case 1:
                toReturn = 1;
                break;
            case 2:
                toReturn = 6;
                break;
            case 3:
                // The scene lays the six buttons out as 1_2_3 over 6_5_4, so this maps scene
                // number to left-to-right order: 1->1, 2->6, 3->2, 4->5, 5->3, 6->4. Any value
                // outside 1..6 returns -1, which would index out of range in the callers.
                toReturn = 2;
                break;
            case 4:
                toReturn = 5;
                break;
            case 5:
                toReturn = 3;
                break;
            case 6:
                toReturn = 4;
                break;
            default:
                break;
        }

        return toReturn;
    }

    /// <summary>
    /// Transforms the normal numbering into stupid numbering (problem with order due to different shapes).
    /// </summary>
    /// <param name="_n">The n index.</param>
    /// <returns>Stupid order.</returns>
    private int TransformNormalNumberingIntoStupidNumberingFromZallenix(int _n) {

        // Inverse of TransformStupidNumberingFromZallenixIntoNormalNumbering: normal order 1..6
        // maps back to scene numbers 1,3,5,6,4,2. Both tables must be changed together or the
        // animation and fade-in arrays stop lining up.
        int toReturn = -1;

        switch(_n) {
            case 1:
                toReturn = 1;
                break;
            case 6:
                toReturn = 2;
                break;
            case 2:
                toReturn = 3;
                break;
            case 5:
                toReturn = 4;
                break;
            case 3:
                toReturn = 5;
                break;
            case 4:
                toReturn = 6;
                break;
            default:
                break;
        }

        return toReturn;
        
    }

    /// <summary>
    /// Generates the upcoming track sprites. Check if it is needed to do high-res transforms before anything.
    /// </summary>
    private void GenerateUpcomingTrackSprites() {
        GameObject upcomingTrackFeatures = GameObject.Find(UPCOMING_STRING);

        
        if(!mHUDGeneralConfigurationSet && mCurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.SidesCenter) {

            upcomingTrackFeatures.transform.localScale *= 1.25f;
            upcomingTrackFeatures.transform.localPosition *= 1.25f;
            GameObject shapesHolder = GameObject.Find("UpcomingTrackFeatures/UpcomingShapes");

            float upcomingShapeScale = shapesHolder.transform.Find("Upcoming_1").GetComponent<UISprite>().transform.localScale.x;
            // Shifts the shapes left by a quarter of five enlarged shape widths, to recentre the
            // row after the 1.25 enlargement. With a shape scale of 40: 40*1.25*5*0.25 = 62.5
            // units.
            shapesHolder.transform.localPosition -= new Vector3((upcomingShapeScale * 1.25f * 5f) * 0.5f * 0.5f, 0f, 0f);
        }

        mUpcomingTrackHandler = new UpcomingTrackHandler(upcomingTrackFeatures);
    }
    /// <summary>
    /// Generates the speed and time widgets. Check if it is needed to do high-res transforms before anything.
    /// </summary>
    private void GenerateSpeedAndTimeWidgets() {
        GameObject speedTimeFlag = GameObject.Find(TIMESPEED_STRING);

        if(!mHUDGeneralConfigurationSet && mCurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.SidesCenter) {

            speedTimeFlag.transform.localScale *= 1.25f;
            speedTimeFlag.transform.localPosition *= 1.25f;
        }

        mSpeedTimeHandler = new SpeedTimeHandler(speedTimeFlag);
    }
    /// <summary>
    /// Generates the energy bars. Check if it is needed to do high-res transforms before anything.
    /// </summary>
    private void GenerateEnergyBars() {

        GameObject energybar = GameObject.Find(ENERGYBAR_STRING);

        if(!mHUDGeneralConfigurationSet && mCurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.SidesCenter) {
            energybar.transform.localScale *= 1.25f;
            energybar.transform.localPosition *= 1.25f;
        }

        mEnergyHandler = new EnergyHandler(energybar);
    }

    /// <summary>
    /// Hides the start light sequence.
    /// </summary>
    private void HideStartLightSequence() {
        mLightSequenceIsFinished = true;
        mStartLightSequence.SetActiveRecursively(false);
    }
    #endregion

    #region SCREEN PUBLIC METHODS
    /// <summary>
    /// Loads the GUI.
    /// </summary>
    public void LoadGUI() {

        gameObject.SetActiveRecursively(true);

        // (Re-)Initializes the HUD
        InitializeHUD();

        // Kind of weird cheat to make a few updates on what's going on in the current checkpoint in the HUD,
        // so that fits the new awareness of the card buttons to be showing things from other checkpoints.

        // Update to show correct number for energy
        NotifyCheckpointCleared(true);

        // Loads the CardController's Cards and its current Checkpoint's CardType for the buttons when
        // the GamePlayScreen becomes visible.
        UpdatePlayCardButtons(World.Inst.CardController.NextCheckpoint);

        // The tutorial race starts its hints once the card buttons they point at exist.
        TutorialManager.Instance.Initialize();
    }


    /// <summary>
    /// Notifies a checkpoint has been cleared.
    /// </summary>
    public void NotifyCheckpointCleared(bool _noCardPlayed) {

        // The car's checkpoint trails show after a checkpoint cleared with a card.
        CheckpointController.Instance.RegisterCheckpointCleared(!_noCardPlayed);

        // Until the start lights are gone no notice is shown, whose end would move the shapes and
        // the buttons on to the next checkpoint.
        if(!mLightSequenceIsFinished) {
            mUpcomingTrackHandler.NextShape();
            UpdatePlayCardButtons(mUpcomingTrackHandler.NextCheckpointForButtons);
        }

        mEnergyHandler.NotifyEnergyChange();

        // Before any button has been pressed there is nothing to mark.
        if(mLastButtonPressed != null) {

            if(mLastButtonPressed.Pressed) {
                 mEnergyHandler.MarkEnergy(mLastButtonPressed.EnergyCost);
            } else {
                // No button was pressed, 0 bar-sticks should remain marked, all others should be unmarked
                mEnergyHandler.MarkEnergy(0);
            }
        }
    }

    /// <summary>
    /// Notifies a card has been played.
    /// </summary>
    /// <param name='_type'>Card played notification type.</param>
    /// <param name='_cardValue'>Card value.</param>
    public void NotifyCardPlayed(CardPlayedNotificatonType _type, int _cardValue) {

        // Notifications are ignored until the start lights have been removed.
        if(!mLightSequenceIsFinished) {
            return;
        }

        // Don't overwrite an active notification if player is far from checkpoint
        if(mCardNotificationActive && _type == CardPlayedNotificatonType.FarFromCheckpoint) {
            return;
        }

        // Don't overwrite "NotEnoughEnergy" notification if player missed the checkpoint
        if(_type == CardPlayedNotificatonType.CheckpointMissed && mLastCardPlayedType == CardPlayedNotificatonType.NotEnoughEnergy) {
            mLastCardPlayedType = _type;
            return;
        }
        
        // Now we would override the current notification, but first clear the previously active one properly
        if(mCardNotificationActive) {
            
            // Hide the current notification and reset the timer
            mCardPlayedNotificationHandler.HideCardPlayedNotification(mLastCardPlayedType);
            mCardPlayedNotificationTimeout = CARD_PLAYED_NOTIF_TIMEOUT;

            // When this is a flushing shape, iterate shape colors and playcard buttons
            if(_type != CardPlayedNotificatonType.FarFromCheckpoint && mLastCardPlayedType != CardPlayedNotificatonType.FarFromCheckpoint
                && _type != CardPlayedNotificatonType.NotEnoughEnergy && mLastCardPlayedType != CardPlayedNotificatonType.NotEnoughEnergy) {

                // Move to the next position
                mUpcomingTrackHandler.NextShape();
                // Check the icons of the button once the icons are moved
                UpdatePlayCardButtons(mUpcomingTrackHandler.NextCheckpointForButtons);
            }
        }

        // Make shape light up (on top of the CardTrophys)
        mUpcomingTrackHandler.SetShapeColorDependingOnTiming(_type);

        // Enable respective cardPlayedNotification
        // A checkpoint missed during "not enough energy" is recorded without being shown, so its
        // text is always set anew.
        mCardPlayedNotificationHandler.ShowCardNotification(_type, !(mLastCardPlayedType == _type) || _type == CardPlayedNotificatonType.CheckpointMissed, _cardValue);

        // Show energy notification longer
        if(_type == CardPlayedNotificatonType.NotEnoughEnergy) {
            mCardPlayedNotificationTimeout = CARD_PLAYED_ENERGY_NOTIF_TIMEOUT;
        }

        mLastCardPlayedType = _type;

        // A card played currently so we remember this for the next time
        mCardNotificationActive = true;
    }
    /// <summary>
    /// Notifies a card has been played. Initialised in 0, 0.
    /// </summary>
    /// <param name='_type'>Card notification type.</param>
    public void NotifyCardPlayed(CardPlayedNotificatonType _type) {
        NotifyCardPlayed(_type, 0);
    }

    /// <summary>
    /// Updates the energy hud.
    /// </summary>
    public void UpdateEnergyHUD() {
        mEnergyHandler.NotifyEnergyChange();
    }
    #endregion

    #region ANIMATIONS
    /// <summary>
    /// Animates the transition.
    /// </summary>
    /// <param name='_transitionOn'>If this is a transition On, false if transition off.</param>
    /// <param name='_firstFrame'>True in the culmination frame.</param>
    /// <param name='_lastFrame'>True in the last frame (writtted manually at the end of the function).</param>
    protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame) {
        base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);
        if(_transitionOn && !_firstFrame) {
            ScreenManager.Instance.ForceBlack = false;
        }
    }

    /// <summary>
    /// Updates the screen and handles all the corresponding logic.
    /// </summary>
    /// <param name='_otherScreenHasFocus'>If other screen has focus.</param>
    /// <param name='_coveredByOtherScreen'>If screen is covered by other screen.</param>
    public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen) {

        // Always call base
        base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);

        if(!World.Inst.GamePaused) {
            // Animate the cards into buttons until finished
            if(!TransformCardsIntoButtonsAnimationFinished) {
                UpdateAnimationState();
            }
        }

        // Update PlayCard buttons when dragging them and update alpha
        if(GameSessionManager.SessionData.RaceStarted) {
            UpdateButtonsAlpha();
        }

        // Update speed and time hud
        if(mSpeedTimeHandler != null) {
            mSpeedTimeHandler.Update();
        }

        // While the race has not started the countdown runs; the first frame after it starts turns
        // the green lights on once.
        if(!GameSessionManager.SessionData.RaceStarted && !GameSessionManager.SessionData.RaceFinished) {
            mStartCountdown.UpdateStartCountdown();
        } else if(!mGreenLightsOn) {
            // Trigger the green lights beacuse the race only stable in the next frame
            mStartCountdown.TurOnGreenLights();
            mGreenLightsOn = true;
        }

        // Remove light sequence timeout
        if(mGreenLightsOn && mRemoveLightSequenceTimeout > 0f) {
            mRemoveLightSequenceTimeout -= Time.deltaTime;
        }
        // The light sequence is hidden once the 1 s timer after the green lights runs out; this
        // repeats each frame after that.
        if(mRemoveLightSequenceTimeout <= 0f) {
            HideStartLightSequence();
        }

        // Check for racing game to hide the country flag and label

        // Problem 2014/04/18: In some unknown situation GameSessionManager.Instance became null. Details unknown. Fix in the meantime is the null check.
        if(GameSessionManager.Instance != null && GameSessionManager.Instance.IsRacing && mCountryLabel.enabled) {
            mCountryLabel.enabled = false;
        }

        // Card Played notification timeout
            if(mCardNotificationActive && mCardPlayedNotificationTimeout > 0f) {
                mCardPlayedNotificationTimeout -= Time.deltaTime;

                if(mCardPlayedNotificationTimeout <= 0f) {
                    // Handle Notification movements to left and right
                    mCardPlayedNotificationHandler.HideCardPlayedNotification(mLastCardPlayedType);
                    mCardNotificationActive = false;
                    mCardPlayedNotificationTimeout = CARD_PLAYED_NOTIF_TIMEOUT;

                    // When this is a flushing shape, iterate shape colors and playcard buttons
                    if(mLastCardPlayedType != CardPlayedNotificatonType.FarFromCheckpoint && mLastCardPlayedType != CardPlayedNotificatonType.NotEnoughEnergy) {

                        // Move to the next position
                        mUpcomingTrackHandler.NextShape();
                        // Check the icons of the button once the icons are moved
                        UpdatePlayCardButtons(mUpcomingTrackHandler.NextCheckpointForButtons);
                    }
                }
            }

        mUpcomingTrackHandler.UpdateShapes();
    }

    /// <summary>
    /// Updates the play card buttons to show the right icon and to toggle them depending.
    /// </summary>
    private void UpdatePlayCardButtons(Checkpoint _nextCheckpoint) {
        // First we toggle the button back to default lined state
        if(_nextCheckpoint != null) {

            // Update button terrains and toggles
            foreach(KeyValuePair<string, PlayCardHandler> entry in mPlayCardButtons) {
                entry.Value.UpdateTerrain(_nextCheckpoint);
                entry.Value.Untoggle();
            }
        } else {
            
            // Reset all the toggles
            foreach(KeyValuePair<string, PlayCardHandler> entry in mPlayCardButtons) {
                entry.Value.Untoggle();
            }
        }
        
        // Then we adapt the Buttons, actually change their card by reading in Card values
        if(_nextCheckpoint != null) {
            // Straights and S-curves go to slot 1, all other shapes to slot 0. These slots must
            // hold cards, as an empty slot is null in the list.
            if(_nextCheckpoint.mShape == CardShape.NormalStraight || _nextCheckpoint.mShape == CardShape.SpecialStraight
                || _nextCheckpoint.mShape == CardShape.SShapedCurve) {

                mPlayCardButtonsList[1].UpdateShape(_nextCheckpoint.mShape);
            } else {
                mPlayCardButtonsList[0].UpdateShape(_nextCheckpoint.mShape);
            }
        }
    }
    /// <summary>
    /// Updates the buttons alpha values to show them fade out and in with the corresponding terrains.
    /// </summary>
    private void UpdateButtonsAlpha() {

        foreach(PlayCardHandler card in mPlayCardButtonsList) {

            // Skip over empty buttons
            if(card == null) continue;

            // A TerrainValue of zero or less fades the button down to 0.2 over 0.5 s per full
            // step; otherwise it fades back up to 1.
            if(card.TerrainValue <= 0) {
                card.CardButtonAlpha -=  Time.deltaTime / BUTTONS_WRONG_TERRAIN_FADE_TIME;
                if(card.CardButtonAlpha < BUTTONS_WRONG_TERRAIN_ALPHA_VALUE) {
                    card.CardButtonAlpha = BUTTONS_WRONG_TERRAIN_ALPHA_VALUE;
                }
            } else {
                if(card.CardButtonAlpha < 1f) {
                    card.CardButtonAlpha += Time.deltaTime / BUTTONS_WRONG_TERRAIN_FADE_TIME;
                    if(card.CardButtonAlpha > 1f) {
                        card.CardButtonAlpha = 1f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Updates the animation state to do all the color, rotation and position changes of the play card buttons.
    /// </summary>
    private void UpdateAnimationState() {
        
        bool allAnimationsFinished = false;

        switch(mState) {
            case CardAnimationState.NotStarted:

                mAnimationStateTimeot -= Time.deltaTime;
                if(mAnimationStateTimeot < 0f) {
                    mState = CardAnimationState.CardsIn;

                    mAnimationStateTimeot = TIME_TO_CARDS_OUT;

                    // Play Cards in
                    PlayAllAnimations(true);
                }

                break;
            case CardAnimationState.CardsIn:

                allAnimationsFinished = AllAnimationsFinished();

                if(allAnimationsFinished) {
                    mAnimationStateTimeot -= Time.deltaTime;
                } else {
                    mAnimationStateDuration += Time.deltaTime;
                }

                // The state waits until the elapsed time covered by the animations is used up too:
                // it leaves once the post-animation countdown minus the time spent animating goes
                // below zero.
                if(allAnimationsFinished && (mAnimationStateTimeot - mAnimationStateDuration) < 0f) {
                    mState = CardAnimationState.CardsOut;

                    mAnimationStateTimeot = ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? TIME_TO_BUTTONS_IN_BOTTOM : TIME_TO_BUTTONS_IN_SIDES;
                    mAnimationStateDuration = 0f;

                    //Play Cards out
                    if(ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter) {
                        PlayAllAnimations(false);
                    } else {
                        // Side layouts send the cards out in pairs, left for even i and right for
                        // odd i, with the delay growing per row: 0, 0.5 and 1.0 s.
                        int xTranslationIndex = -1;
                        for(int i = 0; i < 6; ++i) {

                            if(i % 2 == 0) {
                                ++xTranslationIndex;
                            }

                            // When both middle-row slots are empty the bottom row takes the middle
                            // row's delay, so there is no idle 0.5 s gap.
                            if(mFadeInButtons[2] == null && mFadeInButtons[3] == null && xTranslationIndex == 2) {
                                --xTranslationIndex;
                            }

                            StartCoroutine(mCardbuttonsAnimations[i].PlayAnimationDelayed(i%2 == 0 ? "LeftTransitionOff" : "RightTransitionOff",
                                                    xTranslationIndex * CARDS_OUT_INTERVAL_SIDES));
                        }
                    }
                }

                break;
            case CardAnimationState.CardsOut:

                allAnimationsFinished = AllAnimationsFinished();

                if(allAnimationsFinished) {
                    mAnimationStateTimeot -= Time.deltaTime;
                } else {
                    mAnimationStateDuration += Time.deltaTime;
                }

                if(allAnimationsFinished && (mAnimationStateTimeot - mAnimationStateDuration) < 0f) {
                    mState = CardAnimationState.Finished;

                    mAnimationStateDuration = 0f;

                    foreach(UIMenuCard item in mCardButtonsList) {
                        item.SetActive(false);
                    }
                }
                break;
            case CardAnimationState.Finished:
                break;
            default:
                break;
        }

        // The fade-in runs in every state, independent of the cards animation.
        UpdateFadeIn();
    }

    /// <summary>
    /// Alls the animations finished to check whether all the running animations are finished or not.
    /// </summary>
    /// <returns><c>true</c>, if animations finished, <c>false</c> otherwise.</returns>
    private bool AllAnimationsFinished() {

        foreach(Animation currentAnimation in mAnimations) {
            if(currentAnimation.isPlaying) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Updates the fade in to spread the fade in animation keys and to manage their new state (finished or not).
    /// </summary>
    private void UpdateFadeIn() {
        if(mFadeInStateTimeout <= 0f) {
            
            // Buttons up to the current index keep fading each frame; in side layouts the right
            // partner of each even index fades with it so a row appears together.
            for(int i = 0; i <= mButtonFadeInIndex; ++i) {

                if(mFadeInButtons[i] != null) {
                    // The added time is divided by the whole sum, so alpha does not rise linearly;
                    // Clamp01 keeps it in 0..1.
                    mFadeInButtons[i].CardButtonAlpha = Mathf.Clamp01((mFadeInButtons[i].CardButtonAlpha + Time.deltaTime) / ( ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? BUTTONS_IN_DURATION_BOTTOM : BUTTONS_IN_DURATION_SIDES ));
                }

                if(ResManager.CurrentHudCardButtonsConfiguration != ResManager.HUDCardButtonsConfiguration.BottomCenter) {

                    if(i % 2 == 0 && i + 1 < mFadeInButtons.Length && mFadeInButtons[i + 1] != null) {   
                        mFadeInButtons[i + 1].CardButtonAlpha = Mathf.Clamp01((mFadeInButtons[i + 1].CardButtonAlpha + Time.deltaTime) / ( ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? BUTTONS_IN_DURATION_BOTTOM : BUTTONS_IN_DURATION_SIDES ));
                    }
                }
            }

            // Every interval (0.15 s bottom, 0.2 s sides) the index moves on to the next non-null
            // slot; if none remain, it stays put.
            if(mButtonFadeInIndex < mFadeInButtons.Length - 1) {
                mAlphaTimeout -= Time.deltaTime;

                if(mAlphaTimeout <= 0f) {
                    // Find next non empty button
                    for(int i = mButtonFadeInIndex + 1; i < mFadeInButtons.Length; ++i) {
                        if(mFadeInButtons[i] != null) {
                            mButtonFadeInIndex = i;
                            break;
                        }
                    }
                    mAlphaTimeout = ResManager.CurrentHudCardButtonsConfiguration == ResManager.HUDCardButtonsConfiguration.BottomCenter ? BUTTONS_IN_INTERVAL_BOTTOM: BUTTONS_IN_INTERVAL_SIDES;
                }
            }

            bool allButtonsFadeInFinished = true;
            for(int i = 0; i < mFadeInButtons.Length; ++i) {
                if(mFadeInButtons[i] != null && mFadeInButtons[i].CardButtonAlpha < 1f) {
                    allButtonsFadeInFinished = false;
                    break;
                }
            }
            if(allButtonsFadeInFinished) {
                mButtonsFadeInFinished = true;
            } else {
                // Time spent still fading is added to the duration, which delays leaving CardsIn
                // or CardsOut.
                mAnimationStateDuration += Time.deltaTime;
            }
        } else {
            mFadeInStateTimeout -= Time.deltaTime;
        }
    }
    #endregion

    #region BUTTONS DRAG IN / RELEASE INSIDE / RELEASE OUTSIDE / OUTSIDE CHECKPOINT FUNCTIONS

    /// <summary>
    /// Keyboards the card key pressed for testing purposes.
    /// </summary>
    /// <param name="_pressed">True if the key is pressed. If not play the card directly.</param>
    /// <param name="_cardIndex">Card index.</param>
    public void KeyboardCardKeyPressed(bool _pressed, int _cardIndex) {

        // Empty slots are null in the list, so a key for a slot without a card does nothing.
        if(mPlayCardButtonsList[_cardIndex] == null) return;

        CardButtonClicked(mPlayCardButtonsList[_cardIndex].Gameobject, _pressed);

        if(_pressed) {
            CardButtonPlayCard(mPlayCardButtonsList[_cardIndex].Gameobject);
        }
    }

    /// <summary>
    /// Callback for card buttons clicked. This leads to preview of the play card shape on the track (in PlayCardHandler.HighlightButton()).
    /// </summary>
    /// <param name="_sender">the clicked button.</param>
    public void CardButtonClicked(GameObject _sender) {
        bool _pressed = _sender.GetComponent<UIExtButton>().Pressed;
        CardButtonClicked(_sender, _pressed);
    }

    /// <summary>
    /// Callback for card buttons clicked. This leads to preview of the play card shape on the track (in PlayCardHandler.HighlightButton())
    /// </summary>
    /// <param name='_sender'>the clicked button</param>
    /// <param name='_pressed'> True if a button is pressed. False if released.</param>
    public void CardButtonClicked(GameObject _sender, bool _pressed) {

        // Whichever button gets touched first, will have been clicked (all other buttons will be un-clicked)
        mLastButtonPressed = mPlayCardButtons[_sender.ToString()];

        mEnergyHandler.MarkEnergy(_pressed ? mLastButtonPressed.EnergyCost : 0);

        // The preview turns red when energy is too low, the car is outside checkpoint range, or
        // the card shape does not match the next checkpoint.
        bool red = (mLastButtonPressed.EnergyCost > GameSessionManager.SessionData.CurrentEnergy
                || !World.Inst.CardController.InsideCheckpointRange
                || !World.Inst.CardController.CheckShape(mLastButtonPressed.Shape, World.Inst.CardController.NextCheckpoint.mShape));

        mLastButtonPressed.HighlightButton(_pressed, red);
    }


    /// <summary>
    /// Card button pressed release inside. Callback for card buttons release, initiating card play process. We do it here,
    /// where we know the button that was pressed as we have this handler-feature in the Screen,
    /// because this is the GUI, we have to have good overview about what buttons are touched and how.
    /// </summary>
    /// <param name="_sender">Sender button.</param>
    public void CardButtonPressedReleaseInside(GameObject _sender) {
        CardButtonPlayCard(_sender);
    }


    /// <summary>
    /// Call on button release inside the touch area.
    /// </summary>
    /// <param name="_sender">the clicked button.</param>
    public void CardButtonPlayCard(GameObject _sender) {

        // Whichever button gets touched first, will have been clicked (all other buttons will be un-clicked)
        mLastButtonPressed = mPlayCardButtons[_sender.ToString()];
        mLastButtonPressed.PlayCard();
    }

    /// <summary>
    /// Highlights the last button pressed.
    /// </summary>
    /// <param name="_pressed">If set to <c>true</c> _pressed.</param>
    /// <param name="_red">If set to <c>true</c> _red.</param>
    public void HighlightLastButtonPressed(bool _pressed, bool _red) {
        mLastButtonPressed.HighlightButton(_pressed, _red);
    }
    #endregion

    #region PAUSE BUTTON AND SCREEN MANGEMENT
    /// <summary>
    /// Pauses the game and changes the screen to the PauseScreen.
    /// </summary>
    public void PauseScreenClicked() {

        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

        // Hide GUI
        foreach(GameObject item in mAnchorsList) {
            // GamePaused is read before the pause screen opens, so the anchors are hidden if the
            // game is not yet paused.
            item.SetActiveRecursively(World.Inst.GamePaused);
        }

        foreach(UIMenuCard item in mCardButtonsList) {
            item.Alpha = 0f;
        }

        // Pause Screen
        ScreenManager.Instance.OpenScreen("PauseScreen");
    }

    /// <summary>
    /// Shows the HUD in the case the pause is called.
    /// </summary>
    public void ShowHUD() {

        foreach(GameObject item in mAnchorsList) {
            item.SetActiveRecursively(true);
        }

        foreach(UIMenuCard item in mCardButtonsList) {
            item.Alpha = 1f;
        }

        // Unused slots are turned off again because the anchor reactivation above re-enables their
        // children.
        foreach(GameObject item in mCardButtonsUnused) {
            item.SetActiveRecursively(false);
        }

    }
    #endregion
}

/// <summary>
/// Imprint screen class to show info and maybe logos of the developer and publisher.
/// </summary>
public class ImprintScreen : ScreenBase {

    #region ScreenBase Functions

    /// <summary>
    /// Awake this instance.
    /// Where Singleton gets instantiated, initialized and many unity variables & events get accessed.
    /// Gets called once at first initialization.
    /// </summary>
    protected override void Awake() {

        // Inherited; mainly getting main objects in scene 
        base.Awake();
    }

    /// <summary>
    /// Start this instance. Called at first initialization.
    /// </summary>
    protected override void Start() {

        base.Start();
    }

    /// <summary>
    /// This function gets called every time this Screen opens and gives a Screen the opportunity to set up everything it needs to work properly.
    /// </summary>
    public override void Open() {
        base.Open();

        TopBar.Instance.UpdateTopBar(this, "OptionsScreen", "HEADLINE_ImprintScreen", true, false, true, false, true, true);
    }

    /// <summary>
    /// Initialize every member of the class.
    /// </summary>
    public void Init() {
    }
    #endregion

    #region EDIT TOP BAR BACKGROUND

    /// <summary>
    /// Animates the transition.
    /// </summary>
    /// <param name="_transitionOn">If this is a transition On, false if transition off.</param>
    /// <param name="_firstFrame">True in the culmination frame.</param>
    /// <param name="_lastFrame">True in the last frame (writtted manually at the end of the function).</param>
    protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame) {
        base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);
        
        // The top bar background stays hidden for the first half of the transition and then fades
        // in: position 0.75 gives alpha 0.5.
        TopBar.Instance.SetBackgroundTexAlpha(Mathf.Clamp01((TransitionPosition - 0.5f) * 2f));
    }
    #endregion

    /// <summary>
    /// Handles the "Exit" action based on the screen you came from.
    /// </summary>
    public override void HandleAndroidBackButton() {
        TopBar.Instance.OnReturn(gameObject);
    }
}
