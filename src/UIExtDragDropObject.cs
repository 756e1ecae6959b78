/*
 * Drags a widget and reports the steps by SendMessage to a receiver found as in a ScreenBase or
 * TopBar ancestor's Client, else this GameObject. A press stores the start position, sets
 * mDragStarted and raises every child UIWidget's depth by 100. The first drag then flattens z,
 * disables the collider and sends onDragStartedFuncName, and later drags move the object. A
 * release lowers the depths again, re-enables the collider and sends onObjectDroppedFuncName,
 * while something dropped onto this object sends onDropFuncName. CancelDrag puts the object back
 * at the stored position.
 */
using UnityEngine;

public class UIExtDragDropObject : MonoBehaviour
{
    public bool Enabled { get; set; }
    public bool AllowDrag { get; set; }
    public bool Dragging { get { return mIsDragging; } }
    protected GameObject target;

    private bool mIsDragging;
    private Transform mTrans;
    private Vector3 mOrigPos;
    private bool mDragStarted;

    public string onDragStartedFuncName = string.Empty;
    public string onObjectDroppedFuncName = string.Empty;
    public string onDropFuncName = string.Empty;

    #region Unity events
    private void Awake()
    {
        mTrans = transform;
        this.Enabled = true;
        this.AllowDrag = true;
        this.mDragStarted = false;
    }

    protected void Start()
    {
        Transform t = mTrans;
        while (t != null)
        {
            ScreenBase sb = t.GetComponent<ScreenBase>();
            if (sb != null)
            {
                target = sb.Client;
                break;
            }
            t = t.parent;
        }
        if (target == null)
        {
            t = transform;
            while (t != null)
            {
                TopBar topBar = t.GetComponent<TopBar>();
                if (topBar != null)
                {
                    target = topBar.Client;
                    break;
                }
                t = t.parent;
            }
        }
        this.mDragStarted = false;
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Only the position and depths are restored; the collider stays disabled until the following
    /// release calls Drop.
    /// </summary>
    public void CancelDrag()
    {
        mTrans.localPosition = mOrigPos;
        // The release after a cancel no longer lowers the depths raised at the press, so this does.
        if (mDragStarted)
            foreach (UIWidget wgt in transform.GetComponentsInChildren<UIWidget>()) wgt.depth -= 100;
        mDragStarted = false;
    }
    #endregion

    #region NGUI events
    private void OnDrag(Vector2 delta)
    {
        delta /= ResManager.ScaleVirtualToScreenRes;

        // A drag needs a press to have set mDragStarted; touch IDs of -2 and below, which NGUI
        // uses for right and middle mouse buttons, never drag.
        if (this.Enabled && this.AllowDrag && this.mDragStarted && UICamera.currentTouchID > -2)
        {
            // The first drag event only sets up the drag and its delta is not applied; later ones
            // add the scaled delta, so a scale of 2 turns (10, 4) into (5, 2).
            if (!mIsDragging)
            {
                mIsDragging = true;
                Vector3 pos = mTrans.localPosition;
                pos.z = 0.0f;
                mTrans.localPosition = pos;
                // With its collider off, this object cannot be the hit under the pointer while it
                // is carried.
                Collider col = collider;
                if (col != null) col.enabled = false;
                this.SendOnDragStarted();
            }
            else mTrans.localPosition += (Vector3)delta;
        }
    }

    private void OnPress(bool isPressed)
    {
        if (this.Enabled && this.AllowDrag)
        {
            if (isPressed)
            {
                mOrigPos = mTrans.localPosition;
                mDragStarted = true;
            }
            if (mDragStarted)
                foreach (UIWidget wgt in transform.GetComponentsInChildren<UIWidget>()) wgt.depth += isPressed ? (100) : (-100);
            mIsDragging = false;
            // Every release while enabled calls Drop, even with no drag or after CancelDrag, so a
            // plain click also sends onObjectDroppedFuncName.
            if (!isPressed)
            {
                Drop();
                mDragStarted = false;
            }
        }
    }
    #endregion

    #region Private methods
    private void Drop()
    {
        Collider col = collider;
        if (col != null) col.enabled = true;
        this.mDragStarted = false;
        this.SendOnObjectDropped();
    }

    private void OnDrop(GameObject go)
    {
        if (Enabled)
        {
            this.SendOnDrop();
        }
    }
    #endregion

    #region Protected methods
    protected void SendOnDragStarted()
    {
        if (!gameObject.active || string.IsNullOrEmpty(onDragStartedFuncName))
            return;
        if (target == null) target = gameObject;
        target.SendMessage(onDragStartedFuncName, gameObject, SendMessageOptions.RequireReceiver);
    }

    protected void SendOnObjectDropped()
    {
        if (!gameObject.active || string.IsNullOrEmpty(onObjectDroppedFuncName))
            return;
        if (target == null) target = gameObject;
        target.SendMessage(onObjectDroppedFuncName, gameObject, SendMessageOptions.RequireReceiver);
    }

    protected void SendOnDrop()
    {
        if (!gameObject.active || string.IsNullOrEmpty(onDropFuncName))
            return;
        if (target == null) target = gameObject;
        target.SendMessage(onDropFuncName, gameObject, SendMessageOptions.RequireReceiver);
    }
    #endregion
}
