/*
 * Shows the player's progress figures over a dimmed backdrop and closes through the close button
 * or the Android back key. Awake sizes the close button's collider and the backdrop to the virtual
 * viewport. Open fills the labels from GameProgressManager and the data tables, and
 * AnimateTransition fades the backdrop between alpha 0 and 0.5.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StatisticsScreen : ScreenBase
{
	private UISprite mBackground;
	private UILabel mPacenotesUnlocked;
	private UILabel mTracksUnlocked;
	private UILabel mRalliesRaced;
	private UILabel mTotalKilometers;

	private UILabel mGoldMedalsWon;
	private UILabel mSilverMedalsWon;
	private UILabel mBrozeMedaslWon;

	protected override void Awake()
	{
		base.Awake();

		//Adjust close button collider size
		BoxCollider closeButtonCollider = GameObject.Find("CloseScreenButton").GetComponent<BoxCollider>();
		// The collider takes the virtual viewport's width and height and keeps its own depth.
		closeButtonCollider.size = new Vector3(ResManager.VirtualViewPort.width, ResManager.VirtualViewPort.height, closeButtonCollider.size.z);

		mBackground = transform.Find("UIElements/Anchor_C/Background").GetComponent<UISprite>();
		mBackground.transform.localScale = new Vector3(ResManager.VirtualViewPort.width, ResManager.VirtualViewPort.height, 1);

		// Starts invisible; AnimateTransition fades it in.
		mBackground.alpha = 0.0f;

		mPacenotesUnlocked = transform.Find("UIElements/Animation/Anchor_R/PacenotesUnlockedValue").GetComponent<UILabel>();
		mTracksUnlocked = transform.Find("UIElements/Animation/Anchor_R/TracksUnlockedValue").GetComponent<UILabel>();
		mRalliesRaced = transform.Find("UIElements/Animation/Anchor_R/RalliesRacedValue").GetComponent<UILabel>();
		mTotalKilometers = transform.Find("UIElements/Animation/Anchor_R/TotalKMValue").GetComponent<UILabel>();

		mGoldMedalsWon = transform.Find("UIElements/Animation/Anchor_R/GoldMedalsWonValue").GetComponent<UILabel>();
		mSilverMedalsWon = transform.Find("UIElements/Animation/Anchor_R/SilverMedalsWonValue").GetComponent<UILabel>();
		mBrozeMedaslWon = transform.Find("UIElements/Animation/Anchor_R/BronzeMedalsWonValue").GetComponent<UILabel>();
	}

	public override void Open()
	{
		base.Open();

		// Shown as unlocked over total; for example, 12 unlocked of 40 cards gives "12/40". The
		// tracks label uses current level over maximum level the same way.
		mPacenotesUnlocked.text = GameProgressManager.Instance.GetUnlockedCardIds().Length.ToString() + "/" + Data.CardsDatabase.Cards.Length.ToString();
		mTracksUnlocked.text = GameProgressManager.Instance.CurrentLevel.ToString() + "/" + Data.PlayerProgressSteps.MaxLevel.ToString();

		mRalliesRaced.text = GameProgressManager.Instance.NumberOfRalliesRaced.ToString();
		// Two decimal places; for example, 123.456 becomes "123.46".
		mTotalKilometers.text = GameProgressManager.Instance.TotalKilometers.ToString("f2");

		mGoldMedalsWon.text = GameProgressManager.Instance.NumberOfGoldMedalsWon.ToString();
		mSilverMedalsWon.text = GameProgressManager.Instance.NumberOfSilverMedalsWon.ToString();
		mBrozeMedaslWon.text = GameProgressManager.Instance.NumberOfBronzeMedalsWon.ToString();
	}

	protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
	{
		base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);

		// Both branches give 0.5 * (1 - TransitionPosition), so position 0 is fully dimmed. For
		// example, position 0.4 gives alpha 0.3 in either direction.
		if (_transitionOn)
		{
			mBackground.alpha = Mathf.Lerp(0.0f, 0.5f, 1.0f - TransitionPosition);
		}
		else
		{
			mBackground.alpha = Mathf.Lerp(0.5f, 0.0f, TransitionPosition);
		}
	}

	private void OnCloseScreenPressed(GameObject _sender)
	{
		AudioController.Play("cancel", AudioHolder.AudioHolderTransform);
		ExitScreen();
	}

	/// <summary>
	/// Same as the close button: cancel sound, then exit.
	/// </summary>
	public override void HandleAndroidBackButton()
	{
		AudioController.Play("cancel", AudioHolder.AudioHolderTransform);
		ExitScreen();
	}
}
