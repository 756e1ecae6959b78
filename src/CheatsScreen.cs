/*
 * Debug screen where the player picks an XP amount in steps of 50 and grants it to the save one
 * point at a time, with extra buttons to unlock every card or reset progress. Open resets the
 * amount to 100 and refreshes the label. The More and Less handlers only change the amount and
 * relabel. Add XP walks the amount through GameProgressManager, CardUnlockManager and
 * AchievementManager, then refreshes the top bar's progress bar.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CheatsScreen : ScreenBase
{
	private const int XP_INCREMENT_STEP = 50;

	private UILabel mXPValueLabel;
	private int mXPIncrement;

	#region ScreenBase implementation

	public CheatsScreen ()
	{
	}

	protected override void Awake ()
	{
		base.Awake ();
		// GameObject.Find searches the whole scene by name, so an object named "XP" with a UILabel
		// must exist when Awake runs, or this line throws.
		mXPValueLabel = GameObject.Find ("XP").GetComponent<UILabel> ();
		mXPIncrement  = 100;
		IsPopup		  = false;
	}
	
	public override void Open ()
	{
		base.Open ();
		// Each opening starts again at 100, whatever amount was set last time.
		mXPIncrement	= 100;

		UpdateXPLabel ();
		TopBar.Instance.UpdateTopBar(this, "OptionsScreen", "CheatsScreen", true, false, true, false, true, false);
	}

	#endregion

	private void UpdateXPLabel()
	{
		mXPValueLabel.text = "Add " + mXPIncrement + " XP";
	}

	public void OnMoreXPButtonPressed(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

		mXPIncrement += XP_INCREMENT_STEP;
		
		UpdateXPLabel ();
	}
	
	public void OnLessXPButtonPressed(GameObject _sender)
	{
		// The sound is chosen before subtracting, so pressing at 0 plays "cancel" and the clamp
		// below keeps the amount at 0.
		AudioController.Play((mXPIncrement > 0)? "confirm" : "cancel", AudioHolder.AudioHolderTransform);

		mXPIncrement -= XP_INCREMENT_STEP;
		// For example 0 - 50 = -50, which is clamped back to 0.
		if (mXPIncrement < 0) {
			mXPIncrement = 0;
		}
		
		UpdateXPLabel ();
	}

	public void OnAddXPButtonPressed(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

		GameProgressManager.Instance.CurrentTutorialProgress.IngameTutorialFinished = true;
		GameProgressManager.Instance.CurrentTutorialProgress.MenuTutorialFinished = true;
		uint newLevel 	= 0;
		uint oldExp 	= 0;
		bool isLevelUp = false;
		// XP is granted one point per pass so that every level threshold and every crossing of a
		// multiple of 100 is handled separately; for example 100 passes starting at 150 exp cross
		// 200 exactly once.
		for (int i = 0; i < mXPIncrement; i++) {
			isLevelUp = false;
			oldExp = GameProgressManager.Instance.PlayerExp;
			if (GameProgressManager.Instance.TryLevelUp (1, out newLevel)) {
				AudioController.Play("levelup", AudioHolder.AudioHolderTransform);
				CardUnlockManager.Instance.TryUnlockCard ((int)newLevel, true);
				isLevelUp = true;
			}
			// Integer division here: oldExp is the exp before this step, so this fires each time exp
			// crosses a multiple of 100, e.g. 199 to 200.
			if(Mathf.FloorToInt(oldExp/100) < Mathf.FloorToInt(GameProgressManager.Instance.PlayerExp/100)){
				// On a level-up pass newLevel is already one higher, so subtracting 1 gives the
				// level the player had before this point; otherwise TryLevelUp returned the
				// unchanged level.
				if(isLevelUp){
					CardUnlockManager.Instance.TryUnlockCard((int)newLevel - 1, false);
                }else{
					CardUnlockManager.Instance.TryUnlockCard((int)newLevel, false);
                }
                AchievementManager.Instance.RegisterAchievement(AchievementType.AllPacenotes, (float)GameProgressManager.Instance.GetUnlockedCardIds().Length / Data.CardsDatabase.Cards.Length);
            }
		}
		// The ratio is clamped to 0..1 against the exp that the progress database gives for
		// GetLevelSlotUnlock(6) minus one.
		AchievementManager.Instance.RegisterAchievement(AchievementType.UnlockAllCardSlots, Mathf.Clamp01((float)GameProgressManager.Instance.PlayerExp / Data.PlayerProgressSteps.GetPlayerExp((uint)(Data.PlayerProgressSteps.GetLevelSlotUnlock(6) -1))));
		TopBar.Instance.UpdateProgressBar ();
		// Achievements registered inside the loop are submitted once here.
		AchievementManager.Instance.SubmitCachedAchievements ();
	}

    private void OnUnlockAllCardsButtonPressed(GameObject _sender) {
        CardUnlockManager.Instance.UnlockAllCards();
        // Achievement UnlockAllPacenotes
        AchievementManager.Instance.RegisterAchievement(AchievementType.AllPacenotes, (float)GameProgressManager.Instance.GetUnlockedCardIds().Length / Data.CardsDatabase.Cards.Length);
    }

	public void ReInitSavegame(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

		// Only the in-memory data is rebuilt; nothing here writes the save file.
		GameProgressManager.Instance.InitializeDefaults ();
		TopBar.Instance.UpdateProgressBar ();
	}

	public override void HandleAndroidBackButton ()
	{
		TopBar.Instance.OnReturn (gameObject);
	}
}
