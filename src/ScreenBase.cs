/*
 * Base behaviour for a UI screen that slides, rotates, scales, fades or plays clips between an on
 * pose and an off pose, driven by ScreenManager. Awake collects the anchors, widgets, colliders
 * and animations under the screen's object, and later transitions and input toggling act on those
 * lists. Open sets TransitionPosition to 1 (fully off). Each frame the manager calls UpdateScreen,
 * which moves that position towards 0 or 1 through UpdateTransitionPosition and applies the pose
 * in AnimateTransition. Input is turned on only once the screen is Active and no screen above it
 * holds focus. ExitScreen starts the off transition, and at its end the screen asks the manager to
 * remove it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chooses how AnimateTransition poses the screen. None, FadeBlack and Custom leave the transform
/// untouched; ScreenManager reads FadeBlack to draw its black overlay.
/// </summary>
public enum TransitionType
{
    None,
    FadeBlack,
    Custom,
    Left,
    Right,
    Top,
    Bottom,
    RotateX,
    RotateY,
    RotateXY,
    ScaleXY,
    FadeAlpha,
    Animation
}

public abstract class ScreenBase : MonoBehaviour
{

    #region Properties

    /// <summary>
    /// Clip names looked up on each collected Animation when the Animation transition starts.
    /// </summary>
    public static readonly string TRANSITION_ON_NAME = "TransitionOn";
    public static readonly string TRANSITION_OFF_NAME = "TransitionOff";

    public string Name { get; private set; }
    public GameObject Client { get; private set; }
    public Transform ClientTransform { get; private set; }

    public ScreenState ScreenState
    {
        get;
        protected set;
    }

    public bool IsExiting
    {
        get;
        protected set;
    }

    public bool OtherScreenHasFocus
    {
        get;
        protected set;
    }

    /// <summary>
    /// Reads only the first collected widget, taking all widgets to share one alpha. The setter
    /// writes every widget collected so far, so FadeAlpha also reaches widgets added through
    /// AddUiObject.
    /// </summary>
    protected virtual float WidgetsAlpha
    {
        get
        {
            return mWidgets[0].alpha;
        }

        set 
        {
            foreach (UIWidget widget in mWidgets)
            {
                widget.alpha = value;
            }
        }
    }

    /// <summary>
    /// Like WidgetsAlpha, reads the first collected collider and writes all of them.
    /// </summary>
    public virtual bool InputActive
    {
        get
        {
            return mColliders[0].enabled;
        }

        protected set 
        {
            foreach (Collider collider in mColliders)
            {
                collider.enabled = value;
            }
        }
    }

    /// <summary>
    /// A popup still takes focus from the screens below it, but ScreenManager does not mark them as
    /// covered, so they stay on.
    /// </summary>
    public bool IsPopup;

    /// <summary>
    /// 0 means fully on and 1 fully off; UpdateTransitionPosition clamps it into that range when a
    /// transition ends.
    /// </summary>
    public float TransitionPosition;

    /// <summary>
    /// Seconds per transition; zero or less makes the transition finish in a single update.
    /// </summary>
    public float TransitionOnTime = 0.5f;
    public float TransitionOffTime = 0.5f;
    public TransitionType TransitionOn = TransitionType.Right;
    public TransitionType TransitionOff = TransitionType.Left;

    /// <summary>
    /// Name of a screen for ScreenManager to open once this one closes; Close clears it after use,
    /// so it fires only once.
    /// </summary>
    public string ScreenToOpenOnClose;

    #endregion Properties

    #region Variables

    protected List<UIExtAnchor> mAnchors;
    protected List<UIWidget> mWidgets;
    protected List<Collider> mColliders;
    protected List<Animation> mAnimations;

    #endregion Variables

    #region Startup

    /// <summary>
    /// Sets the state to Disabled, which ScreenManager.OpenScreen requires before it will open the
    /// screen. It then collects the UI components and turns input off. The object is renamed after
    /// its runtime type name.
    /// </summary>
    protected virtual void Awake()
    {
        this.Name = this.GetType().Name;
        this.Client = this.gameObject;
        this.Client.name = this.Name;
        this.ClientTransform = this.Client.transform;
        this.ScreenState = ScreenState.Disabled;
        this.IsExiting = false;
        this.OtherScreenHasFocus = false;

        mAnchors = new List<UIExtAnchor>();
        mWidgets = new List<UIWidget>();
        mColliders = new List<Collider>();
        mAnimations = new List<Animation>();

        // Initial search: components are only collected, not anchored, because Open anchors all of
        // them.
        SearchAllObjects(this.ClientTransform, true, true);
        this.InputActive = false;
    }

    protected virtual void Start()
    {
    }

	/// <summary>
	/// Registers a subtree added at runtime. Its anchors are applied and its colliders take the
	/// screen's current input state.
	/// </summary>
	public void AddUiObject(Transform _t)
	{
	    this.SearchAllObjects(_t, true, false);
	}

	/// <summary>
	/// The subtree leaves the lists before it is destroyed, so later transitions and input changes
	/// do not touch destroyed components.
	/// </summary>
	public void RemoveUiObject(Transform _t)
	{
	    this.SearchAllObjects(_t, false, false);
		Destroy(_t.gameObject);
	}

    /// <summary>
    /// Walks _t and every descendant depth first, adding each component type found to its matching
    /// list, or removing it. On add, localised labels are refreshed and labels are made pixel
    /// perfect.
    /// </summary>
    private void SearchAllObjects(Transform _t, bool _addNotRemove, bool _initialSearch)
    {
        AddNotRemove(mAnchors, _t.GetComponent<UIExtAnchor>(), _addNotRemove);
        AddNotRemove(mWidgets, _t.GetComponent<UIWidget>(), _addNotRemove);
        AddNotRemove(mColliders, _t.GetComponent<Collider>(), _addNotRemove);
        AddNotRemove(mAnimations, _t.GetComponent<Animation>(), _addNotRemove);

        if (_addNotRemove)
        {
            UILocaLabel localLabel = _t.GetComponent<UILocaLabel>();
            if (localLabel != null)
            {
                localLabel.OnUpdate();
            }

            UILabel labelComp = _t.GetComponent<UILabel>();
            if (labelComp != null)
            {
                labelComp.MakePixelPerfect();
            }
        }

        // Objects being removed are neither anchored nor given the screen's input state.
        if (_addNotRemove && !_initialSearch)
        {
            UIExtAnchor anchorComp = _t.GetComponent<UIExtAnchor>();
            if (anchorComp != null)
            {
                anchorComp.AnchorTheObject();
            }

            Collider coliComp = _t.GetComponent<Collider>();
            if (coliComp != null)
            {
                coliComp.enabled = this.InputActive;
            }
        }

        foreach (Transform _child in _t)
        {
            this.SearchAllObjects(_child, _addNotRemove, _initialSearch);
        }
    }

    /// <summary>
    /// Null components are skipped. Adding an element already listed does nothing, and so does
    /// removing one that is not listed, so each list holds each component once.
    /// </summary>
    private static void AddNotRemove<T>(List<T> _list, T _element, bool _addNotRemove)
    {
        if (_element == null)
        {
            return;
        }

        if (_addNotRemove)
        {
            if (_list.Contains(_element))
            {
                return;
            }

            _list.Add(_element);
        }
        else
        {
            if (!_list.Contains(_element))
            {
                return;
            }

            _list.Remove(_element);
        }
    }

    #endregion Startup

    #region Transitioning

    /// <summary>
    /// Activates the screen and re-anchors every collected anchor. It then places the screen at the
    /// fully-off pose and takes one on-step at once, so the first rendered frame already shows the
    /// start of the transition. Input stays off until UpdateScreen reaches Active.
    /// </summary>
    public virtual void Open()
    {
        this.IsExiting = false;

        this.gameObject.SetActiveRecursively(true);

        foreach (UIExtAnchor anchor in mAnchors)
        {
            anchor.AnchorTheObject();
        }

        this.InputActive = false;

        // Start from the fully transitioned-off position
        this.TransitionPosition = 1f;

        // Update the TransitionPosition to whatever we want it to be
        UpdateTransitionPosition(this.TransitionOnTime, -1);
    }

    /// <summary>
    /// Called by ScreenManager.RemoveScreen after the screen has left the manager's list; the
    /// Disabled state lets it be opened again.
    /// </summary>
    public virtual void Close()
    {
        this.gameObject.SetActiveRecursively(false);

        this.ScreenState = ScreenState.Disabled;

        // The follow-up screen goes on top of the manager's stack through OpenScreen.
        if (!string.IsNullOrEmpty(this.ScreenToOpenOnClose))
        {
            ScreenManager.Instance.OpenScreen(this.ScreenToOpenOnClose);
            this.ScreenToOpenOnClose = null;
        }

        this.InputActive = false;
    }

    /// <summary>
    /// Called once per frame by ScreenManager, top screen first. An exiting screen moves towards
    /// off and removes itself when it gets there. A screen covered by a non-popup moves towards off
    /// and ends Hidden. Otherwise the screen moves towards on and becomes Active, with input on
    /// only when no screen above has focus.
    /// </summary>
    public virtual void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen)
    {
        if (this.IsExiting)
        {
            // If the screen is transitioning towards exiting, update transition.
            if (this.ScreenState != ScreenState.TransitionOff)
            {
                this.ScreenState = ScreenState.TransitionOff;

                this.InputActive = false;
            }

            // Update Transition
            if (!UpdateTransitionPosition(this.TransitionOffTime, 1))
            {
                // When the transition finishes, remove the screen.
                ScreenManager.Instance.RemoveScreen(this);
            }
        }
        else if (_coveredByOtherScreen)
        {
            // Input is cut as soon as the screen is covered, before the off transition has moved
            // it.
            if (this.ScreenState == ScreenState.Active || this.ScreenState == ScreenState.TransitionOn)
            {
                this.InputActive = false;
            }

            // Screen is being covered by another screen.
            if (UpdateTransitionPosition(this.TransitionOffTime, 1))
            {
                // Still busy transitioning.
                this.ScreenState = ScreenState.TransitionOff;
            }
            else
            {
                // Transition finished!
                if (this.ScreenState != ScreenState.Hidden)
                {
                    this.ScreenState = ScreenState.Hidden;
                }
            }
        }
        else
        {
            // Read Not Exiting, Not CoveredByOtherScreen => Fade-in towards active.
            if (UpdateTransitionPosition(this.TransitionOnTime, -1))
            {
                // Still busy transitioning.
                this.ScreenState = ScreenState.TransitionOn;
            }
            else
            {
                // Transition finished!
                if (this.ScreenState != ScreenState.Active)
                {
                    this.ScreenState = ScreenState.Active;
                    this.InputActive = !_otherScreenHasFocus;
                }

                // Once Active, input follows focus changes: a popup opening above turns it off,
                // and the popup closing turns it back on.
                if (this.OtherScreenHasFocus != _otherScreenHasFocus)
                {
                    this.InputActive = !_otherScreenHasFocus;
                    this.OtherScreenHasFocus = _otherScreenHasFocus;
                }
            }
        }
    }

    /// <summary>
    /// Updates the transition between on and off.
    /// </summary>
    /// <param name="_transitionTime">Transition time.</param>
    /// <param name="_direction">If set to 1, animate towards off, if set to -1, animate towards on.</param>
    /// <returns><c>true</c>, if not reached transitioned extend, <c>false</c> otherwise.</returns>
    private bool UpdateTransitionPosition(float _transitionTime, int _direction)
    {
        // Worked example: with _transitionTime 0.5 and a 0.02 s frame, delta is 0.04. An on
        // transition starting at 1 then needs 25 updates to reach 0; each returns true except the
        // last, which clamps and returns false.
        float delta;
        if (_transitionTime <= 0f)
        {
            delta = 1f;
        }
        else
        {
            delta = Time.deltaTime / _transitionTime;
        }

        // firstFrame is true while the position still sits at the end it is leaving, i.e. on the
        // first step of a transition; the Animation transition uses it to start clips once.
        bool firstFrame = false;

        if (_direction > 0 && this.TransitionPosition == 0f)
        {
            firstFrame = true;
        }

        if (_direction < 0 && this.TransitionPosition == 1f)
        {
            firstFrame = true;
        }

        float oldPos = this.TransitionPosition;
        this.TransitionPosition += (delta * _direction);

        // Did we reach the end of the transition?
        if ((_direction < 0 && this.TransitionPosition <= 0f) ||
            (_direction > 0 && this.TransitionPosition >= 1f))
        {
            // Clamp transition position.
            this.TransitionPosition = Mathf.Clamp(this.TransitionPosition, 0f, 1f);

            // Once the position is clamped at the end, later calls leave it unchanged, so the
            // final pose is applied only on the step that reached it.
            if (oldPos != this.TransitionPosition)
            {
                AnimateTransition(_direction != 1, firstFrame, true);
            }

            return false;
        }
        else
        {
            AnimateTransition(_direction != 1, firstFrame, false);
            return true;
        }
    }

    /// <summary>
    /// Animation the transition by adjusting some properties.
    /// </summary>
    /// <param name='_transitionOn'>
    /// If true, we're transitioning on, else we're transitioning off.
    /// </param>
    /// <param name="_firstFrame">If set to <c>true</c> first frame.</param>
    /// <param name="_lastFrame">If set to <c>true</c> last frame.</param>
    protected virtual void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
    {
        // Moving towards on uses TransitionOn and moving towards off uses TransitionOff, so a
        // screen can, for instance, enter from the right and leave to the left.
        TransitionType transition = this.TransitionOff;
        if (_transitionOn)
        {
            transition = this.TransitionOn;
        }

        // The linear position is eased first. Every pose below is neutral at 0 (no offset, no
        // rotation, full scale and alpha) and fully away at 1.
        float positionTransitioned = Easing.Quartic.easeInOut(this.TransitionPosition);

        // Adjust some properties to animate transition
        switch (transition)
        {
            case TransitionType.None:
            case TransitionType.FadeBlack:
            case TransitionType.Custom:
                break;
            case TransitionType.Left:
                // At position 1 the screen sits one virtual viewport width to the left, out of
                // view.
                this.ClientTransform.localPosition = new Vector3(-ResManager.VirtualViewPort.width * positionTransitioned, 0f, 0f);
                break;
            case TransitionType.Right:
                this.ClientTransform.localPosition = new Vector3(ResManager.VirtualViewPort.width * positionTransitioned, 0f, 0f);
                break;
            case TransitionType.Top:
                this.ClientTransform.localPosition = new Vector3(0f, ResManager.VirtualViewPort.height * positionTransitioned, 0f);
                break;
            case TransitionType.Bottom:
                this.ClientTransform.localPosition = new Vector3(0f, -ResManager.VirtualViewPort.height * positionTransitioned, 0f);
                break;
            case TransitionType.RotateX:
                this.ClientTransform.localRotation = Quaternion.Euler(90f * positionTransitioned, 0f, 0f);
                break;
            case TransitionType.RotateY:
                this.ClientTransform.localRotation = Quaternion.Euler(0f, 90f * positionTransitioned, 0f);
                break;
            case TransitionType.RotateXY:
                this.ClientTransform.localRotation = Quaternion.Euler(90f * positionTransitioned, 90f * positionTransitioned, 0f);
                break;
            case TransitionType.ScaleXY:
                this.ClientTransform.localScale = new Vector3(1f - positionTransitioned, 1f - positionTransitioned, 1f);
                break;
            case TransitionType.FadeAlpha:
                this.WidgetsAlpha = 1f - positionTransitioned;
                break;
            case TransitionType.Animation:
                // Clips are started only on the first step; the position keeps advancing on its
                // own timer, independent of clip length.
                if (_firstFrame)
                {
                    PlayAllAnimations(_transitionOn);
                }
                break;
        }
    }

    /// <summary>
    /// Plays the on or off clip on each collected Animation that has one. An Animation with a
    /// ScreenAnimationDelay component is instead handed to that component's coroutine, run on this
    /// screen.
    /// </summary>
    protected virtual void PlayAllAnimations(bool _transitionOn)
    {
        string animName = TRANSITION_OFF_NAME;
        if (_transitionOn)
        {
            animName = TRANSITION_ON_NAME;
        }

        foreach (Animation anim in mAnimations)
        {
            ScreenAnimationDelay sad = anim.GetComponent<ScreenAnimationDelay>();
            if (sad != null)
            {
                StartCoroutine(sad.PlayAnimationDelayed(_transitionOn));
            }
            else if (anim[animName])
            {
                anim.Play(animName);
            }
        }
    }

    #endregion Transitioning

    #region OnEvents

    /// <summary>
    /// Called by ScreenManager only on the focused screen when Escape is pressed; empty by default.
    /// </summary>
    public virtual void HandleAndroidBackButton()
    {
    }

    /// <summary>
    /// Called on the focused screen when the Menu key is pressed; empty by default.
    /// </summary>
    public virtual void HandleAndroidMenuButton()
    {
    }

    #endregion OnEvents

    #region Custom Events

    /// <summary>
    /// Tells the ScreenManager that we want the remove ourself.
    /// </summary>
    public virtual void ExitScreen()
    {
        // With no off transition, or a time of zero or less, the screen is removed at once.
        // Otherwise IsExiting makes the following UpdateScreen calls run the off transition.
        if ((this.TransitionOff == TransitionType.None) || (this.TransitionOffTime <= 0f))
        {
            ScreenManager.Instance.RemoveScreen(this);
        }
        else
        {
            this.IsExiting = true;
            this.InputActive = false;
        }
    }

    #endregion Custom Events
}
