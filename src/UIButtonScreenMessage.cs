/*
 * When the chosen trigger happens, sends a message named by functionName to the screen or top bar
 * that contains this button, passing the button's object as the argument. Start finds that
 * receiver by walking up the parents, trying ScreenBase first and TopBar second. If neither is
 * found, Send falls back to the button itself.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Screen Message")]
public class UIButtonScreenMessage : MonoBehaviour
{
	public string functionName;
	public Trigger trigger;

	private GameObject target;
	private float mLastClick = 0f;
	private bool mStarted = false;
	private bool mHighlighted = false;

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
		OnPressRelease,
		OnReleaseInside
	}
	
	public bool Pressed { get; private set; }
    public bool Inside { get; private set; }

	/// <summary>
	/// Find the screen or top bar that receives the messages.
	/// </summary>

	void Start()
	{
		mStarted = true;
		
		Transform t = transform;
		
		while (t != null)
		{
			ScreenBase screenBase = t.GetComponent<ScreenBase>();
			if (screenBase != null)
			{
				target = screenBase.Client;
				break;
			}
			else
			{
				t = t.parent;
			}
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
				else
				{
					t = t.parent;
				}
			}
		}
		
		Inside = false;
		Pressed = false;
	}
	
	/// <summary>
	/// Re-reads hover state on re-enabling, but only if the button was highlighted when it was
	/// disabled.
	/// </summary>
	void OnEnable() { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

    void OnHover(bool isOver)
	{
        if (enabled)
		{
            Inside = isOver;
			
            if ((isOver && trigger == Trigger.OnMouseOver) ||
			    (!isOver && trigger == Trigger.OnMouseOut))
			    Send();
			
			mHighlighted = isOver;
        }
    }

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
            // OnPressRelease sends on both press and release and records the state in Pressed.
            // A release already sent when the pointer left is not sent again.
            if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease) || (trigger == Trigger.OnPressRelease && isPressed != Pressed)) 
			{
                Pressed = isPressed;
                Send();
            }
            else if (!isPressed)
            {
                Pressed = false;
            }
		
		    // OnReleaseInside fires only if the pointer was still over the button at release.
		    if (!isPressed && Inside && trigger == Trigger.OnReleaseInside)
		    {
                Send();
                Inside = false;
            }
		}
	}

	void OnClick ()
	{
		if (enabled)
		{
			float time = Time.realtimeSinceStartup;

			// Clicks less than 0.2 s apart count as a double click. For example, clicks at 1.00 s
			// and 1.15 s send once for OnClick and once for OnDoubleClick.
			if (mLastClick + 0.2f > time)
			{
				if (trigger == Trigger.OnDoubleClick)
					Send();
			}
			else if (trigger == Trigger.OnClick)
				Send();

			mLastClick = time;
		}
	}

    void Update()
    {
        // A press whose pointer has left the collider ends here as a release outside, so
        // OnReleaseInside does not fire.
        if (Pressed && (UICamera.lastHit.collider != collider))
        {
            Inside = false;
            OnPress(false);
        }
    }

	/// <summary>
	/// Send out the notification message.
	/// </summary>
    void Send()
	{
		if (!gameObject.active || string.IsNullOrEmpty(functionName))
		{
			return;
		}
		
		if (target == null)
		{
			target = gameObject;
		}
		
		// RequireReceiver makes Unity log an error if no component on the target has the method.
		target.SendMessage(functionName, gameObject, SendMessageOptions.RequireReceiver);
	}
}
