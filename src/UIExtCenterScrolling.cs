using UnityEngine;

/// <summary>
/// This script centers the most-visible child of the scrollview it's attached to.
/// </summary>

public class UIExtCenterScrolling : MonoBehaviour
{
    /// <summary>
    /// Number of elements at each end that are never centered
    /// </summary>
    public int Edge = 1;

    /// <summary>
    /// Index current centered object
    /// </summary>
    public int CenteredIndex { get; private set; }

    /// <summary>
    /// Centered object game object
    /// </summary>
    public GameObject centeredObject { get { return mCenteredObject; } }

    /// <summary>
    /// Found lazily in a parent; its drag-finished callback is replaced by this component's.
    /// </summary>
    private UIDraggablePanel mDrag;
    private GameObject mCenteredObject = null;

    private void OnEnable() { Recenter(); }
    private void OnDragFinished() { if (enabled) Recenter(); }

    /// <summary>
    /// Is list have centered element 
    /// </summary>
    public bool IsCentered { get; private set; }

    /// <summary>
    /// Min index of centeret element
    /// </summary>
    public int MinIndexCentered { get { return this.Edge; } }

    /// <summary>
    /// Max index of centered element
    /// </summary>
    public int MaxIndexCentered { get { return this.transform.childCount - 1 - this.Edge; } }

    /// <summary>
    /// Is on left edge element
    /// </summary>
    public bool OnLeftEdge { get { return CenteredIndex > (-1) && CenteredIndex <= Edge; } }

    /// <summary>
    /// Is on right edge element
    /// </summary>
    public bool OnRightEdge { get { return CenteredIndex > (-1) && (CenteredIndex >= this.transform.childCount - 1 - Edge); } }

    /// <summary>
    /// Move centered index
    /// </summary>
    /// <param name="_delta">delta index</param>
    public void MoveCenteredIndex(int _delta) { CenteredIndex += _delta; }

    /// <summary>
    /// Center scroll view on specified index
    /// </summary>
    /// <param name="index"></param>
    public void CenterOn(int index) { CenterOn(index, false); }

    /// <summary>
    /// Center scroll view on specified index
    /// </summary>
    /// <param name="index"></param>
    public void CenterOn(int index, bool _instant)
    {
        IsCentered = false;

        //find panel for control momentum
        if (mDrag == null)
        {
            // Without a draggable panel above, the component disables itself and centring stops.
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

            if (mDrag == null) { this.enabled = false; return; }

            mDrag.onDragFinished = OnDragFinished;
        }

        // Panel may be missing; then nothing moves and IsCentered stays false.
        if (mDrag.panel == null) return;

        //conver cliprange
        Vector4 range = mDrag.panel.clipRange;
        Transform panelTransform = mDrag.panel.cachedTransform;
        Vector3 localPosCenter = panelTransform.localPosition;
        // The clip range offset is added so the point is the visible centre, not the panel origin.
        localPosCenter.x += range.x;
        localPosCenter.y += range.y;
        localPosCenter = panelTransform.parent.TransformPoint(localPosCenter);

        //spring
        mDrag.currentMomentum = Vector3.zero;
        Transform centerElement = null;
        // Children are indexed by name order, not hierarchy order, so CenterOn and Recenter use
        // the same indices.
        var childs = GetSortedTransformChilds();
        {
            CenteredIndex = index;
            // The index is not range checked; a value outside 0 to childCount minus 1 throws.
            centerElement = childs[CenteredIndex];
        }

        //move panel to object
        if (centerElement != null)
        {
            mCenteredObject = centerElement.gameObject;
            Vector3 vCenter = panelTransform.InverseTransformPoint(centerElement.position);
            Vector3 cCenter = panelTransform.InverseTransformPoint(localPosCenter);

            var delta = (vCenter - cCenter);

            // Axes the panel cannot scroll get no offset, so the spring moves only along
            // scrollable axes.
            if (mDrag.scale.x == 0f) delta.x = 0f;
            if (mDrag.scale.y == 0f) delta.y = 0f;
            if (mDrag.scale.z == 0f) delta.z = 0f;

            // A strength of 8000 reaches the target almost at once; 8 gives the normal animated
            // spring.
            float intense = _instant ? 8000f : 8f;

            // IsCentered turns true only when the spring finishes.
            SpringPanel.Begin(mDrag.gameObject, panelTransform.localPosition - delta, intense).onFinished = onFinished;
        }
        else mCenteredObject = null;
    }

    /// <summary>
    /// Pick the element closest to the center, taking momentum into account, without springing
    /// </summary>
    public void RecenterInstantly()
    {
        //find panel for control momentum
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
            if (mDrag == null) { this.enabled = false; return; }
            mDrag.onDragFinished = OnDragFinished;
        }

        if (mDrag.panel == null) return;

        //conver cliprange
        Vector4 range = mDrag.panel.clipRange;
        Transform panelTransform = mDrag.panel.cachedTransform;
        Vector3 localPosCenter = panelTransform.localPosition;
        localPosCenter.x += range.x;
        localPosCenter.y += range.y;
        localPosCenter = panelTransform.parent.TransformPoint(localPosCenter);


        // Calculate the panel's center in world coordinates
        Vector3 panelCenter = localPosCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);

        // Momentum is no longer needed as we've factored it into the panel's position
        mDrag.currentMomentum = Vector3.zero;

        // Figure out the difference between the chosen child and the panel's center in local coordinates
        float min = float.MaxValue;
        Transform centerElement = null;
        CenteredIndex = -1;
        Transform[] childs = GetSortedTransformChilds();
        // Edge elements at each end are skipped; with childCount up to 2 times Edge nothing is
        // picked.
        for (int i = Edge, imax = childs.Length - Edge; i < imax; i++)
        {
            Transform child = childs[i];
            float diff = Vector3.SqrMagnitude(child.position - panelCenter);

            if (diff < min)
            {
                min = diff;
                centerElement = child;
                CenteredIndex = i;
            }
        }
        if (centerElement != null)
        {
            mCenteredObject = centerElement.gameObject;
            Vector3 vCenter = panelTransform.InverseTransformPoint(centerElement.position);
            Vector3 cCenter = panelTransform.InverseTransformPoint(localPosCenter);
            var delta = (vCenter - cCenter);
            if (mDrag.scale.x == 0f) delta.x = 0f;
            if (mDrag.scale.y == 0f) delta.y = 0f;
            if (mDrag.scale.z == 0f) delta.z = 0f;
            mDrag.MoveRelative(-delta);
        }else mCenteredObject = null;
    }

    /// <summary>
    /// Center scrolling for move certain to center of scrolling panel
    /// </summary>
    public void Recenter()
    {
        IsCentered = false;
        //find panel for control momentum
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
            if (mDrag == null) { this.enabled = false; return; }
            mDrag.onDragFinished = OnDragFinished;
        }

        if (mDrag.panel == null) return;

        //conver cliprange
        Vector4 range = mDrag.panel.clipRange;
        Transform panelTransform = mDrag.panel.cachedTransform;
        Vector3 localPosCenter = panelTransform.localPosition;
        localPosCenter.x += range.x;
        localPosCenter.y += range.y;
        localPosCenter = panelTransform.parent.TransformPoint(localPosCenter);


        // Calculate the panel's center in world coordinates
        Vector3 panelCenter = localPosCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);

        // Momentum is no longer needed as we've factored it into the panel's position
        mDrag.currentMomentum = Vector3.zero;

        // Figure out the difference between the chosen child and the panel's center in local coordinates
        float min = float.MaxValue;
        Transform centerElement = null;
        CenteredIndex = -1;
        Transform[] childs = GetSortedTransformChilds();
        // With Edge 1 and 5 children, only indices 1 to 3 can be centred.
        for (int i = Edge, imax = childs.Length - Edge; i < imax; i++)
        {
            Transform child = childs[i];

            // Squared distance avoids the square root and keeps the same ordering.
            float diff = Vector3.SqrMagnitude(child.position - panelCenter);

            if (diff < min)
            {
                min = diff;
                centerElement = child;
                CenteredIndex = i;
            }
        }

        // No eligible child leaves CenteredIndex at -1, which OnLeftEdge and OnRightEdge treat as
        // no edge.
        if (centerElement != null)
        {
            mCenteredObject = centerElement.gameObject;
            Vector3 vCenter = panelTransform.InverseTransformPoint(centerElement.position);
            Vector3 cCenter = panelTransform.InverseTransformPoint(localPosCenter);

            var delta = (vCenter - cCenter);

            if (mDrag.scale.x == 0f) delta.x = 0f;
            if (mDrag.scale.y == 0f) delta.y = 0f;
            if (mDrag.scale.z == 0f) delta.z = 0f;

            SpringPanel.Begin(mDrag.gameObject, panelTransform.localPosition - delta, 8f).onFinished = onFinished;
        }else mCenteredObject = null;
    }

    private void onFinished()
    {
        IsCentered = true;
    }

    private Transform[] GetSortedTransformChilds()
    {
        Transform t = this.transform;
        Transform[] TArray = new Transform[t.childCount];
        for (int i = 0; i < t.GetChildCount(); i++)
            TArray[i] = t.GetChild(i);
        // Names are compared with the culture-aware string compare, so equal names leave their
        // order unspecified.
        System.Array.Sort(TArray, (Transform first, Transform second) => { return first.name.CompareTo(second.name); });
        return TArray;
    }
}
