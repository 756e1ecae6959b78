/*
 * Opens a popup that shows one big card, card 1000 on every Open, and raises Closed after the base
 * close so other code can react when the popup goes away.
 */
using UnityEngine;
using System;

public class CommandTutorialScreen : ScreenBase {
    GameObject mCardParent;
    UIMenuCard mCard;

    public event EventHandler<EventArgs> Closed;

    protected override void Awake() {
        base.Awake();

        IsPopup = true;

        mCardParent = transform.FindChild("Panel/AnchorRight/LabeledCard/MenuCardBig").gameObject;
    }

    public override void Open() {
        base.Open();

        // The card id is fixed, so each opening shows the same card.
        ChangeCard(1000);
    }

    public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen) {
        base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);

    }

    public override void Close() {
        base.Close();

        // Raises the event only when there are subscribers.
        if (Closed != null) {
            Closed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Reactivates the card parent and replaces mCard with a new big card for the given id. Other
    /// code can call it because it is public.
    /// </summary>
    public void ChangeCard(int _cardID) {
        mCardParent.SetActiveRecursively(true);

        mCard = new UIMenuCard(mCardParent, _cardID, UIMenuCard.UIMenuCardType.BigCard);
    }

    void OnExit(UnityEngine.GameObject _sender) {
        ExitScreen();
    }

    void OnClose(object _sender) {
        AudioController.Play("cancel", AudioHolder.AudioHolderTransform);
        ExitScreen();
    }

    /// <summary>
    /// Does the same as OnClose.
    /// </summary>
    public override void HandleAndroidBackButton() {
        AudioController.Play("cancel", AudioHolder.AudioHolderTransform);
        ExitScreen();
    }
}
