/*
 * A button that flips Toggled when a press is released while still Inside, swapping its sprite
 * between the pressed and normal sprites. SetToggled sets the state from code without a press.
 */
using UnityEngine;

public class UIToggleButtonScreenMessage : UIExtButton
{
    public bool Toggled { get; private set; }

    public void SetToggled(bool _toggled, bool _sendEvent)
    {
        // Does nothing when the state is unchanged, so no sprite swap or release event happens.
        if (Toggled != _toggled)
        {
            Toggled = _toggled;
            
            // change sprite
            if (targetSprite != null)
            {
                targetSprite.spriteName = Toggled ? pressedSprite : normalSprite;
                targetSprite.MakePixelPerfect();
            }

            // With Inside cleared, a release that follows takes the plain Send path instead of
            // toggling again.
            Inside = false;
            
            if (_sendEvent)
            {
                SendRelease();
            }
        }
    }

    
    protected override void OnPress(bool _pressed)
    {
        if (enabled)
        {
            Pressed = _pressed;
            
            // A press sends once; a release toggles and sends both events only if still Inside,
            // otherwise it sends only the plain event.
            if(_pressed)
            {
                Inside = true;
                Send();
            }
            else
            {
                if (Inside)
                {
                    Toggled = !Toggled;
                    
                    // change sprite
                    if (targetSprite != null)
                    {
                        targetSprite.spriteName = Toggled ? pressedSprite : normalSprite;
                        targetSprite.MakePixelPerfect();
                    }

                    Inside = false;
                    Send();
                    SendRelease();
                }
                else
                {
					Send();
                }
            }
        }
    }
}
