using UnityEngine;
using System.Collections.Generic;

/*
 * CardController is responsible for following backend features:
 * 
 * - Tracks checkpoints
 * - Processes car state according to clicked cards.
 * - Monitors and keeps current status about the cards used
 * - Updates information about them on the GUI.
 */
public class CardController : MonoBehaviour
{
    #region Inner Types

    public delegate void CardPlayedDelegate(CardEvent _type);

    public enum CheckpointGameplayType
    {
        /// <summary>
        /// Standard play, timing is evaluated from the car position
        /// </summary>
        Card_Based = 0,

        /// <summary>
        /// All Perfect-Timing
        /// </summary>
        Perfect,

        /// <summary>
        /// All Very Good-Timings
        /// </summary>
        Good,

        /// <summary>
        /// All Good-Timings
        /// </summary>
        Bad,

        /// <summary>
        /// No Cards played.
        /// </summary>
        None,

        /// <summary>
        /// Always plays a wrong shape
        /// </summary>
        MonkeyDriving
    }

    public enum CardEvent
    {
        /// <summary>
        /// Timeout when checkpoint is missed.
        /// </summary>
        NonPlayed = 0,

        /// <summary>
        /// One of the cards correct shape
        /// </summary>
        CorrectShape,

        /// <summary>
        /// Wrong Shape card.
        /// </summary>
        WrongShape
    }

    #endregion

    #region Constants
   
    /// <summary>
    /// Timeout for playing audio for which direction to turn to, directly after a card was correctly played
    /// </summary>
    const float PLAY_DIRECTIONS_TIMEOUT_AFTER_CARD_PLAYED = 0.1f;

    const float AUDIO_SEQUENCE_NEXT_CLIP_START_TIME = 1f;

    const float XP_BONUS_PERFECT = 1;
    const float XP_BONUS_VERY_GOOD = 0.5f;
    const float XP_BONUS_GOOD = 0;
    const float XP_PER_TRACK = 100;
    const float XP_FOR_BOOST = 5;

    /// <summary>
    /// GainedXP is capped at this value after each checkpoint.
    /// </summary>
    const float MAX_ALLOWED_XP = 200f;

    #endregion

    #region Public Attributes

    public CheckpointGameplayType CheckPointGameplay = CheckpointGameplayType.Card_Based;

    /// <summary>
    /// This is a static event shared by all instances. It fires with the event type after any debug
    /// override.
    /// </summary>
    public static event CardPlayedDelegate OnCardPlayed;

    /// <summary>
    /// This is raised for VeryGood and Perfect timings of any played card, before car values are
    /// applied.
    /// </summary>
    public event System.EventHandler<System.EventArgs> GoodOrPerfect;

    #endregion

    #region Private Fields

    // General Play Card timings
    private float MaxPerfectSpeedValue = 1.0f;
    private float MinPerfectSpeedValue = 0.75f;
    private float NormalSpeedValue = 0.65f;

    private float MaxPerfectAccelerationValue = 1.00f;
    private float MinPerfectAccelerationValue = 1.00f;
    private float NormalAccelerationValue = 1.00f;

    private List<string> mAudioSequence;
    private bool mIsPlayingAudioSequence = false;
    private int mAudioSequencePlayingObjectIndex = 0;
    private float mAudioSequenceNextAudioObjectTimeout = 0f;

    private int mBoostPerfectsCounter = 0;

    //Container with card slots
    private CardData[] m_cardSlots;

    private List<Checkpoint> mCheckpointsLeft = null;

    private bool mInsideCheckpointRange = false;
    private Checkpoint mCurrentCheckpoint = null;
    private int mNumberOfCheckpoints = 1;

    /// <summary>
    /// How long to wait, after a card is played, before playing audio that tells you what direction to turn to next.
    /// </summary>
    private float mPlayDirectionsAudioAfterCardPlayedTimeout = 0f;
    /// <summary>
    /// The audiosequence gets played with a starttimeout. We dont start playing the first item of the sequence directly after
    /// a card is played, as this could be a bit confusing for the user. This start timeout is initated with a timeout of the __mPlayDirectionsAudioAfterCardPlayedTimeout__
    /// variable
    /// </summary>
    private bool mFirstItemOfAudioSequencePlayed = false;

    private int[] mSelectedCards;
    private bool[] mKeyboardIsPressed;
    private KeyCode[] mKeyboardPlayCardInputs;

    private TrailRenderer mBoostTrailL;
    private TrailRenderer mBoostTrailR;

    #endregion

    #region Properties

    public List<Checkpoint> CheckpointsLeft { get { return mCheckpointsLeft; } }
    /// <summary>
    /// This returns null once every checkpoint has been cleared or missed.
    /// </summary>
    public Checkpoint NextCheckpoint { get { return mCheckpointsLeft.Count > 0 ? mCheckpointsLeft[0] : null; } }
    public CarDriveInfo DriveInfo { get; set; }
    public CardData[] Cards { get { return m_cardSlots; } }

    public bool InsideCheckpointRange
    {
        get { return mInsideCheckpointRange; }
    }

    public float XpGainPerCheckPoint
    {
        // The XP for one track is split evenly across its checkpoints. With 20 checkpoints, each
        // gives 5 XP: a perfect earns 5, a very good earns 2.5 and a good earns 0, and a boost
        // adds a flat 5 more.
        get{ return XP_PER_TRACK / mNumberOfCheckpoints; }
    }

    public Checkpoint CurrentCheckpoint
    {
        get { return mCurrentCheckpoint; }
    }

    #endregion

    public void Start()
    {
        DriveInfo = World.Inst.CarDriveInfo;
        // The trails are looked up by child path on the car, so renaming those children breaks the
        // lookup.
        if(GameCore.EnableBoostTrails)
        {
            mBoostTrailL = World.Inst.Car.transform.FindChild("Particles/BoostTrailL").GetComponent<TrailRenderer>();
            mBoostTrailR = World.Inst.Car.transform.FindChild("Particles/BoostTrailR").GetComponent<TrailRenderer>();
        }
    }

    /// <summary>
    /// Notify the card controller that the game has started
    /// </summary>
    public void Initialize()
    {
        //Get all cards selected by the user.
        m_cardSlots = GameSessionManager.SessionData.CardsSelected;
        mIsPlayingAudioSequence = false;
        mAudioSequence = new List<string>();
        mAudioSequencePlayingObjectIndex = 0;
        //Check if game is initialized from the menu.
        if (Loader.InitializedFromMenu == true)
        {
            //Debugging gameplay options only apply when not started from the menu.
            CheckPointGameplay = CheckpointGameplayType.Card_Based;
        }

        mSelectedCards = GameProgressManager.Instance.GetSelectedCards(GameSessionManager.Instance.CurrentTrack);

        //keyboard keyCode intializaiton
        mKeyboardIsPressed = new bool[6];
        // Index i maps to a key, to mSelectedCards[i] and to a card slot on the screen. The keys
        // are ordered 1,6,2,5,3,4 and not in sequence, so these arrays must stay aligned and hold
        // 6 entries.
        mKeyboardPlayCardInputs = new KeyCode[] {KeyCode.Alpha1, KeyCode.Alpha6, KeyCode.Alpha2, KeyCode.Alpha5, KeyCode.Alpha3,  KeyCode.Alpha4};
    }

    public void InitCheckpoints()
    {
        // A copy is made so that removing cleared checkpoints leaves the controller's array
        // untouched.
        mCheckpointsLeft = new List<Checkpoint>(CheckpointController.Instance.GetCheckpointsArray());

        // The total is stored once at the start, so XP per checkpoint stays fixed while the list
        // shrinks.
        mNumberOfCheckpoints = mCheckpointsLeft.Count;
        mInsideCheckpointRange = false;
    }

    private void InitAudioSequence(List<string> _audioSequence)
    {
        // The list is replaced rather than appended to, and a sequence still playing is cut off,
        // so the new one starts from its first item.
        mAudioSequence = _audioSequence;
        mAudioSequencePlayingObjectIndex = 0;
        mIsPlayingAudioSequence = true;
        mPlayDirectionsAudioAfterCardPlayedTimeout = PLAY_DIRECTIONS_TIMEOUT_AFTER_CARD_PLAYED;
        mFirstItemOfAudioSequencePlayed = false;
    }

    private void PlayCurveShapeSound(Checkpoint.PositionTiming _timing)
    {
        List<string> audioSequence = new List<string>();

        switch (mCurrentCheckpoint.mShape)
        {
            case CardShape.NormalStraight:
            case CardShape.SpecialStraight:
                audioSequence.Add(Loca.GetSound("voice_straight"));
                if (_timing == Checkpoint.PositionTiming.Perfect)
                {
                    audioSequence.Add(Loca.GetSound("voice_perfect"));
                }
                else if (_timing == Checkpoint.PositionTiming.VeryGood)
                {
                    audioSequence.Add(Loca.GetSound("voice_good"));
                }
                InitAudioSequence(audioSequence);
                break;
            case CardShape.UShapedCurve:
                // Only L and R hairpins are voiced. Other turn sequences on a U-shaped curve stay
                // silent.
                if (mCurrentCheckpoint.m_TurnSequence == Checkpoint.TurnSequence.L)
                {
                    // A hairpin is not voiced while another sequence is still playing. Straights
                    // do not have this check and replace a running sequence.
                    if (!mIsPlayingAudioSequence)
                    {
                        audioSequence.Add(Loca.GetSound("voice_hairpin"));
                        audioSequence.Add(Loca.GetSound("voice_left"));
                        if (_timing == Checkpoint.PositionTiming.Perfect)
                        {
                            audioSequence.Add(Loca.GetSound("voice_perfect"));
                        }
                        else if (_timing == Checkpoint.PositionTiming.VeryGood)
                        {
                            audioSequence.Add(Loca.GetSound("voice_good"));
                        }
                        InitAudioSequence(audioSequence);
                    }
                }
                else if (mCurrentCheckpoint.m_TurnSequence == Checkpoint.TurnSequence.R)
                {
                    if (!mIsPlayingAudioSequence)
                    {
                        audioSequence.Add(Loca.GetSound("voice_hairpin"));
                        audioSequence.Add(Loca.GetSound("voice_right"));
                        if (_timing == Checkpoint.PositionTiming.Perfect)
                        {
                            audioSequence.Add(Loca.GetSound("voice_perfect"));
                        }
                        else if (_timing == Checkpoint.PositionTiming.VeryGood)
                        {
                            audioSequence.Add(Loca.GetSound("voice_good"));
                        }
                        InitAudioSequence(audioSequence);
                    }
                }
                break;
            case CardShape.NormalCurve:
            case CardShape.WideCurve:
            case CardShape.NarrowCurve:
            case CardShape.SShapedCurve:
                PlayTurnSequenceSound(_timing);
                break;
            default:
                break;
        }
    }

    private void PlayTurnSequenceSound(Checkpoint.PositionTiming _timing)
    {
        List<string> audioSequence = new List<string>();

        switch (mCurrentCheckpoint.m_TurnSequence)
        {
            case Checkpoint.TurnSequence.L:
                // Each turn case only starts a new sequence if none is playing, so directions
                // never cut each other off.
                if (!mIsPlayingAudioSequence)
                {
                    audioSequence.Add(Loca.GetSound("voice_left"));
                    // The turn level name is appended to form the sound key for its voice line.
                    audioSequence.Add(Loca.GetSound("voice_" + mCurrentCheckpoint.m_TurnLevel.ToString()));
                    if (_timing == Checkpoint.PositionTiming.Perfect)
                    {
                        audioSequence.Add(Loca.GetSound("voice_perfect"));
                    }
                    else if (_timing == Checkpoint.PositionTiming.VeryGood)
                    {
                        audioSequence.Add(Loca.GetSound("voice_good"));
                    }
                    InitAudioSequence(audioSequence);
                }         
                break;
            case Checkpoint.TurnSequence.LR:
                if (!mIsPlayingAudioSequence)
                {
                    audioSequence.Add(Loca.GetSound("voice_left"));
                    audioSequence.Add(Loca.GetSound("voice_right"));
                    audioSequence.Add(Loca.GetSound("voice_" + mCurrentCheckpoint.m_TurnLevel.ToString()));
                    if (_timing == Checkpoint.PositionTiming.Perfect)
                    {
                        audioSequence.Add(Loca.GetSound("voice_perfect"));
                    }
                    else if (_timing == Checkpoint.PositionTiming.VeryGood)
                    {
                        audioSequence.Add(Loca.GetSound("voice_good"));
                    }
                    InitAudioSequence(audioSequence);
                }         
                break;
            case Checkpoint.TurnSequence.LRL:
                if (!mIsPlayingAudioSequence)
                {
                    audioSequence.Add(Loca.GetSound("voice_left"));
                    audioSequence.Add(Loca.GetSound("voice_right"));
                    audioSequence.Add(Loca.GetSound("voice_left"));
                    audioSequence.Add(Loca.GetSound("voice_" + mCurrentCheckpoint.m_TurnLevel.ToString()));
                    if (_timing == Checkpoint.PositionTiming.Perfect)
                    {
                        audioSequence.Add(Loca.GetSound("voice_perfect"));
                    }
                    else if (_timing == Checkpoint.PositionTiming.VeryGood)
                    {
                        audioSequence.Add(Loca.GetSound("voice_good"));
                    }
                    InitAudioSequence(audioSequence);
                }   
                break;
            case Checkpoint.TurnSequence.R:

                if (!mIsPlayingAudioSequence)
                {
                    audioSequence.Add(Loca.GetSound("voice_right"));
                    audioSequence.Add(Loca.GetSound("voice_" + mCurrentCheckpoint.m_TurnLevel.ToString()));
                    if (_timing == Checkpoint.PositionTiming.Perfect)
                    {
                        audioSequence.Add(Loca.GetSound("voice_perfect"));
                    }
                    else if (_timing == Checkpoint.PositionTiming.VeryGood)
                    {
                        audioSequence.Add(Loca.GetSound("voice_good"));
                    }
                    InitAudioSequence(audioSequence);
                }
                break;
            case Checkpoint.TurnSequence.RL:
                if (!mIsPlayingAudioSequence)
                {
                    audioSequence.Add(Loca.GetSound("voice_right"));
                    audioSequence.Add(Loca.GetSound("voice_left"));
                    audioSequence.Add(Loca.GetSound("voice_" + mCurrentCheckpoint.m_TurnLevel.ToString()));
                    if (_timing == Checkpoint.PositionTiming.Perfect)
                    {
                        audioSequence.Add(Loca.GetSound("voice_perfect"));
                    }
                    else if (_timing == Checkpoint.PositionTiming.VeryGood)
                    {
                        audioSequence.Add(Loca.GetSound("voice_good"));
                    }
                    InitAudioSequence(audioSequence);
                }
                break;
            case Checkpoint.TurnSequence.RLR:
                if (!mIsPlayingAudioSequence)
                {
                    audioSequence.Add(Loca.GetSound("voice_right"));
                    audioSequence.Add(Loca.GetSound("voice_left"));
                    audioSequence.Add(Loca.GetSound("voice_right"));
                    audioSequence.Add(Loca.GetSound("voice_" + mCurrentCheckpoint.m_TurnLevel.ToString()));
                    if (_timing == Checkpoint.PositionTiming.Perfect)
                    {
                        audioSequence.Add(Loca.GetSound("voice_perfect"));
                    }
                    else if (_timing == Checkpoint.PositionTiming.VeryGood)
                    {
                        audioSequence.Add(Loca.GetSound("voice_good"));
                    }
                    InitAudioSequence(audioSequence);
                }  
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// This function is called when the card slot is pressed.
    /// 	Possible outcomes:
    /// 		- Shape card was applied near the curve in this case, the card will provide better
    /// 		  control of the car (less sliding).
    /// 		- Shape card was applied too early. Player has to keep safe distance from curve so that
    /// 		  card can be applied.
    /// 		- Shape card did not match the track.
    /// </summary>
    public void TriggerCard(CardData _card)
    {
        // First figure out if the user is playing a card on a straight, witch is not allowed
        if (!mInsideCheckpointRange)
        {
            GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.FarFromCheckpoint);
            return;
        }
        // Check if the user has enough energy to play the card
		if (GameSessionManager.SessionData.CurrentEnergy < _card.EnergyCost)
		{
			AudioController.Play("card_activate_energylow", AudioHolder.AudioHolderTransform);
            GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.NotEnoughEnergy);

            // Can the perfect & good only sequence still be valid if a card could not be played because of energy?
            GameSessionManager.SessionData.OnlyPerfectTimings = false;
            GameSessionManager.SessionData.OnlyPerfectOrGoodTimings = false;
            return;
		}
		
		GameSessionManager.SessionData.CurrentEnergy -= _card.EnergyCost;
		
		// This keeps energy from going below zero after the cost is subtracted.
		if (GameSessionManager.SessionData.CurrentEnergy < 0)
		{
			GameSessionManager.SessionData.CurrentEnergy = 0;
		}

        bool playingNextCheckpoint;
        //Check if the card matches with the track
        if (CheckShape(_card.Shape, mCurrentCheckpoint.mShape))
        {
            // The card value depends on the terrain of the checkpoint. A value of 0 counts as a
            // wrong terrain further down.
            int value = _card.GetValue(mCurrentCheckpoint.mTerrain);
            //card shape matches, now handle timings.
            playingNextCheckpoint = PlayCardEvent(CardEvent.CorrectShape, value);

        }
        else
        {
            //The shape did not match at all, usual failure
            playingNextCheckpoint = PlayCardEvent(CardEvent.WrongShape, 0);

        }
        // PlayCardEvent() returns true only when the card was ignored before the first tutorial checkpoint,
        // in that case the checkpoint stays active.
		if(playingNextCheckpoint == false)
		{
			mInsideCheckpointRange = false;
			mCurrentCheckpoint = null;
			// The current checkpoint was taken from index 0 in UpdateController, so removing index
			// 0 drops exactly that checkpoint.
			mCheckpointsLeft.RemoveAt(0);

            if (GamePlayScreen.Instance != null)
            {
				GamePlayScreen.Instance.NotifyCheckpointCleared(false);
            }
		}
        
    }

    public bool CheckShape(CardShape _ca, CardShape _cb)
    {
        // Shape matching works both ways. A card matches a track shape if either one is the
        // broader form of the other.
        return CheckOneSideShape(_ca, _cb) || CheckOneSideShape(_cb, _ca);
    }

    private bool CheckOneSideShape(CardShape _ca, CardShape _cb)
    {
        // A normal curve card also covers narrow, U-shaped and wide curves. A normal straight
        // covers special straights and S-shaped curves. Any shape matches itself.
        return (_ca == CardShape.NormalCurve && _cb == CardShape.NarrowCurve) ||
            (_ca == CardShape.NormalCurve && _cb == CardShape.UShapedCurve) ||
            (_ca == CardShape.NormalCurve && _cb == CardShape.WideCurve) ||
            (_ca == CardShape.NormalStraight && _cb == CardShape.SpecialStraight) ||
            (_ca == CardShape.NormalStraight && _cb == CardShape.SShapedCurve) ||
            (_ca == _cb);
    }

    /// <summary>
    /// Use this function to define what acceleration and speed changes
    /// to apply to the car when its driven towards the checkpoint.
    /// </summary>
    private bool PlayCardEvent(CardEvent _type, int _cardValue)
    {
        // One performance entry is added per cleared or missed checkpoint, except for the ignored
        // tutorial case.
        CheckPointPerformanceInfo checkPointInfo = new CheckPointPerformanceInfo();

        checkPointInfo.CardValue = _cardValue;
        checkPointInfo.CardEvent = _type;

        // Good is the default timing for the Bad, None and MonkeyDriving modes.
        Checkpoint.PositionTiming evaluate = Checkpoint.PositionTiming.Good;

        int addEnergy = 0;
        float xpGain = 0;

        //Alter values if Gameplay is other card based.
        switch (CheckPointGameplay)
        {
            // Debug modes override both the played event and the card value. This means the actual
            // card and shape are ignored.
            case CheckpointGameplayType.Perfect:
                _type = CardEvent.CorrectShape;
                _cardValue = 9;
                evaluate = Checkpoint.PositionTiming.Perfect;
                break;
            case CheckpointGameplayType.Good:
                _type = CardEvent.CorrectShape;
                _cardValue = 4;
                evaluate = Checkpoint.PositionTiming.VeryGood;
                break;
            case CheckpointGameplayType.Bad:
                _type = CardEvent.CorrectShape;
                _cardValue = 1;
                evaluate = Checkpoint.PositionTiming.Good;
                break;
            case CheckpointGameplayType.None:
                _type = CardEvent.NonPlayed;
                _cardValue = 0;
                break;
            case CheckpointGameplayType.MonkeyDriving:
                _type = CardEvent.WrongShape;
                _cardValue = 0;
                break;
            default:
                break;
        }

        //Evaluate timing based on the position of the car. (When playing normally)
        if (CheckPointGameplay == CheckpointGameplayType.Card_Based)
        {
            // Only Card_Based mode reads the car position. The other modes keep the timing set in
            // the switch above.
            evaluate = mCurrentCheckpoint.CheckRange(DriveInfo.TrackValues.CurrentCarProgress);
        }

        // In the debug modes, evaluate is preset and is never Outside, so they are always ignored
        // before the first tutorial checkpoint.
        if(TutorialManager.Instance.IngameTutorialInProgress && TutorialManager.Instance.BeforeFirstCheckpoint == true && evaluate != Checkpoint.PositionTiming.Outside)
        {
            // Before the first tutorial checkpoint, a card played in range is not recorded. No
            // energy or XP is granted and no car state changes. The energy cost was already
            // deducted in TriggerCard.
            return true;
        }
		
		if(evaluate == Checkpoint.PositionTiming.VeryGood || evaluate == Checkpoint.PositionTiming.Perfect)
		{
			if(GoodOrPerfect != null)
			{
				GoodOrPerfect(this, System.EventArgs.Empty);
			}
		}

        //Alter properties of chassis controller script according to the state of the CardController
        switch (_type)
        {
            case CardEvent.WrongShape:
				AudioController.Play("card_activate_false", AudioHolder.AudioHolderTransform);
                DriveInfo.CardValues.SpeedFactor = NormalSpeedValue;
                DriveInfo.CardValues.AccelerationFactor = NormalAccelerationValue;
                DriveInfo.CardValues.State = CarDriveCardState.WrongShapePlayed;
                DriveInfo.CardValues.BoostActive = false;
                BoostTrailEnable(false);
                mBoostPerfectsCounter = 0;
                GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.WrongShape);
                break;

            case CardEvent.CorrectShape:
                // A zero card value on a correct shape gives normal speed and ends the boost.
                if(evaluate == Checkpoint.PositionTiming.Perfect && _cardValue > 0)
                {
                    int correctedCardValue = _cardValue;
                    // The streak only grows on perfect timings with a positive value. Every other
                    // outcome in this switch resets it to 0.
                    mBoostPerfectsCounter++;
                    if (mBoostPerfectsCounter >= 3)
                    {
                        // From the third perfect in a row, the card counts as 2 points higher,
                        // capped at 9. For example, a 5 acts as a 7, and an 8 acts as a 9.
                        correctedCardValue = Mathf.Min(9, _cardValue + 2);
                    }
                    // Speed scales linearly with the card value from 1 to 9. A value of 1 gives
                    // 0.75, 5 gives 0.875 and 9 gives 1.0. Acceleration uses min and max values
                    // that are both 1.0, so it always comes out as 1.0.
                    DriveInfo.CardValues.SpeedFactor = Mathf.Lerp(MinPerfectSpeedValue, MaxPerfectSpeedValue, (correctedCardValue - 1) / 8.0f);
                    DriveInfo.CardValues.AccelerationFactor = Mathf.Lerp(MinPerfectAccelerationValue, MaxPerfectAccelerationValue, (correctedCardValue - 1) / 8.0f);
                    // Boost stays active for as long as the perfect streak is at 3 or more.
                    DriveInfo.CardValues.BoostActive = mBoostPerfectsCounter >= 3;
                    BoostTrailEnable(mBoostPerfectsCounter >= 3);
                }
                else if (_cardValue > 0)
                {
                    DriveInfo.CardValues.SpeedFactor = Mathf.Lerp(MinPerfectSpeedValue, MaxPerfectSpeedValue, (_cardValue - 1) / 8.0f);
                    DriveInfo.CardValues.AccelerationFactor = Mathf.Lerp(MinPerfectAccelerationValue, MaxPerfectAccelerationValue, (_cardValue - 1) / 8.0f);
                    DriveInfo.CardValues.BoostActive = false;
                    BoostTrailEnable(false);
                    mBoostPerfectsCounter = 0;
                }
                else
                {
                    DriveInfo.CardValues.SpeedFactor = NormalSpeedValue;
                    DriveInfo.CardValues.AccelerationFactor = NormalAccelerationValue;
                    DriveInfo.CardValues.BoostActive = false;
                    BoostTrailEnable(false);
                    mBoostPerfectsCounter = 0;
                }
                //go through the state and change what happens in the car controller.
                DriveInfo.CardValues.State = CarDriveCardState.CorrectShapePlayed;

                break;
            // Timeout
            case CardEvent.NonPlayed:
                // A missed checkpoint resets speed to normal and ends the boost streak.
                DriveInfo.CardValues.State = CarDriveCardState.NoneCardPlayed;
                DriveInfo.CardValues.SpeedFactor = NormalSpeedValue;
                DriveInfo.CardValues.AccelerationFactor = NormalAccelerationValue;
                DriveInfo.CardValues.BoostActive = false;
                BoostTrailEnable(false);
                mBoostPerfectsCounter = 0;
                break;
            default:
                break;
        }

        //Its time to notify all subscribers on the event
        if (OnCardPlayed != null)
        {
            OnCardPlayed(_type);
        }

        //Finally apply energy and XP.
        //Note the Evaluation is only done for the card just played.
        switch (_type)
        {
            case CardEvent.CorrectShape:
                //evaluate time and switch XP gain.
                switch (evaluate)
                {
				case Checkpoint.PositionTiming.Perfect:
					if(_cardValue > 0)
					{
                        addEnergy = 3;
						
						//Calculate how much XP the player gain for hitting a checkpoint
						xpGain = XpGainPerCheckPoint*XP_BONUS_PERFECT;
						//If the player got a "Boost" he gets extra XP
						if (mBoostPerfectsCounter >= 3)
						{
	                        GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.Boost,_cardValue);
							AudioController.Play("combo_made", AudioHolder.AudioHolderTransform);
							xpGain += XP_FOR_BOOST;
						}
						else
						{
	                        GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.Perfect, _cardValue);
							AudioController.Play("card_activate_perfect", AudioHolder.AudioHolderTransform);
						}
						
						PlayCurveShapeSound(Checkpoint.PositionTiming.Perfect);

					    // The counter is incremented before dividing, so the tenth perfect timing
					    // reports 1.0. Clamp01 keeps later values at 1.
					    AchievementManager.Instance.RegisterAchievement (AchievementType.AchieveXTimesPerfectTiming, Mathf.Clamp01(++GameProgressManager.Instance.PerfectTimings / 10.0f));
				    }
					
					else
					{
                        GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.WrongTerrain);
						AudioController.Play("card_activate_false", AudioHolder.AudioHolderTransform);
					}
				    break;
				case Checkpoint.PositionTiming.VeryGood:
					if(_cardValue > 0)
					{
						addEnergy = 2;
						
						xpGain = XpGainPerCheckPoint*XP_BONUS_VERY_GOOD;
                        GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.Good, _cardValue);
						AudioController.Play("card_activate_good", AudioHolder.AudioHolderTransform);
						PlayCurveShapeSound(Checkpoint.PositionTiming.VeryGood);
					}
					else
					{
                        GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.WrongTerrain);
						AudioController.Play("card_activate_false", AudioHolder.AudioHolderTransform);
					}
		
				    GameSessionManager.SessionData.OnlyPerfectTimings = false;
				    break;
				case Checkpoint.PositionTiming.Outside:
				case Checkpoint.PositionTiming.Good:
                    if (_cardValue > 0)
                    {
						xpGain = XpGainPerCheckPoint*XP_BONUS_GOOD;
						AudioController.Play("card_activate_ok", AudioHolder.AudioHolderTransform);
                        GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.Bad, _cardValue);
                        TutorialManager.Instance.TriggerIngameState(TutorialManager.InGameTutorialState.BadTiming, mCurrentCheckpoint.gameObject.name);
						PlayCurveShapeSound(Checkpoint.PositionTiming.Good);
                    }
                    else
                    {
                        GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.WrongTerrain);
                    }

                    GameSessionManager.SessionData.OnlyPerfectTimings = false;
                    GameSessionManager.SessionData.OnlyPerfectOrGoodTimings = false;
                    // A card played outside the range is recorded with Good timing. Outside never
                    // ends up in the performance list.
                    if (evaluate == Checkpoint.PositionTiming.Outside)
                    {
                        evaluate = Checkpoint.PositionTiming.Good;
                    }
				    break;
                default:
                    break;
                }
                break;
            case CardEvent.NonPlayed:
            case CardEvent.WrongShape:
                GameSessionManager.SessionData.OnlyPerfectTimings = false;
                GameSessionManager.SessionData.OnlyPerfectOrGoodTimings = false;
                break;

            default:
                break;
        }

        //Calculate and add energy.
        GameSessionManager.SessionData.CurrentEnergy += addEnergy;

        //No energy can exceed 10.
        if (GameSessionManager.SessionData.CurrentEnergy > 10)
        {
            GameSessionManager.SessionData.CurrentEnergy = 10;
        }

		GameSessionManager.SessionData.GainedXP += xpGain;
		checkPointInfo.XPValue = xpGain;
		// The recorded XPValue holds the uncapped gain for this checkpoint, even when the session
		// total gets clamped.
		if(GameSessionManager.SessionData.GainedXP > MAX_ALLOWED_XP)
		{
			GameSessionManager.SessionData.GainedXP = MAX_ALLOWED_XP;
        }

        // The timing stored here is the evaluated one, after Outside has been mapped to Good.
        checkPointInfo.Timing = evaluate;
        GameSessionManager.SessionData.CheckpointPerformance.Add(checkPointInfo);
        // The tutorial's next hint follows the fourth checkpoint cleared or missed.
        if (GameSessionManager.SessionData.CheckpointPerformance.Count == 4)
        {
            TutorialManager.Instance.TriggerIngameState(TutorialManager.InGameTutorialState.AfterFourthCP, null);
        }
		return false;
    }

    public void UpdateKeyboardInput()
    {
        for (int i = 0; i < mKeyboardPlayCardInputs.Length; ++i)
        {
            // Keys for slots without a selected card (value 0 or less) are ignored.
            if (Input.GetKeyDown(mKeyboardPlayCardInputs[i]) && mSelectedCards[i] > 0)
            {
                GamePlayScreen.Instance.KeyboardCardKeyPressed(true, i);
                mKeyboardIsPressed[i] = true;
            }

            // A release is only reported if the matching press was recorded. This way each up
            // event pairs with one down event.
            if (mKeyboardIsPressed[i] && Input.GetKeyUp(mKeyboardPlayCardInputs[i]) && mSelectedCards[i] > 0)
            {
                mKeyboardIsPressed[i] = false;
                GamePlayScreen.Instance.KeyboardCardKeyPressed(false, i);
            }
        }
    }

    public void UpdateController()
    {
        //Check if the race has been started 
        //to avoid playing cards before the race started message is given.
        if (!GameSessionManager.SessionData.RaceFinished && GameSessionManager.SessionData.RaceStarted)
        {       
            if (!mInsideCheckpointRange)
            {
                if(mCheckpointsLeft.Count > 0)
                {
                    Checkpoint nextCheckpoint = mCheckpointsLeft[0];
                    // A checkpoint becomes current as soon as the car progress is anywhere within
                    // its range. Only the first remaining checkpoint is checked.
                    Checkpoint.PositionTiming timing = nextCheckpoint.CheckRange(DriveInfo.TrackValues.CurrentCarProgress);

                    if (timing != Checkpoint.PositionTiming.Outside)
                    {
                        mInsideCheckpointRange = true;
                        mCurrentCheckpoint = nextCheckpoint;
                    }
                }
                
            }
            else
            {
                Checkpoint.PositionTiming timing = mCurrentCheckpoint.CheckRange(DriveInfo.TrackValues.CurrentCarProgress);

                //We left the checkpoint area it seems.
                if (timing == Checkpoint.PositionTiming.Outside)
                {
                    //Now remove the checkpoint
                    mInsideCheckpointRange = false;
                    // The checkpoint is removed from the list before PlayCardEvent runs.
                    // mCurrentCheckpoint is only cleared afterwards, because PlayCardEvent still
                    // reads it in Card_Based mode to evaluate timing.
                    mCheckpointsLeft.RemoveAt(0);
                    
                    //Change the state of the drive controller to None played
                    PlayCardEvent(CardEvent.NonPlayed, 0);

                    mCurrentCheckpoint = null;

                    //Notify the GUI that the checkpoint is cleared
                    if (GamePlayScreen.Instance != null)
                    {
                        GamePlayScreen.Instance.NotifyCheckpointCleared(true);
                        // The missed notice is only shown in Card_Based mode. The debug modes
                        // still record the checkpoint as cleared.
                        if(CheckPointGameplay == CheckpointGameplayType.Card_Based)
                        GamePlayScreen.Instance.NotifyCardPlayed(CardPlayedNotificatonType.CheckpointMissed);
                    }
                }
                // The tutorial stops the car at the first checkpoint's perfect point for its
                // first card; plays before it are ignored in PlayCardEvent.
                else if (timing == Checkpoint.PositionTiming.Perfect && TutorialManager.Instance.BeforeFirstCheckpoint)
                {
                    TutorialManager.Instance.TriggerIngameState(TutorialManager.InGameTutorialState.FirstCP, null);
                }
            }
            
            UpdateKeyboardInput();
            UpdateAudioSequence();
        }
    }

    public void UpdateAudioSequence()
    {
        if (!mIsPlayingAudioSequence)
        {
            return;
        }
        // The first voice line waits for the short delay set in InitAudioSequence, so it does not
        // overlap the card sound.
        if (mPlayDirectionsAudioAfterCardPlayedTimeout > 0f)
        {
            mPlayDirectionsAudioAfterCardPlayedTimeout -= Time.deltaTime;
        }
        //The first item is played after the __mPlayDirectionsAudioAfterCardPlayedTimeout__ has timed out.
        if (mFirstItemOfAudioSequencePlayed == false && mPlayDirectionsAudioAfterCardPlayedTimeout <= 0f)
        {
            AudioController.Play(mAudioSequence[0], AudioHolder.AudioHolderTransform);
            mFirstItemOfAudioSequencePlayed = true;
            // With a factor of 1, the next clip starts right as the current one ends. A factor
            // below 1 would make the clips overlap.
            mAudioSequenceNextAudioObjectTimeout = AudioController.GetAudioItem(mAudioSequence[0]).subItems[0].Clip.length * AUDIO_SEQUENCE_NEXT_CLIP_START_TIME;
        }

        mAudioSequenceNextAudioObjectTimeout -= Time.deltaTime;
        // The first item is played separately, so the index starts at 0 and is incremented before
        // each later clip. The sequence ends once the index reaches the last item.
        if (mFirstItemOfAudioSequencePlayed == true && mAudioSequenceNextAudioObjectTimeout <= 0 && mAudioSequence.Count > 0)
        {
            // Clearing the list and resetting the index here leaves everything ready for the next
            // sequence.
            if (mAudioSequencePlayingObjectIndex >= mAudioSequence.Count - 1)
            {
                mIsPlayingAudioSequence = false;
                mAudioSequencePlayingObjectIndex = 0;
                mAudioSequence.Clear();
            }
            else
            {
                AudioController.Play(mAudioSequence[++mAudioSequencePlayingObjectIndex], AudioHolder.AudioHolderTransform);
                mAudioSequenceNextAudioObjectTimeout = AudioController.GetAudioItem(mAudioSequence[mAudioSequencePlayingObjectIndex]).subItems[0].Clip.length * AUDIO_SEQUENCE_NEXT_CLIP_START_TIME;
            }
        }
    }

    private void BoostTrailEnable(bool _enabled)
    {
        // The trail renderers are only looked up in Start when trails are enabled. This check
        // keeps the fields from being used otherwise.
        if(GameCore.EnableBoostTrails)
        {
            mBoostTrailL.enabled = _enabled;
            mBoostTrailR.enabled = _enabled;
        }
    }

    public void OnDestroy()
    {
        // The event is static, so its subscribers would outlive this object. Clearing it drops all
        // subscribers, including those of other instances.
        OnCardPlayed = null;
    }
}
