/*
 * Raises OnSwipe once, after a touch is released, if the last drag moved more than the threshold
 * horizontally. OnDrag and OnPress record state, and LateUpdate fires the event.
 */
using UnityEngine;

public class UISwipeDetector : MonoBehaviour
{
    public delegate void OnSwipeDelegate();
    public event OnSwipeDelegate OnSwipe;

    private const float SWIPE_MIN_SQR_SPEED = 13.0f;
    
    [SerializeField]  public UIDraggablePanel m_DraggablePanel;

    private bool      mSwipeStart;
    private bool      mPressed;
    
    private void Awake()
    {
        mPressed = false;
        mSwipeStart = false;
    }

    private void LateUpdate()
    {
        if (mSwipeStart && !mPressed)
        {
            mSwipeStart = false;
            
            if (OnSwipe != null)
            {
                OnSwipe();
            }
        }
    }
    
    private void OnDrag (Vector2 delta)
    {
        // Each drag event overwrites the flag, so only the last delta before release counts; x=20
        // sets it, and a following x=5 clears it.
        mSwipeStart = Mathf.Abs(delta.x) > SWIPE_MIN_SQR_SPEED;
    }

    void OnPress (bool pressed)
    {
        mPressed = pressed;
    }
}
