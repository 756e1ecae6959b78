/*
 * A reusable popup with a message, a confirm button and an optional cancel button, each set by a
 * localization tag through Init. Clicks are reported through the Confirmed and Canceled events.
 * They fire at once, or, when CallAfterClose is set, only from Close. Init resets CallAfterClose
 * to false, so a caller who wants the deferred mode must set it after Init. Buttons are widened to
 * fit the longer caption.
 */
using System;
using UnityEngine;

public class MessageScreen : ScreenBase
{
    public event EventHandler<EventArgs> Confirmed;
    public event EventHandler<EventArgs> Canceled;

    /// <summary>
    /// When true, a click only records which button was used, and the matching event is raised from
    /// Close after base.Close has run.
    /// </summary>
    public bool CallAfterClose { get; set; }

    private const float BUTTON_TEXT_OFFSET = 35f;


    private const string DEFAULT_CONFIRM_CAPTION = "MENU_MESSAGE_Confirm";
    private const string DEFAULT_CANCEL_CAPTION = "MENU_MESSAGE_Cancel";

    private Transform mButtonCancel;
    private Transform mButtonConfirm;
    private UILocaLabel mLabelCancel;
    private UILocaLabel mLabelConfirm;
    private UILocaLabel mLabelMessage;

    //Positions
    private Vector3 mCancelPos;
    private Vector3 mConfirmPos;

    /// <summary>
    /// Records the clicked button in deferred mode. False means cancel, which is also what Close
    /// reports when neither button was clicked.
    /// </summary>
    private bool mConfirmedClicked = false;

    protected override void Awake()
    {
        base.Awake();
        this.IsPopup = true;

        // The buttons and the message label are looked up under the parent of the first
        // UIExtButton found among the children.
        Transform parent = this.GetComponentInChildren<UIExtButton>().transform.parent;

        this.mButtonCancel = parent.FindChild("ButtonCancel");
        this.mButtonConfirm = parent.FindChild("ButtonConfirm");
        this.mLabelCancel = mButtonCancel.GetComponentInChildren<UILocaLabel>();
        this.mLabelConfirm = mButtonConfirm.GetComponentInChildren<UILocaLabel>();
        this.mLabelMessage = parent.FindChild("LabelMessage").GetComponent<UILocaLabel>();

        // Original button positions, restored by a later Init that shows both buttons after a
        // single-button layout moved the confirm button.
        this.mCancelPos = this.mButtonCancel.localPosition;
        this.mConfirmPos = this.mButtonConfirm.localPosition;
    }

    public void Init(string _message)
    {
        Init(_message, DEFAULT_CONFIRM_CAPTION, DEFAULT_CANCEL_CAPTION, false);
    }

    public void Init(string _message, bool cancelable)
    {
        Init(_message, DEFAULT_CONFIRM_CAPTION, DEFAULT_CANCEL_CAPTION, cancelable);
    }

    public void Init(string _message, string _confirm)
    {
        Init(_message, _confirm, DEFAULT_CANCEL_CAPTION, false);
    }

    public void Init(string _message, string _confirm, bool _cancelable)
    {
        Init(_message, _confirm, DEFAULT_CANCEL_CAPTION, _cancelable);
    }

    /// <summary>
    /// Unlike the other overloads that take no flag, this one is cancelable, because a cancel
    /// caption is supplied.
    /// </summary>
    public void Init(string _message, string _confirm, string _cancel)
    {
        Init(_message, _confirm, _cancel, true);
    }

    private void Init(string _message, string _confirm, string _cancel, bool _cancelable)
    {
        this.mLabelMessage.locaTag = _message;
        this.mLabelConfirm.locaTag = _confirm;
        this.mLabelCancel.locaTag = _cancel;

        // Clears the deferred mode and the click record left over from any earlier use of this
        // screen.
        this.CallAfterClose = false;
        this.mConfirmedClicked = false;

        if (_cancelable)
        {
            this.mButtonCancel.localPosition = this.mCancelPos;
            this.mButtonConfirm.localPosition = this.mConfirmPos;
        }
        else
        {
            // Without cancel, the confirm button is centered at x = 0 and the cancel button is
            // deactivated.
            var newPos = this.mButtonConfirm.localPosition;
            newPos.x = 0;
            this.mButtonConfirm.localPosition = newPos;

            this.mButtonCancel.gameObject.SetActiveRecursively(false);
        }

        // The labels are refreshed after their tags change, so RescaleButtons measures the new
        // caption text.
        this.mLabelConfirm.OnUpdate();
        this.mLabelCancel.OnUpdate();

        RescaleButtons(_cancelable);
    }

    public override void Close()
    {
        base.Close();

        // In deferred mode a close raises exactly one event: Confirmed if confirm was clicked,
        // otherwise Canceled, even when no button was clicked.
        if (CallAfterClose)
        {
            if (mConfirmedClicked)
            {
                if (Confirmed != null)
                {
                    this.Confirmed(this, EventArgs.Empty);
                }
            }
            else if (Canceled != null)
            {
                this.Canceled(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Exits without raising an event here; in deferred mode, Close reports it as a cancel.
    /// </summary>
    private void OnExit(GameObject _sender)
    {
        this.ExitScreen();
    }

    private void OnCancel(object _sender)
    {
        AudioController.Play("cancel", AudioHolder.AudioHolderTransform);

        // In immediate mode the event fires before the exit; in deferred mode the choice is only
        // recorded.
        if (!CallAfterClose)
        {
            if (this.Canceled != null)
            {
                this.Canceled(this, EventArgs.Empty);
            }
        }
        else
        {
            mConfirmedClicked = false;
        }

        this.ExitScreen();
    }

    private void OnConfirm(object _sender)
    {
        AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

        if (!CallAfterClose)
        {
            if (this.Confirmed != null)
            {
                this.Confirmed(this, EventArgs.Empty);
            }
        }
        else
        {
            mConfirmedClicked = true;
        }

        this.ExitScreen();
    }

    private void RescaleButtons(bool _cancelToo)
    {
        // Each button gets the wider of its caption width and 230, plus 35 on each side. A
        // 180-wide caption gives 230 + 70 = 300; a 260-wide one gives 330.
        const int BUTTON_WIDTH = 230;

        if (_cancelToo)
        {
            //Set scales
            UISlicedSprite slicedConfirm = mButtonConfirm.GetComponentInChildren<UISlicedSprite>();
            // get text bounds
            Vector2 textBoundsConfirm = NGUIHelper.GetTextsize(mLabelConfirm);
            
            UISlicedSprite slicedCancel = mButtonCancel.GetComponentInChildren<UISlicedSprite>();
            // get textwidth
            Vector2 textBoundsCancel = NGUIHelper.GetTextsize(mLabelCancel);

            // With both buttons shown, both take the width of the longer caption, so they stay the
            // same size.
            Vector2 biggerVector = (textBoundsConfirm.x > textBoundsCancel.x) ? textBoundsConfirm : textBoundsCancel;

            if (biggerVector.x < BUTTON_WIDTH)
            {
                biggerVector.x = BUTTON_WIDTH;
            }

            // Set buttons
            Vector3 temp = slicedConfirm.transform.localScale;
            temp.x = biggerVector.x + BUTTON_TEXT_OFFSET + BUTTON_TEXT_OFFSET;
            slicedConfirm.transform.localScale = temp;

            temp = slicedCancel.transform.localScale;
            temp.x = biggerVector.x + BUTTON_TEXT_OFFSET + BUTTON_TEXT_OFFSET;
            slicedCancel.transform.localScale = temp;
        }
        else
        {
            //Set scales
            UISlicedSprite slicedConfirm = mButtonConfirm.GetComponentInChildren<UISlicedSprite>();
            // get text bounds
            Vector2 textBoundsConfirm = NGUIHelper.GetTextsize(mLabelConfirm);

            if (textBoundsConfirm.x < BUTTON_WIDTH)
            {
                textBoundsConfirm.x = BUTTON_WIDTH;
            }
            
            // Set buttons
            Vector3 temp = slicedConfirm.transform.localScale;
            temp.x = textBoundsConfirm.x + BUTTON_TEXT_OFFSET + BUTTON_TEXT_OFFSET;
            slicedConfirm.transform.localScale = temp;
        }
    }
}
