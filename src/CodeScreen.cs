/*
 * Runs a popup where the player types a code to unlock a card. The unlock button's callback only
 * raises the mUnlock flag, and the next UpdateScreen calls Unlock. Unlock uppercases the code,
 * cuts it to six characters and passes it to CardUnlockManager. On success it registers
 * achievements, reports the code to the analytics tracker and plays the unlock animation on mCard.
 * On a wrong or already used code it plays a sound and shows a red message. Open has to build
 * mCard through ChangeCard before UpdateScreen touches it.
 */
using UnityEngine;
using DC.Sys;
using DC.Pb;

public class CodeScreen : ScreenBase {
    private const string MESSAGE_WRONG_CODE = "MENU_CODE_WrongCode";
    private const string MESSAGE_NO_CODE_YET = "MENU_CODE_CardLabel";
    private const string MESSAGE_ALREADY_UNLOCKED = "MENU_CODE_AlreadyUnlocked";

    UILabel mCode;
    string mEmptyCode;

    UILocaLabel mMessage;
    UISlicedSprite mBorder;

    GameObject mCardParent;
    UIMenuCard mCard;

    bool mUnlock;

    UILocaLabel mLocaLabelUnlockButton;
    UISprite mSpriteArrowUnlockButton;

    GameObject mRallyTheWorldButton;

    protected override void Awake() {
        base.Awake();

        IsPopup = true;
        
        mCode = transform.FindChild("Panel/AnchorCenter/Input/Label").GetComponent<UILabel>();
        // Stores the input label's starting text, which every ChangeCard writes back to clear the
        // field.
        mEmptyCode = mCode.text;

        mCardParent = transform.FindChild("Panel/AnchorCenter/MenuCardBig").gameObject;
        mMessage = mCardParent.transform.FindChild("EmptyLabel").GetComponent<UILocaLabel>();
        mBorder = mCardParent.transform.FindChild("EmptyBorder").GetComponent<UISlicedSprite>();

        mLocaLabelUnlockButton = transform.FindChild("Panel/AnchorCenter/ButtonUnlock/LocaLabel").GetComponent<UILocaLabel>();
        mSpriteArrowUnlockButton = transform.FindChild("Panel/AnchorCenter/ButtonUnlock/SpriteArrow").GetComponent<UISprite>();
        // Places the arrow 100 units to the right of the label's scaled width. For example, a
        // scale of 1 and a relative width of 180 give x = 280. Open repeats this calculation on
        // every opening.
        Vector2 locaLabelSize = new Vector2(mLocaLabelUnlockButton.cachedTransform.localScale.x * mLocaLabelUnlockButton.relativeSize.x, mLocaLabelUnlockButton.cachedTransform.localScale.y * mLocaLabelUnlockButton.relativeSize.y);
        Vector3 spriteArrowPosition = mSpriteArrowUnlockButton.transform.localPosition;
        spriteArrowPosition.x = locaLabelSize.x + 100;
        mSpriteArrowUnlockButton.transform.localPosition = spriteArrowPosition;

        // Each input event uppercases the whole label text, so the field always displays capitals.
        UIEventListener.Get(transform.FindChild("Panel/AnchorCenter/Input").gameObject).onInput += CodeToUpper;

        mRallyTheWorldButton = transform.Find("Panel/AnchorCenter/RallyTheWorld").gameObject;
    }

    public override void Open() {
        base.Open();

        // Drops any unlock request still pending from an earlier opening.
        mUnlock = false;
        ChangeCard(MESSAGE_NO_CODE_YET, Props.COLOR_FONT_WHITE);

        Vector2 locaLabelSize = new Vector2(mLocaLabelUnlockButton.cachedTransform.localScale.x * mLocaLabelUnlockButton.relativeSize.x, mLocaLabelUnlockButton.cachedTransform.localScale.y * mLocaLabelUnlockButton.relativeSize.y);
        Vector3 spriteArrowPosition = mSpriteArrowUnlockButton.transform.localPosition;
        spriteArrowPosition.x = locaLabelSize.x + 100;
        mSpriteArrowUnlockButton.transform.localPosition = spriteArrowPosition;
    }

    public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen) {
        base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);

        // The attempt runs here, not in the button callback. The flag is cleared afterwards, so
        // one press produces one attempt.
        if (mUnlock) {
            Unlock();
            mUnlock = false;
        }

        // Depends on mCard, which ChangeCard creates during Open.
        mCard.UpdateParticles();
    }

    void ChangeCard(string _message, Color _color) {
        mCardParent.SetActiveRecursively(true);
        // Each call replaces the previous card with a new hidden card using id 0.
        mCard = new UIMenuCard(mCardParent, 0, UIMenuCard.UIMenuCardType.BigCardHiddenWithBackground);
        mCode.text = mEmptyCode;

        mMessage.locaTag = _message;
        mMessage.color = _color;
        mBorder.color = _color;
    }

    /// <summary>
    /// Resets the input text and sets the border to white. It keeps the current mCard, and Unlock
    /// then plays the animation on that card.
    /// </summary>
    void ChangeCard(int _cardID) {
        mCode.text = mEmptyCode;

        mBorder.color = Props.COLOR_FONT_WHITE;
    }

    void CodeToUpper(GameObject _sender, string _text) {
        mCode.text = mCode.text.ToUpper();
    }

    void Unlock() {
        int cardID = -1;
        string code = mCode.text.ToUpper();
        // Only the first six characters are checked, so "abcdefgh" becomes "ABCDEF".
        if(code.Length > 6) {
            code = code.Substring(0, 6);
        }

        switch(CardUnlockManager.Instance.TryUnlockCard(code, out cardID)) {
            case CardUnlockResult.SuccessfullyUnlocked:
                AchievementManager.Instance.RegisterAchievement(AchievementType.UnlockPacenoteUsingCode, 1.0f);
                // Passes the completion fraction, unlocked cards divided by cards in the database.
                // For example, 12 of 48 gives 0.25.
                AchievementManager.Instance.RegisterAchievement(AchievementType.AllPacenotes, (float)GameProgressManager.Instance.GetUnlockedCardIds().Length / Data.CardsDatabase.Cards.Length);
                
                ChangeCard(cardID);
                FlurryEventTracker.Instance.SendExchangeCode(code);
                mCard.PlayUnlock(cardID);
                break;
            case CardUnlockResult.NotFound:
                AudioController.Play("card_activate_energylow", AudioHolder.AudioHolderTransform);
                ChangeCard(MESSAGE_WRONG_CODE, Props.COLOR_FONT_RED);
                break;
            case CardUnlockResult.AlreadyUnlocked:
                AudioController.Play("card_activate_energylow", AudioHolder.AudioHolderTransform);
                ChangeCard(MESSAGE_ALREADY_UNLOCKED, Props.COLOR_FONT_RED);
                break;
            // Any other result leaves the screen unchanged.
            default:
                break;
        }
    }

    void OnExit(UnityEngine.GameObject _sender) {
        ExitScreen();
    }

    void OnClose(object _sender) {
        // Submits the achievements cached so far, including those registered by Unlock.
        AchievementManager.Instance.SubmitCachedAchievements();

        AudioController.Play("cancel", AudioHolder.AudioHolderTransform);
        ExitScreen();
    }

    void OnUnlock(object _sender) {
        mUnlock = true;
    }

    public void OnRallyTheWorldPressed(GameObject _sender) {
        // The frame sprite shows only while the button is held down.
        _sender.transform.Find("SlicedFrame").GetComponent<UISlicedSprite>().enabled = _sender.GetComponent<UIExtButton>().Pressed;
    }

    public void OnRallyTheWorldClicked(GameObject _sender) {
        FlurryEventTracker.Instance.SendLinkClick();
        Application.OpenURL("http://www.partner-site.example/");
    }

    /// <summary>
    /// The back button behaves like the close button: it submits achievements, plays the cancel
    /// sound and exits.
    /// </summary>
    public override void HandleAndroidBackButton() {
        OnClose(this);
    }    
}
