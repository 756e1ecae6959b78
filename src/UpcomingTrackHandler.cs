using UnityEngine;

/// <summary>
/// The HUD's strip of the next checkpoints' shapes. Its first shape is the checkpoint the card
/// buttons are set for: a card played there or the checkpoint missed lights it in the notice's
/// colour, and the strip moves on to the next checkpoint when the notice goes.
/// </summary>
public class UpcomingTrackHandler
{
	private const string SHAPE_STRING = "upcoming_";
	private const int SHAPES = 5;

	private UISprite[] mShapes;
	private Checkpoint[] mCheckpoints;

	/// <summary>
	/// The index of the checkpoint the first shape shows.
	/// </summary>
	private int mFirst;
	private Color mFirstColor = Color.white;

	public UpcomingTrackHandler(GameObject _root)
	{
		mShapes = new UISprite[SHAPES];
		for (int i = 0; i < SHAPES; i++)
		{
			mShapes[i] = _root.transform.Find("UpcomingShapes/Upcoming_" + (i + 1)).GetComponent<UISprite>();
		}
		mCheckpoints = CheckpointController.Instance.GetCheckpointsArray();
	}

	/// <summary>
	/// Null once every checkpoint has been cleared or missed.
	/// </summary>
	public Checkpoint NextCheckpointForButtons
	{
		get { return mFirst < mCheckpoints.Length ? mCheckpoints[mFirst] : null; }
	}

	/// <summary>
	/// How many checkpoints the card controller has cleared or missed so far.
	/// </summary>
	private int CheckpointsDone
	{
		get { return mCheckpoints.Length - World.Inst.CardController.CheckpointsLeft.Count; }
	}

	/// <summary>
	/// Moves the strip on to the checkpoint the car comes to next.
	/// </summary>
	public void NextShape()
	{
		mFirst = CheckpointsDone;
		mFirstColor = Color.white;
	}

	/// <summary>
	/// Lights the checkpoint just cleared or missed in the colour of its notice; a card played far
	/// from a checkpoint or without the energy for it leaves the strip as it is. A card's notice
	/// comes while its checkpoint is still the card controller's current one, a missed
	/// checkpoint's after it has been dropped.
	/// </summary>
	public void SetShapeColorDependingOnTiming(CardPlayedNotificatonType _type)
	{
		switch (_type)
		{
			case CardPlayedNotificatonType.Bad:
				mFirstColor = Props.CARD_PLAYED_NOTIF_COLOR_BAD;
				break;
			case CardPlayedNotificatonType.Good:
				mFirstColor = Props.CARD_PLAYED_NOTIF_COLOR_GOOD;
				break;
			case CardPlayedNotificatonType.Perfect:
				mFirstColor = Props.CARD_PLAYED_NOTIF_COLOR_PERFECT;
				break;
			case CardPlayedNotificatonType.Boost:
				mFirstColor = Props.CARD_PLAYED_NOTIF_COLOR_BOOST;
				break;
			case CardPlayedNotificatonType.WrongShape:
			case CardPlayedNotificatonType.WrongTerrain:
			case CardPlayedNotificatonType.CheckpointMissed:
				mFirstColor = Props.CARD_PLAYED_NOTIF_COLOR_WRONG;
				break;
			default:
				return;
		}
		mFirst = World.Inst.CardController.CurrentCheckpoint != null ? CheckpointsDone : CheckpointsDone - 1;
	}

	/// <summary>
	/// Shows the shapes of the checkpoints from the first one on; places past the last checkpoint
	/// stay empty.
	/// </summary>
	public void UpdateShapes()
	{
		for (int i = 0; i < SHAPES; i++)
		{
			int index = mFirst + i;
			mShapes[i].enabled = index < mCheckpoints.Length;
			if (mShapes[i].enabled)
			{
				mShapes[i].spriteName = SHAPE_STRING + mCheckpoints[index].mShape;
				mShapes[i].color = i == 0 ? mFirstColor : Color.white;
			}
		}
	}
}
