// Stand-in for NGUI 2.x input and scrolling: UICamera (with the host's touch entry points), UIEventListener, IgnoreTimeScale, UISlider, UIDraggablePanel, UIDragPanelContents, SpringPanel, UIGrid.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the UI camera. NGUI turns fingers into messages to the touched object; here the host calls
/// Press / Release / Drag / Drop with the object it means, and the same messages are sent.
/// </summary>
public class UICamera : MonoBehaviour
{
    public static RaycastHit lastHit;
    public static int currentTouchID = -1;
    static GameObject sHighlighted;

    static UICamera() { PlayerLoop.ResetActions.Add(() => { lastHit = new RaycastHit(); currentTouchID = -1; sHighlighted = null; }); }

    public static bool IsHighlighted(GameObject go) { return go != null && sHighlighted == go; }

    /// <summary>A finger goes down on go: lastHit = go's collider, OnPress(true).</summary>
    public static void Press(GameObject go)
    {
        SetHit(go);
        currentTouchID = 0;
        sHighlighted = go;
        Notify(go, "OnPress", true);
    }

    /// <summary>The finger comes up from go: OnPress(false), then OnClick if it counts as a click.</summary>
    public static void Release(GameObject go, bool click)
    {
        currentTouchID = 0;
        Notify(go, "OnPress", false);
        if (click && go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        if (sHighlighted == go) sHighlighted = null;
    }

    /// <summary>The pressed finger moves by delta screen pixels over go: OnDrag(delta).</summary>
    public static void Drag(GameObject go, Vector2 delta)
    {
        currentTouchID = 0;
        Notify(go, "OnDrag", delta);
    }

    /// <summary>A dragged object is let go over onto: lastHit = onto, OnDrop(dragged) to onto.</summary>
    public static void Drop(GameObject dragged, GameObject onto)
    {
        SetHit(onto);
        Notify(onto, "OnDrop", dragged);
    }

    static void SetHit(GameObject go)
    {
        RaycastHit hit = new RaycastHit();
        hit.collider = go != null ? go.collider : null;
        if (go != null) hit.point = go.transform.position;
        lastHit = hit;
    }

    static void Notify(GameObject go, string msg, object arg)
    {
        if (go != null) go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void StringDelegate(GameObject go, string text);
    public StringDelegate onInput;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }

    void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }
}

/// <summary>Base of NGUI parts that move in real time whatever Time.timeScale is.</summary>
public class IgnoreTimeScale : MonoBehaviour
{
    float mLast = -1f;

    protected void OnEnable() { mLast = -1f; }

    /// <summary>Real seconds since this part last asked (0 the first time).</summary>
    protected float UpdateRealTimeDelta()
    {
        float now = Time.realtimeSinceStartup;
        float d = mLast < 0f ? 0f : Mathf.Max(0f, now - mLast);
        mLast = now;
        return d;
    }
}

/// <summary>A 0..1 value; every change is sent as functionName(float) to eventReceiver.</summary>
public class UISlider : IgnoreTimeScale
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    /// <summary>Length of the bar in the slider's local units: a drag across it goes from 0 to 1.</summary>
    public Vector2 fullSize = new Vector2(100f, 20f);
    [SerializeField] float rawValue = 1f;

    public float sliderValue { get { return rawValue; } set { Set(value); } }

    void Set(float v)
    {
        v = Mathf.Clamp01(v);
        if (v == rawValue) return;
        rawValue = v;
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled || fullSize.x == 0f) return;
        Set(rawValue + NGUITools.ScreenDeltaToLocal(transform, delta).x / fullSize.x);
    }
}

/// <summary>Scrolls its panel when its contents are dragged, keeping the clip window where it is.</summary>
public class UIDraggablePanel : IgnoreTimeScale
{
    public delegate void OnDragFinished();
    public OnDragFinished onDragFinished;
    /// <summary>Which axes a drag moves (0 = locked).</summary>
    public Vector3 scale = Vector3.one;
    public float momentumAmount = 35f;
    public Vector3 currentMomentum = Vector3.zero;

    UIPanel mPanel;
    bool mPressed, mStartKnown;
    Vector3 mStartPos;
    Vector4 mStartClip;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    void Awake() { Remember(); }

    void Remember()
    {
        if (mStartKnown) return;
        mStartKnown = true;
        mStartPos = transform.localPosition;
        if (panel != null) mStartClip = panel.clipRange;
    }

    /// <summary>Moves the panel by relative (its local units) and the clip window back by the same, so the window stays put.</summary>
    public void MoveRelative(Vector3 relative)
    {
        Remember();
        transform.localPosition += relative;
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            cr.x -= relative.x;
            cr.y -= relative.y;
            panel.clipRange = cr;
        }
    }

    /// <summary>Back to where the panel started, momentum and spring stopped.</summary>
    public void ResetPosition()
    {
        Remember();
        DisableSpring();
        currentMomentum = Vector3.zero;
        transform.localPosition = mStartPos;
        if (panel != null) panel.clipRange = mStartClip;
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    /// <summary>Called by UIDragPanelContents on press and release; a release calls onDragFinished.</summary>
    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.active) return;
        mPressed = pressed;
        if (pressed)
        {
            currentMomentum = Vector3.zero;
            DisableSpring();
            UpdateRealTimeDelta();
        }
        else if (onDragFinished != null) onDragFinished();
    }

    /// <summary>Called by UIDragPanelContents with the finger's movement in screen pixels.</summary>
    public void Drag(Vector2 delta)
    {
        if (!enabled || !gameObject.active) return;
        Transform parent = transform.parent != null ? transform.parent : transform;
        Vector3 offset = Vector3.Scale(NGUITools.ScreenDeltaToLocal(parent, delta), scale);
        MoveRelative(offset);
        // Momentum is in world units, as centring code compares it with world positions.
        currentMomentum = Vector3.Lerp(currentMomentum, (parent.TransformPoint(offset) - parent.position) * (momentumAmount * 0.02f), 0.5f);
    }

    /// <summary>After release the remaining momentum carries the panel on and dies away.</summary>
    internal override void EngineUpdate()
    {
        float dt = UpdateRealTimeDelta();
        if (mPressed || currentMomentum == Vector3.zero) return;
        if (currentMomentum.sqrMagnitude < 0.0001f) { currentMomentum = Vector3.zero; return; }
        Vector3 step = currentMomentum * Mathf.Min(1f, 9f * dt);
        currentMomentum -= step;
        Transform parent = transform.parent != null ? transform.parent : transform;
        MoveRelative(parent.InverseTransformPoint(parent.position + step));
    }
}

/// <summary>Passes presses and drags on a content item to its draggable panel.</summary>
public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;

    void Start() { if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject); }

    void OnPress(bool pressed) { if (enabled && draggablePanel != null) draggablePanel.Press(pressed); }

    void OnDrag(Vector2 delta) { if (enabled && draggablePanel != null) draggablePanel.Drag(delta); }
}

/// <summary>Springs a panel's local position to a target (moving its clip window back like MoveRelative), then calls onFinished and switches itself off.</summary>
public class SpringPanel : IgnoreTimeScale
{
    public delegate void OnFinished();
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    internal override void EngineUpdate()
    {
        float dt = UpdateRealTimeDelta();
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * dt));
        bool done = (after - target).sqrMagnitude < 0.0001f;
        if (done) after = target;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null)
        {
            Vector4 cr = p.clipRange;
            cr.x -= after.x - before.x;
            cr.y -= after.y - before.y;
            p.clipRange = cr;
        }
        transform.localPosition = after;
        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }
}

/// <summary>Lays its active children out by name in a row, cellWidth apart (no view sets a second line).</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    void Start() { Reposition(); }

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform c = transform.GetChild(i);
            if (c.gameObject.active) list.Add(c);
        }
        list.Sort((a, b) => a.name.CompareTo(b.name));
        int x = 0;
        foreach (Transform t in list)
        {
            t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
        }
    }
}
