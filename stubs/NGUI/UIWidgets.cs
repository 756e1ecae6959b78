// Stand-in for NGUI 2.x widgets and helpers: UIWidget, UISprite, UISlicedSprite, UILabel, UIPanel, UIRoot, UIAtlas, UIFont, BetterList, NGUIMath, NGUITools.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A growing array with its count, as NGUI fills geometry buffers.</summary>
public class BetterList<T>
{
    public T[] buffer = new T[8];
    public int size;

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }
}

/// <summary>Base of every drawn element: colour, depth, pivot and its size in units of its scale.</summary>
public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Material mMat;
    protected bool mChanged = true;
    Transform mTrans;

    public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; mChanged = true; } } }
    public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
    public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; mChanged = true; } } }
    public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; mChanged = true; } } }
    public virtual Material material { get { return mMat; } set { mMat = value; } }
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    /// <summary>Offset from the pivot to the top-left corner, in units of the size (y up; the widget spans x 0..1, y 0..-1).</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int col = (int)mPivot % 3, row = (int)mPivot / 3;
            return new Vector2(-0.5f * col, 0.5f * row);
        }
    }

    /// <summary>Size relative to the local scale: 1x1 for sprites (their scale is their pixel size).</summary>
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    public void MarkAsChanged() { mChanged = true; }

    public virtual void MakePixelPerfect()
    {
        Vector3 p = cachedTransform.localPosition;
        cachedTransform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

    protected virtual void OnStart() { }

    /// <summary>Per-frame refresh; true when the widget changed.</summary>
    public virtual bool OnUpdate() { return false; }

    protected void Start() { OnStart(); }

    protected void Update() { if (OnUpdate()) mChanged = true; }
}

public class UISprite : UIWidget
{
    [SerializeField] protected UIAtlas mAtlas;
    [SerializeField] protected string mSpriteName = "";
    protected Rect mInner;

    public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; mChanged = true; } } }
    public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; mChanged = true; } } }
    public virtual Vector4 border { get { return Vector4.zero; } }
}

public class UISlicedSprite : UISprite { }

/// <summary>A text widget. Its local scale is the font size; each character is taken as half a font size wide.</summary>
public class UILabel : UIWidget
{
    [SerializeField] protected string mText = "";
    [SerializeField] protected int mLineWidth;

    public string text { get { return mText; } set { value = value ?? ""; if (mText != value) { mText = value; mChanged = true; } } }
    public int lineWidth { get { return mLineWidth; } set { if (mLineWidth != value) { mLineWidth = value; mChanged = true; } } }

    /// <summary>Printed size in font-size units: x = widest line (0.5 a character), y = line count, wrapping at lineWidth pixels.</summary>
    public override Vector2 relativeSize
    {
        get
        {
            float scale = Mathf.Abs(cachedTransform.localScale.x);
            float max = (mLineWidth > 0 && scale > 0f) ? mLineWidth / scale : float.MaxValue;
            float w = 0f;
            int lines = 0;
            foreach (string line in mText.Split('\n'))
            {
                float lw = line.Length * 0.5f;
                int n = lw > max ? Mathf.CeilToInt(lw / max) : 1;
                lines += n;
                w = Mathf.Max(w, Mathf.Min(lw, max));
            }
            return new Vector2(w, lines);
        }
    }
}

public class UIPanel : MonoBehaviour
{
    /// <summary>Clip window: x, y = centre offset, z, w = size.</summary>
    public Vector4 clipRange;
    Transform mTrans;
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
}

/// <summary>Scales its object so that the active height in pixels spans 2 world units (an orthographic UI camera of size 1).</summary>
public class UIRoot : MonoBehaviour
{
    public bool automatic = true;
    public int manualHeight = 720;

    public int activeHeight { get { return automatic || manualHeight <= 0 ? Screen.height : manualHeight; } }

    void Start() { Apply(); }

    internal override void EngineUpdate() { Apply(); }

    void Apply()
    {
        float s = 2f / Mathf.Max(1, activeHeight);
        transform.localScale = new Vector3(s, s, s);
    }
}

public class UIAtlas : MonoBehaviour
{
    public enum Coordinates { Pixels, TexCoords }
    public Coordinates coordinates = Coordinates.Pixels;
    public float pixelSize = 1f;
    public UIAtlas replacement;
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement;
}

public static class NGUIMath
{
    /// <summary>Texture coordinates (0..1) to pixels.</summary>
    public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
    {
        Rect r = new Rect(rect.xMin * width, rect.yMin * height, rect.width * width, rect.height * height);
        if (round) r = new Rect(Mathf.Round(r.x), Mathf.Round(r.y), Mathf.Round(r.width), Mathf.Round(r.height));
        return r;
    }
}

public static class NGUITools
{
    /// <summary>An active, enabled camera that draws the layer; cameras carrying a UICamera come first.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        Camera any = null;
        foreach (GameObject go in PlayerLoop.AllObjects)
        {
            if (!go.active) continue;
            Camera cam = go.GetComponent<Camera>();
            if (cam == null || !cam.enabled || (cam.cullingMask & mask) == 0) continue;
            if (go.GetComponent<UICamera>() != null) return cam;
            if (any == null) any = cam;
        }
        return any;
    }

    /// <summary>The component on the object itself or the nearest parent.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    /// <summary>A finger movement in screen pixels as a movement in t's local space (through the UI camera for t's layer).</summary>
    internal static Vector3 ScreenDeltaToLocal(Transform t, Vector2 delta)
    {
        Camera cam = FindCameraForLayer(t.gameObject.layer);
        if (cam == null || !cam.orthographic || cam.pixelRect.height <= 0f) return delta;
        Vector3 world = (Vector3)delta * (2f * cam.orthographicSize / cam.pixelRect.height);
        world = cam.transform.rotation * world;
        return t.InverseTransformPoint(t.position + world);
    }
}
