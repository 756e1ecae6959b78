/*
 * Relays NGUI press and hover events as SendMessage calls to a receiver, found by walking up the
 * parents for a ScreenBase and then a TopBar and taking its Client, or else this GameObject. A
 * press swaps targetSprite to pressedSprite and sends functionName; a release restores
 * normalSprite and sends functionName, plus functionReleaseName when Inside is still set. Update
 * ends a press early once UICamera's last hit is another collider, clearing Inside first so no
 * release message goes out.
 */
using UnityEngine;

public class UIExtButton : MonoBehaviour
{
    public bool Pressed { get; protected set; }
    public bool Inside { get; protected set; }
    public bool Hovered { get; protected set; }
    public bool ReleasedInside { get { return !Pressed && !Inside; } }
    public UISprite targetSprite;
    public string normalSprite;
    public string pressedSprite;
    public string functionName = string.Empty;
    public string functionHoverName = string.Empty;
    public string functionReleaseName = string.Empty;
    protected GameObject target;
    
    /// <summary>
    /// These are two separate walks, so a ScreenBase anywhere above wins over a nearer TopBar: a
    /// TopBar on the parent and a ScreenBase on the grandparent gives the ScreenBase's Client.
    /// </summary>
    protected void Start()
    {
        Transform t = transform;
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
        this.Hovered = false;
        this.Inside = false;
        this.Pressed = false;
    }

    protected virtual void OnPress(bool _pressed)
    {
        if (enabled)
        {
            Pressed = _pressed;

            var nextState = _pressed ? pressedSprite : normalSprite;
            // Skipping equal names avoids a needless reassignment and MakePixelPerfect call; a
            // missing targetSprite only skips the swap, and messages still go out.
            if (targetSprite != null && string.Compare(nextState, targetSprite.spriteName) != 0)
            {
                targetSprite.spriteName = nextState;
                targetSprite.MakePixelPerfect();
            }

            if (_pressed)
            {
                Inside = true;
                Send();
            }
            else
            {
                // Here Inside is true only for a normal release; after Update has cut the press
                // short it is false, so only functionName is sent.
                if (Inside)
                {
                    Inside = false;
                    Send();
                    SendRelease();
                }
                else
                    Send();
            }
        }
    }

    protected virtual void OnHover(bool _hover)
    {
        if (enabled)
        {
            Hovered = _hover;

            SendOnHover();
        }
    }

    #region custom fix for NGUI bug

    protected void Update()
    {
        if (Pressed)
        {
            if (UICamera.lastHit.collider != collider)
            {
                Inside = false;
                OnPress(false);
            }
        }
    }
    #endregion

    protected void Send()
    {
        // Inactive objects and empty names send nothing; a target that Start left null becomes
        // this GameObject and stays so for later sends.
        if (!gameObject.active || string.IsNullOrEmpty(functionName))
            return;
        if (target == null) target = gameObject;
        target.SendMessage(functionName, gameObject, SendMessageOptions.RequireReceiver);
    }

    protected void SendRelease()
    {
        if (!gameObject.active || string.IsNullOrEmpty(functionReleaseName))
            return;
        if (target == null) target = gameObject;
        target.SendMessage(functionReleaseName, gameObject, SendMessageOptions.RequireReceiver);
    }

    protected void SendOnHover()
    {
        if (!gameObject.active || string.IsNullOrEmpty(functionHoverName))
            return;
        if (target == null) target = gameObject;
        target.SendMessage(functionHoverName, gameObject, SendMessageOptions.RequireReceiver);
    }
}
