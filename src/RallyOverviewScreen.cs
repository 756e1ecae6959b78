/*
 * Drives a rally-overview menu screen with three parts: a 3D map of one track, filters and arrows
 * for picking a checkpoint, and a row of six card slots along the bottom. Open loads the track
 * (checkpoints, banners, camera bounds) and the cards, and AnimateTransition fades the 3D objects
 * in and out. It then plays the unlock effect for any slots gained since the last visit. Each
 * frame, UpdateScreen runs the slot-unlock queue, the 0.1 s drop window, the 0.2 s card-swap
 * animation, and otherwise touch pan, pinch zoom and tap-to-select on the map. Picking a card sets
 * mTransitionToPacenoteSelection so Close keeps the 3D track alive for the return trip.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class RallyOverviewScreen : ScreenBase
{

    /// <summary>
    /// Length in seconds of the window OnCardDropped opens; if no OnDrop on another card arrives
    /// before it runs out, UpdateScreen snaps the dragged card back to its own slot.
    /// </summary>
    private const float TIME_TO_DISCARD_ON_DROP = 0.1f;

    [SerializeField]
    public GameObject SmallCardParticlePrefab;

    [SerializeField]
    public GameObject[] trackPrefabs;

    [SerializeField]
    public GameObject checkpointPrefab;

    [SerializeField]
    public GameObject bannerPrefab;

    /// <summary>
    /// Indexed by MapBannerMaterial with indices 0 to 13, and index 3 is also the end banner's
    /// material, so the array needs at least 14 entries.
    /// </summary>
    public Material[] bannerMaterials;
    public Material Road_3D_GUI_Material;

    /// <summary>
    /// Checkpoint tint for the current selection; mFilterColor marks checkpoints whose shape filter
    /// is on, and mInactiveColor marks all the others.
    /// </summary>
    public Color mSelectedColor;
    public Color mInactiveColor;
    public Color mFilterColor;

    private GameObject mBanners;
    private GameObject mStartBanner;
    private GameObject mEndBanner;
    /// <summary>
    /// Parent objects found in Open; LoadTrack places the instantiated track, banners and
    /// checkpoints under them, and AnimateTransition turns mTrack and mCheckpoints on and off.
    /// </summary>
    private GameObject mTrack;
    private GameObject mCheckpoints;
    private GameObject mCurrentTrack;

    private Camera mCamera;
    private PacenotesTrackCamera mCameraScript;

    /// <summary>
    /// Maps each checkpoint object made by LoadTrack to its data; SelectCheckpoint, the arrow
    /// handlers and PickCard all look up mSelected here, and the map raycast uses it to ignore
    /// colliders that are not checkpoints.
    /// </summary>
    private Dictionary<GameObject, CheckpointInfo> mCheckpointsInfo;
    /// <summary>
    /// Checkpoint objects stored at slot Index - 1, so with 1-based Index values the arrow buttons
    /// can step to a neighbour by array position.
    /// </summary>
    private GameObject[] mCheckpointGOs;
    /// <summary>
    /// Currently selected checkpoint object; LoadTrack only sets it when it is null, taking the
    /// first checkpoint in the data.
    /// </summary>
    private GameObject mSelected;
    private TrackInfo mTrackInfo;
    private Vector3 mLastTouchPos;
    /// <summary>
    /// Press tracker for the map: -1 means no press is in progress, 0 is set on touch down, and the
    /// value grows with both time and distance dragged. A release below MAX_TIME_FOR_CLICK counts
    /// as a tap.
    /// </summary>
    private float mTimeDragging;

    private UILocaLabel mTerrainTypesLabel;

    /// <summary>
    /// One FilterData per filterable shape; LoadTrack creates entries only for the five shapes it
    /// lists.
    /// </summary>
    private Dictionary<CardShape, FilterData> mCheckpointsByShape;

    private UISprite mSectorShapeSprite;
    private UISprite mSectorTerrainSprite;
    private List<UISprite> mButtonLeft;
    private List<UISprite> mButtonRight;
    private UISprite mButtonLeftHihglightedFrame;
    private UISprite mButtonRightHihglightedFrame;
    private UILabel mSectorIndexLabel;
    private UILocaLabel mSectorTerrainLabel;
    /// <summary>
    /// Slot-indexed card wrappers (six entries); GetIndex finds a card's slot by searching this
    /// array, and a swap reorders it together with mBottomCards.
    /// </summary>
    private UIMenuCard [] mCardButtonsByIndex;    
    private Dictionary<GameObject,UIMenuCard> mCardButtonsByGO;
    /// <summary>
    /// True while going to, or coming back from, the pacenote selection screen; it makes Open skip
    /// LoadTrack and Close skip destroying the 3D objects, and AnimateTransition clears it on the
    /// last frame of the transition in.
    /// </summary>
    private bool mTransitionToPacenoteSelection;
    private TrackType mTrackType;
    /// <summary>
    /// Track to start when this screen closes; null means none. It is set by LoadTrackOnClose and
    /// consumed and cleared in Close.
    /// </summary>
    private TrackType? mTrackOnClose;

    private UILabel mFilterFlabel;
    private UILabel mFilterSlabel;
    private UILabel mFilterHlabel;
    private UILabel mFilterWlabel;
    private UILabel mFilterUlabel;
    private UIToggleButtonScreenMessage mFilterFtbsm;
    private UIToggleButtonScreenMessage mFilterStbsm;
    private UIToggleButtonScreenMessage mFilterHtbsm;
    private UIToggleButtonScreenMessage mFilterWtbsm;
    private UIToggleButtonScreenMessage mFilterUtbsm;
    /// <summary>
    /// Last filter toggle switched on; SwitchLastCurveOptionWith uses it to turn the previous
    /// filter off so only one filter stays on.
    /// </summary>
    private UIToggleButtonScreenMessage mLastFilterButtonSelected;
    private UISprite mTerrainBarBackground;
    private UILabel mTerrainBarLabel;

    private GameObject mBgCamera;
    private UITutorialMessage mTutorialMessage;

    /// <summary>
    /// The six bottom slot card objects, index = slot; slots 0 and 1 are never draggable or
    /// swappable, and only slots 2 to 5 take part in drag and drop.
    /// </summary>
    private GameObject [] mBottomCards;
    private TrackType mTrackToLoad;

    /// <summary>
    /// Seconds left in the swap animation; a negative value means no swap is running, and that
    /// value lets OnDrop start one.
    /// </summary>
    private float mSwitchCardsTransitionTime;
    private const float TIME_TO_SWITCH_CARDS = 0.2f;
    private Transform [] mSwitchingCardsTransforms;
    /// <summary>
    /// Per swapping card: [0] is the rest position of the slot it moves into, and [1] is where it
    /// was when the drop happened.
    /// </summary>
    private Vector3 [][] mSwitchCardsDestinies;

    /// <summary>
    /// Card being dragged, set by OnDragStarted and cleared when the snap-back or the swap
    /// finishes; while it is set, taps on cards and new drags are ignored.
    /// </summary>
    private GameObject mLastDraggedCard;

    private UIExtButton[] mButtons;

    /// <summary>
    /// Slot indices gained through level-ups since the last visit; while any remain, input stays
    /// locked and UpdateScreen runs their unlock particles.
    /// </summary>
    private List<int> mCardIndexToUnlock;
    private bool mLockInput;
    /// <summary>
    /// Seconds the input stays locked after the last unlock effect has finished; UpdateScreen sets
    /// it to 1 and counts it down.
    /// </summary>
    private float mTimerForUnlockInput;

    /// <summary>
    /// Cleared when a pinch zoom starts and set again only when all fingers are lifted, so a finger
    /// left over from a pinch cannot pan the map or tap a checkpoint.
    /// </summary>
    private bool mDraggingAllowed;
    private bool mPinchZooming;
    private bool mDraggingTrackMap;

    private Vector3[] mMenuCardsInitPos;
    /// <summary>
    /// Slot index of a card picked with a press (not a drag), or -1; while it is set, UpdateScreen
    /// skips map panning and tapping.
    /// </summary>
    private int mMenuCardSelectedToMove;
    /// <summary>
    /// Countdown of the drop window; a positive value means a dropped card is waiting for a
    /// possible swap, and OnDrop sets it to -1 when a swap takes over.
    /// </summary>
    private float mWaitForDropTimer;

    private const int BACKGROUND_LAYER = 29;

    private const float MAX_TIME_FOR_CLICK = 0.5f;

    /// <summary>
    /// Scale multiplier for the banners: the start banner gets (7.1875/16)*15 ≈ 6.74 on X and
    /// (2/16)*15 = 1.875 on Z, and the end banner gets 7.5 on X.
    /// </summary>
    private float BANNER_SIZE = 15.0f;

    /// <summary>
    /// Set in Awake to the last instance awakened; other code reaches this screen through it.
    /// </summary>
    public static RallyOverviewScreen Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Per-shape filter state: whether the filter is on and which checkpoint objects have that
    /// shape.
    /// </summary>
    private class FilterData
    {
        public FilterData()
        {
            this.Active = false;
            this.Checkpoints = new List<GameObject>();
        }

        public bool Active
        {
            get;
            set;
        }

        public List<GameObject> Checkpoints
        {
            get;
            set;
        }
    }   


    /// <summary>
    /// Caches the UI widgets by scene name or child path and records the rest positions of the six
    /// slot cards; any missing object makes GetComponent fail here.
    /// </summary>
    protected override void Awake()
    {

        Instance = this;

        base.Awake();

        mSectorIndexLabel = GameObject.Find("SectionInfoNumberLabel").GetComponent<UILabel>();
        mSectorTerrainLabel = GameObject.Find("SectionInfoTerrainLabel").GetComponent<UILocaLabel>();

        mSectorShapeSprite = GameObject.Find("SectionInfoShape").GetComponent<UISprite>();
        mSectorTerrainSprite = GameObject.Find("SectionInfoTerrain").GetComponent<UISprite>();

        mFilterFlabel = GameObject.Find("FilterF/Label").GetComponent<UILabel>();
        mFilterSlabel = GameObject.Find("FilterS/Label").GetComponent<UILabel>();
        mFilterHlabel = GameObject.Find("FilterH/Label").GetComponent<UILabel>();
        mFilterWlabel = GameObject.Find("FilterW/Label").GetComponent<UILabel>();
        mFilterUlabel = GameObject.Find("FilterU/Label").GetComponent<UILabel>();

        mFilterFtbsm = GameObject.Find("FilterF").GetComponent<UIToggleButtonScreenMessage>();
        mFilterStbsm = GameObject.Find("FilterS").GetComponent<UIToggleButtonScreenMessage>();
        mFilterHtbsm = GameObject.Find("FilterH").GetComponent<UIToggleButtonScreenMessage>();
        mFilterWtbsm = GameObject.Find("FilterW").GetComponent<UIToggleButtonScreenMessage>();
        mFilterUtbsm = GameObject.Find("FilterU").GetComponent<UIToggleButtonScreenMessage>();

        mTutorialMessage = transform.FindChild("Panel/AnchorBottom/TutorialMessage").GetComponent<UITutorialMessage>();
        mTutorialMessage.Show(false);

        Transform lTrans         = transform.Find("Panel/AnimationLeft/AnchorLeft/ButtonNextCheckpointLeft");
        mButtonLeft              = new List<UISprite>(lTrans.GetComponentsInChildren<UISprite>());
        lTrans                   = transform.Find("Panel/AnimationLeft/AnchorLeft/ButtonNextCheckpointRight");
        mButtonRight             = new List<UISprite>(lTrans.GetComponentsInChildren<UISprite>());
        mButtonLeftHihglightedFrame   = transform.Find("Panel/AnimationLeft/AnchorLeft/ButtonNextCheckpointLeft/HighlightedFrame").GetComponent<UISprite>();
        mButtonRightHihglightedFrame  = transform.Find("Panel/AnimationLeft/AnchorLeft/ButtonNextCheckpointRight/HighlightedFrame").GetComponent<UISprite>();


        mTerrainBarBackground = GameObject.Find("TerrainBarBackground").GetComponent<UISprite>();
        mTerrainBarLabel = GameObject.Find("TerrainBarLabel").GetComponent<UILabel>();
        mBgCamera = GameObject.Find("BackgroundCamera");
        mTrackOnClose = null;

        // Slot i is looked up by the path BottomCards/AnimationCard{i+1}/{i+1}; a swap later
        // trades these objects' names and parents, so this lookup only holds for the scene's
        // starting layout.
        mBottomCards = new GameObject[6];
        for (int i = 0; i < 6; ++i)
        {
            mBottomCards[i] = GameObject.Find("BottomCards/AnimationCard" + (i+1) + "/" + (i+1));
        }
        mTransitionToPacenoteSelection = false;

        // Rest local positions per slot, used as the snap-back target and as the destination of
        // swap animations; they do not change after Awake.
        mMenuCardsInitPos = new Vector3[6];
        for (int i = 0; i < 6; ++i)
        {
            mMenuCardsInitPos[i] = mBottomCards[i].transform.localPosition; 
        }

        mCardIndexToUnlock = new List<int>();
        mLockInput = false;
        mTimerForUnlockInput = 0.0f;
        mLastFilterButtonSelected = null;
    }

    /// <summary>
    /// Resets the card-move, swap and drop state to idle before the base screen opens, then loads
    /// the track (unless returning from pacenote selection) and rebuilds the card slots.
    /// </summary>
    public override void Open()
    {
        mMenuCardSelectedToMove = -1;
        mSwitchCardsTransitionTime = -1.0f;
        mWaitForDropTimer = 0.0f;

        TopBar.Instance.UpdateTopBar(this, "RallySelectionScreen", "HEADLINE_RallyOverview", true, false, false, true, true, true);
        mTutorialMessage.Show(false);

        // These objects are looked up again on each open, so LoadTrack, which runs next, parents
        // new objects under the current scene's instances.
        mBanners = GameObject.Find("GUIBackgroundObjects/Banners");
        mTrack = GameObject.Find("GUIBackgroundObjects/Track");
        mCamera = GameObject.Find("GUIBackgroundObjects/BackgroundCamera").GetComponent<Camera>();
        mCheckpoints = GameObject.Find("GUIBackgroundObjects/Checkpoints");

        mCameraScript = mCamera.GetComponent<PacenotesTrackCamera>();

        mTimeDragging = -1.0f;

        // When coming back from pacenote selection the 3D track from the previous open was never
        // destroyed, so loading it again would duplicate it.
        if (!mTransitionToPacenoteSelection)
        {
            LoadTrack(mTrackToLoad);
        }

        base.Open();

        mLockInput = false;

        // LoadCards runs after mLockInput is cleared because it sets the lock again when there are
        // slots to unlock.
        LoadCards();

        mPinchZooming = false;
        mDraggingTrackMap = false;
        mDraggingAllowed = true;
    }

    /// <summary>
    /// Per-frame transition hook: keeps slot drags off until the transition ends, restores or hides
    /// the 3D map, fades the map against the top bar background, and starts unlock effects on the
    /// last frame in.
    /// </summary>
    protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
    {
       

        base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);

        // Drags on slots 2 to 5 are allowed again only on the last frame in, and only when no slot
        // unlocks are pending; otherwise UpdateScreen re-enables them after the unlock delay.
        if (!_lastFrame)
        {
            for (int i = 2; i < 6; ++i)
            {                
                GameObject lCard = mBottomCards[i];
                lCard.GetComponent<UIExtDragDropObject>().AllowDrag = false;
            }
        }
        else if (_transitionOn && mCardIndexToUnlock.Count == 0)
        {
            for (int i = 2; i < 6; ++i)
            {
                GameObject lCard = mBottomCards[i];
                lCard.GetComponent<UIExtDragDropObject>().AllowDrag = true;
            }
        }

        if (_transitionOn)
        {
            // Returning from pacenote selection: Open skipped LoadTrack, so the kept track objects
            // are switched back on and the top bar is set up again for the same track.
            if (_firstFrame && mTransitionToPacenoteSelection)
            {
                mTrack.gameObject.SetActiveRecursively(true);
                mCheckpoints.gameObject.SetActiveRecursively(true);
                TopBar.Instance.UpdateTopBar(this, "RallySelectionScreen", "HEADLINE_RallyOverview", true, false, false, true, true, true);
                TopBar.Instance.SetHeadline(Loca.Get("HEADLINE_RallyOverview") + " " + Loca.Get(Data.Tracks.Get(mTrackType).Name).ToUpper());
                TopBar.Instance.SetupBestTimeBar(mTrackType);

            }

            // On a fresh open the first checkpoint (or the kept selection) is selected, and the
            // camera jumps straight to it instead of moving there.
            if (_firstFrame && _transitionOn && !mTransitionToPacenoteSelection)
            {
                SelectCheckpoint(mSelected);
                mCameraScript.JumpToPosition(mCameraScript.TargetPosition);
            }

            if (_firstFrame)
            {
                mTutorialMessage.Show(false);
            }
        }
        else if (_firstFrame)
        {
            mTutorialMessage.Show(false);
        }

        // TransitionPosition drives the 3D fade; see Set3DTrackTransitionAlpha for how it maps to
        // alpha.
        Set3DTrackTransitionAlpha(TransitionPosition);

        if (!mTransitionToPacenoteSelection)
        {
            // The top bar background fades opposite to the map: clamp01((p - 0.5) * 2) is 0 for p
            // ≤ 0.5 and 1 at p = 1, for example 0.5 at p = 0.75.
            TopBar.Instance.SetBackgroundTexAlpha(Mathf.Clamp01((TransitionPosition - 0.5f) * 2.0f));
        }

        // On a normal exit the map objects are hidden and the zoom is reset to 1525, unless the
        // map is being kept for pacenote selection.
        if (!_transitionOn && _lastFrame && !mTransitionToPacenoteSelection)
        {

            mTrack.gameObject.SetActiveRecursively(false);
            mCheckpoints.gameObject.SetActiveRecursively(false);
            mCamera.orthographicSize = 1525.0f;
        }

        // Clears the pacenote flag so the next Close destroys the track, and starts the unlock
        // effect on every queued slot; the top bar stays off until UpdateScreen finishes the
        // queue.
        if (_transitionOn && _lastFrame)
        {
            mTransitionToPacenoteSelection = false;            

            TutorialManager.Instance.RallyOverviewScreenOpened(mTrackType);

            foreach (int index in mCardIndexToUnlock)
            {
                mCardButtonsByIndex[index].PlayUnlock();
            }
            if (mCardIndexToUnlock.Count > 0)
            {
                TopBar.Instance.EnableButtons(false);
            }


        }
    }

    /// <summary>
    /// Builds the 3D overview for one track: the track mesh, start and end banners, one checkpoint
    /// per data entry, filter counts, the terrain summary and the camera setup. The checkpoint data
    /// must hold at least one entry, because the bounds start from element 0.
    /// </summary>
    private void LoadTrack(TrackType _track)
    {        
        mTrackType = _track;

        // The prefab is chosen by comparing its name with the track's GuiElement string; the match
        // is placed at the origin with a 270° X rotation.
        for (int i = 0; i < trackPrefabs.Length; ++i)
        {
            if (trackPrefabs[i].name.Equals(Data.Tracks.Get(_track).GuiElement))
            {
                mCurrentTrack = (GameObject)Instantiate(trackPrefabs[i]);
                mCurrentTrack.transform.parent = mTrack.transform;
                mCurrentTrack.transform.rotation = Quaternion.Euler(270, 0, 0);
                mCurrentTrack.transform.position = Vector3.zero;
                mCurrentTrack.layer = BACKGROUND_LAYER;

                mCurrentTrack.renderer.material = Road_3D_GUI_Material;
            }
        }

        // Checkpoint, banner, turn-count and terrain data come from the static table keyed by
        // track.
        TrackInfo TrackInfo = TrackCheckpointData.TRACK_CHECKPOINT_DATA[_track];

        // Banners and checkpoints are lifted 500 units on Y above their data positions, both by
        // the same offset.
        mStartBanner = (GameObject)Instantiate(bannerPrefab);
        mStartBanner.transform.parent = mBanners.transform;
        mStartBanner.transform.position = TrackInfo.StartPosition + new Vector3(0, 500, 0);
        mStartBanner.transform.rotation = mStartBanner.transform.rotation * Quaternion.Euler(0, TrackInfo.StartRotation, 0);
        mStartBanner.transform.localScale = new Vector3((7.1875f / 16.0f) * BANNER_SIZE, 1, (2.0f / 16.0f) * BANNER_SIZE);
        mStartBanner.layer = BACKGROUND_LAYER;

        mStartBanner.renderer.material = MapBannerMaterial(mTrackType);

        mEndBanner = (GameObject)Instantiate(bannerPrefab);
        mEndBanner.transform.parent = mBanners.transform;
        mEndBanner.transform.position = TrackInfo.EndPosition + new Vector3(0, 500, 0);
        mEndBanner.transform.rotation = mEndBanner.transform.rotation * Quaternion.Euler(0, TrackInfo.EndRotation, 0);
        mEndBanner.transform.localScale = new Vector3((8.0f / 16.0f) * BANNER_SIZE, 1, (2.0f / 16.0f) * BANNER_SIZE);
        mEndBanner.layer = BACKGROUND_LAYER;

        // The end banner always uses material 3, the same as MapBannerMaterial's default.
        mEndBanner.renderer.material = bannerMaterials[3];

        mCheckpointsInfo = new Dictionary<GameObject, CheckpointInfo>();
        CheckpointInfo[] lCheckpointInfos = TrackInfo.Checkpoints;
        mCheckpointGOs = new GameObject[lCheckpointInfos.Length];

        // Only these five shapes get a FilterData, so a checkpoint of any other shape would make
        // the indexer below throw KeyNotFoundException.
        mCheckpointsByShape = new Dictionary<CardShape, FilterData>();
        foreach (CardShape shape in new CardShape[] { CardShape.SpecialStraight, CardShape.NarrowCurve, CardShape.SShapedCurve, CardShape.UShapedCurve, CardShape.WideCurve })
        {
            mCheckpointsByShape[shape] = new FilterData();
        }

        // The map bounds start at the first checkpoint and grow to cover every checkpoint's X and
        // Z; SetBoundaries receives the box.
        float maxX = lCheckpointInfos[0].Position.x;
        float minX = lCheckpointInfos[0].Position.x;
        float maxZ = lCheckpointInfos[0].Position.z;
        float minZ = lCheckpointInfos[0].Position.z;      

        foreach (CheckpointInfo lCheckpointInfo in lCheckpointInfos)
        {
            GameObject cpGo = (GameObject)GameObject.Instantiate(checkpointPrefab);
            cpGo.layer = BACKGROUND_LAYER;
            cpGo.transform.position = lCheckpointInfo.Position + new Vector3(0, 500, 0);
            cpGo.transform.localScale = Vector3.one * 50.0f;
            cpGo.name = "Checkpoint " + lCheckpointInfo.Index;
            cpGo.transform.parent = mCheckpoints.transform;
            cpGo.renderer.material = Road_3D_GUI_Material;
            // Every checkpoint starts in the inactive colour; the SelectFilter calls below repaint
            // those whose filter is on.
            cpGo.renderer.material.color = mInactiveColor;

            mCheckpointsInfo[cpGo] = lCheckpointInfo;
            // Index is 1-based: a checkpoint with Index 1 goes to slot 0, and the arrow handlers
            // rely on this order.
            mCheckpointGOs[lCheckpointInfo.Index - 1] = cpGo;
            mCheckpointsByShape[lCheckpointInfo.Shape].Checkpoints.Add(cpGo);

            if (mSelected == null)
            {
                mSelected = cpGo;
            }

            if (maxX < lCheckpointInfo.Position.x)
                maxX = lCheckpointInfo.Position.x;
            if (minX > lCheckpointInfo.Position.x)
                minX = lCheckpointInfo.Position.x;
            if (maxZ < lCheckpointInfo.Position.z)
                maxZ = lCheckpointInfo.Position.z;
            if (minZ > lCheckpointInfo.Position.z)
                minZ = lCheckpointInfo.Position.z;
        }

        mCameraScript.SetBoundaries(minX, maxX, minZ, maxZ);

        // Turn counts per filter button, shown for example as "3x": F is SpecialStraight, S is
        // SShapedCurve, H is NarrowCurve, W is WideCurve and U is UShapedCurve.
        mFilterFlabel.text = TrackInfo.FTurns.ToString() + "x";
        mFilterSlabel.text = TrackInfo.STurns.ToString() + "x";
        mFilterHlabel.text = TrackInfo.HTurns.ToString() + "x";
        mFilterWlabel.text = TrackInfo.WTurns.ToString() + "x";
        mFilterUlabel.text = TrackInfo.UTurns.ToString() + "x";
        
        // On a fresh open all filters are switched off; when returning from pacenote selection the
        // toggles keep their state, and the calls below recolour the new checkpoints to match it.
        if (!mTransitionToPacenoteSelection)
        {
            mFilterFtbsm.SetToggled(false,true);
            mFilterStbsm.SetToggled(false,true);
            mFilterHtbsm.SetToggled(false,true);
            mFilterWtbsm.SetToggled(false,true);
            mFilterUtbsm.SetToggled(false,true);
        }

        SelectFilter(CardShape.SpecialStraight, mFilterFtbsm.Toggled);
        SelectFilter(CardShape.SShapedCurve, mFilterStbsm.Toggled);
        SelectFilter(CardShape.NarrowCurve, mFilterHtbsm.Toggled);
        SelectFilter(CardShape.WideCurve, mFilterWtbsm.Toggled);
        SelectFilter(CardShape.UShapedCurve, mFilterUtbsm.Toggled);

        mTerrainBarBackground.spriteName = Data.Tracks.Get(_track).BGBarSprite;

        // Builds a list joined with commas and a final "&": three terrains A, B, C give "A, " from
        // the loop, then "B & ", then "C". With one terrain the loop (bound -1) and the "&" step
        // are skipped, giving just "A".
        string lTerrainFoundText = string.Empty;
        for(int i = 0; i < TrackInfo.TerrainsFound.Count - 2; ++i)
        {
            lTerrainFoundText += Loca.Get(Data.Terrains.Get(TrackInfo.TerrainsFound[i]).LocaName) + ", ";
        }
        if(TrackInfo.TerrainsFound.Count > 1)
        {
            lTerrainFoundText += Loca.Get(Data.Terrains.Get(TrackInfo.TerrainsFound[TrackInfo.TerrainsFound.Count - 2]).LocaName) + " & ";
        }
        lTerrainFoundText += Loca.Get(Data.Terrains.Get(TrackInfo.TerrainsFound[TrackInfo.TerrainsFound.Count - 1]).LocaName);
        mTerrainBarLabel.text = lTerrainFoundText;

        mTrackInfo = TrackInfo;

        // Mirrored tracks turn the top-down background camera 180° about the vertical axis.
        if (Data.Tracks.Get(_track).Mirrowed)
        {
            mBgCamera.transform.rotation = Quaternion.Euler(new Vector3(90, 180, 0));
                
        }
        else
        {
            mBgCamera.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
        }

        TopBar.Instance.SetHeadline(Loca.Get("HEADLINE_RallyOverview") + " " + Loca.Get(Data.Tracks.Get(_track).Name).ToUpper());
        TopBar.Instance.SetupBestTimeBar(_track);
    }

    /// <summary>
    /// Creates one UIMenuCard per slot from the saved selection for this track. A value ≥ 0 is a
    /// card id, -1 is an empty slot, and -2 is a locked slot. Slots queued for unlocking are shown
    /// locked until their effect plays.
    /// </summary>
    public void LoadCards()
    {
        
        mCardButtonsByIndex = new UIMenuCard[6];
        int[] lIndexes = GameProgressManager.Instance.GetSelectedCards(mTrackType);
        // Level-up since the last visit: every slot between the old and new slot counts is queued.
        // For example, 3 slots before and 5 now queue slots 3 and 4, and drags stay locked until
        // UpdateScreen finishes them.
        if (GameProgressManager.Instance.LastLevelEnteringROS < GameProgressManager.Instance.CurrentLevel)
        {
            mCardIndexToUnlock.Clear();
            uint lOldSlots = Data.PlayerProgressSteps.GetNumberOfCardSlotsFromLevel((uint) GameProgressManager.Instance.LastLevelEnteringROS);
            uint lNewSlots = Data.PlayerProgressSteps.GetNumberOfCardSlotsFromLevel(GameProgressManager.Instance.CurrentLevel);

            for (int i = (int)lOldSlots; i < (int)lNewSlots; ++i)
            {
                mCardIndexToUnlock.Add(i);
            }
            if (mCardIndexToUnlock.Count != 0)
            {
                mLockInput = true;
                for (int i = 2; i < 6; ++i)
                {
                    GameObject lCard = mBottomCards[i];
                    lCard.GetComponent<UIExtDragDropObject>().AllowDrag = false;
                }                
            }            
        }
        mCardButtonsByGO = new Dictionary<GameObject, UIMenuCard>();
        for (int i = 0; i < mBottomCards.Length; ++i)
        {
            GameObject lCard = mBottomCards[i];
            lCard.SetActiveRecursively(true);
            // A queued slot may already hold -1 in the saved data; the Contains checks below still
            // build it as locked so the unlock effect has something to reveal.
            if (lIndexes[i] >= 0)
            {
                mCardButtonsByIndex[i] = new UIMenuCard(lCard, lIndexes[i], UIMenuCard.UIMenuCardType.SmallCard);
                mCardButtonsByGO[lCard] = mCardButtonsByIndex[i];
            }
            else if (lIndexes[i] == -1 && !mCardIndexToUnlock.Contains(i))
            {
                mCardButtonsByIndex[i] = new UIMenuCard(lCard, lIndexes[i], UIMenuCard.UIMenuCardType.SmallCardUnselected);
                mCardButtonsByGO[lCard] = mCardButtonsByIndex[i];
            }            
            else if (lIndexes[i] == -2 || mCardIndexToUnlock.Contains(i))
            {
                // Locked slots also show the level that unlocks them, looked up with a 1-based
                // slot number.
                mCardButtonsByIndex[i] = new UIMenuCard(lCard, lIndexes[i], UIMenuCard.UIMenuCardType.SmallCardLocked, GetLevelUnlockSlot(i));
                mCardButtonsByGO[lCard] = mCardButtonsByIndex[i];
            }
            // Unlock particles stay off until AnimateTransition calls PlayUnlock on the queued
            // slots.
            mCardButtonsByIndex[i].StopParticles();
        }
    }

    /// <summary>
    /// Must be called before the screen opens: Open loads this track, and passing true for the
    /// second argument makes Open keep the current 3D track instead.
    /// </summary>
    public void SetTrackToLoad(TrackType _track,bool _transitionToPacenoteSelection)
    {
        mTrackToLoad = _track;
        mTransitionToPacenoteSelection = _transitionToPacenoteSelection;
    }

    /// <summary>
    /// The track is only started when the screen closes; see Close and ExitScreen.
    /// </summary>
    public void LoadTrackOnClose(TrackType _track)
    {
        mTrackOnClose = _track;
    }


    /// <summary>
    /// True while the tutorial popup object is active.
    /// </summary>
    public bool ShowingTutorialPopup
    {
        get
        {
            return mTutorialMessage.gameObject.active;
        }
    }

    /// <summary>
    /// Slot 2 is the first slot that can be dragged and picked.
    /// </summary>
    public GameObject GetCardSlotForTutorial
    {
        get
        {
            return mBottomCards[2];
        }
    }

    /// <summary>
    /// Shows the tutorial popup above the card in slot _index, using the title and text keys chosen
    /// by the failed condition.
    /// </summary>
    public void ShowWrongCard(int _index, TrackInfo.CardSelectionType _condition)
    {
        mTutorialMessage.Show(true);

        // X comes from the card's local position, and Y is 20 above the popup's current local Y.
        Vector3 lPosition = new Vector3(mBottomCards[_index].transform.localPosition.x, mTutorialMessage.transform.localPosition.y + 20, mTutorialMessage.transform.localPosition.z);
        
        string lTitle = string.Empty;
        string lDesc = string.Empty;

        switch (_condition)
        {
            case TrackInfo.CardSelectionType.WrongShape:

                lTitle = "START_RACE_WRONG_SHAPE_CARD_TITLE";
                lDesc = "START_RACE_WRONG_SHAPE_CARD";
                break;

            case TrackInfo.CardSelectionType.WrongSurface:

                lTitle = "START_RACE_WRONG_TERRAIN_CARD_TITLE";
                lDesc = "START_RACE_WRONG_TERRAIN_CARD";
                break;

            default:
                break;
        }

        TutorialMessageConfig lConfig = new TutorialMessageConfig(
            UIExtAnchor.Side.Bottom,
            false,
            lPosition,
            251.0f,
            UITutorialMessage.ArrowSide.Bottom,
            0.5f,
            true,
            Props.COLOR_TUTORIAL_BLUE,
            lTitle,
            lDesc,
            false);

        mTutorialMessage.Configure(lConfig);
    }

    /// <summary>
    /// Maps each listed country to a fixed banner material slot; any other track gets slot 3.
    /// </summary>
    private Material MapBannerMaterial(TrackType _track)
    {
        switch(_track)
        {
            case TrackType.Argentina:      return bannerMaterials[0];
            case TrackType.Australia:      return bannerMaterials[1];
            case TrackType.Finland:        return bannerMaterials[4];
            case TrackType.France:         return bannerMaterials[5];
            case TrackType.Germany:        return bannerMaterials[6];
            case TrackType.GreatBrittain:  return bannerMaterials[2];
            case TrackType.Greece:         return bannerMaterials[7];
            case TrackType.Italy:          return bannerMaterials[8];
            case TrackType.Mexico:         return bannerMaterials[9];
            case TrackType.Monaco:         return bannerMaterials[10];
            case TrackType.Portugal:       return bannerMaterials[11];
            case TrackType.Spain:          return bannerMaterials[12];
            case TrackType.Sweden:         return bannerMaterials[13];
            default: return bannerMaterials[3];            
        }
    }

    /// <summary>
    /// Shifts the draw depth of every UIWidget under _go. A change that would leave a depth at 0 or
    /// below is skipped, so a raise and a later lower can differ for widgets at low depths.
    /// </summary>
    private void ChangeDepth(GameObject _go, int _quantity)
    {
        UIWidget [] lWidgets = _go.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget lWidget in lWidgets)
        {
            // Example: depth 5 with _quantity -100 gives -95, so the widget keeps depth 5.
            if (lWidget.depth + _quantity > 0)
            {
                lWidget.depth = lWidget.depth + _quantity;
            }
        }
    }

    /// <summary>
    /// Keeps the filters exclusive: when a different toggle has just been turned on, the previous
    /// one is switched off and the new one is remembered. Turning a toggle off, or touching the
    /// same toggle again, changes nothing here.
    /// </summary>
    private void SwitchLastCurveOptionWith(UIToggleButtonScreenMessage _toggle)
    {
        if (!object.ReferenceEquals(mLastFilterButtonSelected, _toggle) && _toggle.Toggled)
        {
            if (!object.ReferenceEquals(mLastFilterButtonSelected,null))
            {
                mLastFilterButtonSelected.SetToggled(false, true);
            }
            mLastFilterButtonSelected = _toggle;
        }           
    }

    /// <summary>
    /// Slot indices are 0-based here, while the progress table takes 1-based slot numbers.
    /// </summary>
    private int GetLevelUnlockSlot(int _index)
    {
        return Data.PlayerProgressSteps.GetLevelSlotUnlock(_index + 1);
    }

    /// <summary>
    /// Fades the 3D map with the screen transition, using lAlpha = 1 - position. The track is fully
    /// shown for lAlpha ≥ about 0.67 and hidden at 0.34 or below. Checkpoints and banners run from
    /// 0 at lAlpha 0.5 to 1 at lAlpha 1. For example, at position 0.25 the track is opaque and the
    /// checkpoints are at 0.5.
    /// </summary>
    private void Set3DTrackTransitionAlpha(float _transitionPosition)
    {
        float lAlpha = 1.0f - _transitionPosition;

        Color lColor = mCurrentTrack.renderer.material.color;
        lColor.a = Mathf.Clamp01((lAlpha -0.34f) * 3.0f);
        mCurrentTrack.renderer.material.color = lColor;

        foreach (GameObject lGO in mCheckpointGOs)
        {
            lColor = lGO.renderer.material.color;
            lColor.a = Mathf.Clamp01((lAlpha -0.5f) * 2.0f);
            lGO.renderer.material.color = lColor;
        }
        lColor = mStartBanner.renderer.material.color;
        lColor.a = Mathf.Clamp01((lAlpha - 0.5f) * 2.0f);
        mStartBanner.renderer.material.color = lColor;
        // The end banner is given the start banner's whole colour, including RGB, not just the
        // alpha.
        mEndBanner.renderer.material.color = lColor;
    }

    
    /// <summary>
    /// Makes _go the selected checkpoint: dims the arrows at either end, points the camera at it,
    /// and restores the old selection's filter colour. It then fills the section labels and
    /// sprites. _go must be a checkpoint made by LoadTrack, or the lookup below throws.
    /// </summary>
    private void SelectCheckpoint(GameObject _go)
    {
        AudioController.Play("select", AudioHolder.AudioHolderTransform);
     
        CheckpointInfo lInfo = mCheckpointsInfo[_go];

        // If it goes far left or far right, the arrows will be semitransparent
        if (mCheckpointGOs[0] == _go)
        {
            foreach (UISprite sprite in mButtonLeft)                      
            {
                if (sprite.alpha != 0.5f)
                {
                    sprite.alpha = 0.5f;
                }
            }
        }
        else
        {
            foreach (UISprite sprite in mButtonLeft)
            {
                if (sprite.alpha != 1.0f)
                {
                    sprite.alpha = 1.0f;
                }
            }
        }
        // The same check for the last checkpoint dims the right arrow.
        if (mCheckpointGOs[mCheckpointGOs.Length - 1] == _go)
        {
            foreach (UISprite sprite in mButtonRight)                
            {                            
                if (sprite.alpha != 0.5f)
                {
                    sprite.alpha = 0.5f;
                }
            } 
        }
        else
        {
            foreach (UISprite sprite in mButtonRight)                
            {               
                if (sprite.alpha != 1.0f)
                {
                    sprite.alpha = 1.0f;
                }
            }
        }
       

        // Map positions are on the X/Z plane, so the camera target uses the checkpoint's X and Z.
        mCameraScript.SetTarget(new Vector2(lInfo.Position.x, lInfo.Position.z));
        
        if (mSelected != null)
        {
            // The previous selection goes back to the filter colour if its shape's filter is on,
            // otherwise to the inactive colour.
            mSelected.renderer.material.color = mCheckpointsByShape[mCheckpointsInfo[mSelected].Shape].Active ? mFilterColor : mInactiveColor;
        }

        mSelected = _go;
        mSelected.renderer.material.color = mSelectedColor;

        mSectorIndexLabel.text = Loca.Get("Section") + " " + lInfo.Index;
        mSectorTerrainLabel.locaTag = Data.Terrains.Get(lInfo.TerrainType).LocaName;
        mSectorTerrainSprite.spriteName = Data.Terrains.Get(lInfo.TerrainType).SurfaceSpriteName;
        // Example: a WideCurve checkpoint gives the sprite "turn_w_yellow".
        mSectorShapeSprite.spriteName = "turn_" + GetShapeString(lInfo.Shape) + "_yellow";
    }

    /// <summary>
    /// Letter used in the turn sprite names: both straights map to "f", NormalCurve and NarrowCurve
    /// both map to "h", and unlisted shapes give an empty string.
    /// </summary>
    private string GetShapeString(CardShape _shape) 
    {
        string lString = string.Empty;
        switch (_shape)
        {
            case CardShape.NormalCurve:
                lString = "h"; break;
            case CardShape.NormalStraight:
                lString = "f"; break;
            case CardShape.SpecialStraight:
                lString = "f"; break;
            case CardShape.SShapedCurve:
                lString = "s"; break;
            case CardShape.NarrowCurve:
                lString = "h"; break;
            case CardShape.UShapedCurve:
                lString = "u"; break;
            case CardShape.WideCurve:
                lString = "w";break;

            default:break;
        }
        return lString;
    }

    /// <summary>
    /// Turns one shape filter on or off: recolours that shape's checkpoints except the selected
    /// one, which keeps the selection colour, and stores the flag that SelectCheckpoint reads when
    /// it deselects a checkpoint.
    /// </summary>
    private void SelectFilter(CardShape _filter, bool _active)
    {           
        AudioController.Play(_active ? "item_activate" : "item_deactivate", AudioHolder.AudioHolderTransform);

        foreach (GameObject lGO in mCheckpointsByShape[_filter].Checkpoints)
        {
            if (lGO != mSelected)
            {
                lGO.renderer.material.color = _active ? mFilterColor : mInactiveColor;
            }
        }

        mCheckpointsByShape[_filter].Active = _active;            
    }

    /// <summary>
    /// Opens pacenote selection for a slot, but only if the slot index is below the number of
    /// unlocked slots; the selected checkpoint's shape and the track's terrains are passed along.
    /// </summary>
    private void PickCard(uint _index)
    {
        if (_index < GameProgressManager.Instance.TotalUnlockedCardSlots)
        {
            AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
            ScreenToOpenOnClose = "SelectPacenoteScreen";
            SelectPacenoteScreen lSps = (SelectPacenoteScreen)ScreenManager.Instance.GetScreenInstance("SelectPacenoteScreen");
            CardShape? lTrackShape = null;
            if (mSelected != null)
            {
                lTrackShape = mCheckpointsInfo[mSelected].Shape;
            }
            lSps.InitValues(_index, mTrackType, lTrackShape, mTrackInfo.TerrainsFound, true, !TutorialManager.Instance.MenuTutorialFinished);
            // Set before ExitScreen so Close keeps the 3D track and Open skips reloading it on
            // return.
            mTransitionToPacenoteSelection = true;
            ExitScreen();
        }
    }

    /// <summary>
    /// Pinch amount for two touches: the sign says whether the fingers moved apart (+) or together
    /// (-), and the size is three times the length of their relative movement this frame. For
    /// example, two fingers each moving 10 px apart in opposite directions give +60, and
    /// UpdateScreen subtracts that from the zoom.
    /// </summary>
    private float GetZoomFactor()
    {
        var lResult = 0.0f;

        float lMagnitude = 0.0f;
        float lPreviousMagnitude = 0.0f;
            
        // Compares the finger distance now with the distance at the previous positions (position
        // minus deltaPosition).
        lMagnitude = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
        lPreviousMagnitude = ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition)).magnitude;

        lResult = Mathf.Sign(lMagnitude - lPreviousMagnitude) * (Input.GetTouch(0).deltaPosition - Input.GetTouch(1).deltaPosition).magnitude * 3;

        return lResult;
    }

    //______________________ BUTTON EVENTS_________________________//

    private void OnCardDropped(GameObject _sender)
    {       
        // Starts the snap-back delay. An OnDrop on another card within that time cancels it by a
        // swap, and the raised depth keeps the card drawn on top meanwhile.
        if (mLastDraggedCard == _sender)
        {
            mWaitForDropTimer = TIME_TO_DISCARD_ON_DROP;
            ChangeDepth(mLastDraggedCard, 100);
        }

    }

    /// <summary>
    /// Press toggle on a card: only unlocked cards that are empty or special can be marked for
    /// moving, and only when no other card is marked and no drag is in progress. Releasing the
    /// marked card clears the mark.
    /// </summary>
    private void OnCardPressed(GameObject _sender)
    {
        if (!mLockInput)
        { 
            UIToggleButtonScreenMessage lButton = _sender.GetComponent<UIToggleButtonScreenMessage>();
            UIMenuCard lMenuCard = mCardButtonsByGO[_sender];
            if (lMenuCard.MenuCardType != UIMenuCard.UIMenuCardType.SmallCardLocked && (lMenuCard.MenuCardType != UIMenuCard.UIMenuCardType.SmallCard || lMenuCard.CardData.IsSpecialCard))
            {
                bool lSelect = lButton.Pressed;
                uint lIndex = GetIndex(_sender);
                if (lSelect)
                {
                    if (mMenuCardSelectedToMove == -1 && mLastDraggedCard == null)
                    {
                        lMenuCard.SetHighlight(lSelect);
                        mMenuCardSelectedToMove = (int)lIndex;
                    }
                }
                else if (lIndex == mMenuCardSelectedToMove)
                {
                    mMenuCardSelectedToMove = -1;
                    lMenuCard.SetHighlight(lButton.Pressed);
                }  
            }
        }
    }

    /// <summary>
    /// Linear search of the slot array for the card's wrapper; a card not found gives 6, the array
    /// length. _go must be a key of mCardButtonsByGO, or the lookup throws.
    /// </summary>
    private uint GetIndex(GameObject _go)
    {
        uint lResult = 0;
        UIMenuCard lCard = mCardButtonsByGO[_go];
        while (lResult < mCardButtonsByIndex.Length && mCardButtonsByIndex[lResult] != lCard)
            ++lResult;

        return lResult;
    }

    /// <summary>
    /// Tap on a slot card: slots 0 and 1 only show a message, and the others go to PickCard. Taps
    /// are ignored while a card is dragged or input is locked.
    /// </summary>
    private void OnCardSelected(GameObject _sender)
    {
        if (mLastDraggedCard == null && !mLockInput)
        {
            uint lIndex = GetIndex(_sender);
            if (lIndex < 2)
            {
                AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
                ((MessageScreen)ScreenManager.Instance.OpenScreen("MessageScreen")).Init("MENU_RALLYOVERVIEW_PICKSTANDARDCARD");
            }
            else
                PickCard(lIndex);

            mTimeDragging = -1.0f;
        }
    }

    /// <summary>
    /// Separate handlers per slot, all routed to OnCardSelected, which works out the slot from the
    /// sender.
    /// </summary>
    private void OnCardSelected1(GameObject _sender)
    {
        OnCardSelected(_sender);
    }

    private void OnCardSelected2(GameObject _sender)
    {
        OnCardSelected(_sender);
    }

    private void OnCardSelected3(GameObject _sender)
    {
        OnCardSelected(_sender);
    }

    private void OnCardSelected4(GameObject _sender)
    {
        OnCardSelected(_sender);
    }

    private void OnCardSelected5(GameObject _sender)
    {
        OnCardSelected(_sender);
    }

    private void OnCardSelected6(GameObject _sender)
    {
        OnCardSelected(_sender);
    }
    /// <summary>
    /// Picks slot 2 directly, subject to the same unlocked-slot check in PickCard.
    /// </summary>
    public void OnSlot2Selected()
    {
        PickCard(2);
    }
    /// <summary>
    /// While the left arrow is held, its highlight frame follows whether the pointer is inside, but
    /// only when there is a checkpoint to the left; holding the arrow also ends any map press.
    /// </summary>
    private void OnGoLeftClicked(GameObject _sender)
    {
        UIExtButton lButtonObject = _sender.GetComponent<UIExtButton>();
        CheckpointInfo lInfo = mCheckpointsInfo[mSelected];
        if (lInfo.Index - 1 > 0)
        {
            mButtonLeftHihglightedFrame.enabled = lButtonObject.Inside;
        }
        mTimeDragging = -1.0f;
    }
    private void OnGoRightClicked(GameObject _sender)
    {
        UIExtButton lButtonObject = _sender.GetComponent<UIExtButton>();
        CheckpointInfo lInfo = mCheckpointsInfo[mSelected];
        if (lInfo.Index - 1 < mCheckpointGOs.Length - 1)
        {
            mButtonRightHihglightedFrame.enabled = lButtonObject.Inside;
        }
        mTimeDragging = -1.0f;
    }   

    /// <summary>
    /// Index - 1 is the current array slot, so mCheckpointGOs[Index] is the next checkpoint; the
    /// last checkpoint has no next, and only the highlight is cleared.
    /// </summary>
    private void OnGoRightReleasedInside(GameObject _sender)
    {
        CheckpointInfo lInfo = mCheckpointsInfo[mSelected];

        if (lInfo.Index - 1 < mCheckpointGOs.Length - 1)
        {
            SelectCheckpoint(mCheckpointGOs[lInfo.Index - 1 + 1]);
        }

        mButtonRightHihglightedFrame.enabled = false;
    }

    /// <summary>
    /// Steps to slot Index - 2, the previous checkpoint; nothing is selected from the first one.
    /// </summary>
    private void OnGoLeftReleasedInside(GameObject _sender)
    {
        CheckpointInfo lInfo = mCheckpointsInfo[mSelected];

        if (lInfo.Index - 1 > 0)
        {
            SelectCheckpoint(mCheckpointGOs[lInfo.Index - 1 - 1]);
        }

        mButtonLeftHihglightedFrame.enabled = false;
    }


    /// <summary>
    /// Each filter handler first applies the single-filter rule and then recolours its own shape;
    /// the letter-to-shape mapping matches the labels set in LoadTrack.
    /// </summary>
    private void OnFilterFClicked(GameObject _sender)
    {
        UIToggleButtonScreenMessage lToggle = _sender.GetComponent<UIToggleButtonScreenMessage>();

        SwitchLastCurveOptionWith(lToggle);

        SelectFilter(CardShape.SpecialStraight, lToggle.Toggled);
    }

    private void OnFilterSClicked(GameObject _sender)
    {
        UIToggleButtonScreenMessage lToggle = _sender.GetComponent<UIToggleButtonScreenMessage>();

        SwitchLastCurveOptionWith(lToggle);
                      
        SelectFilter(CardShape.SShapedCurve, lToggle.Toggled);

     }

    private void OnFilterHClicked(GameObject _sender)
    {
        UIToggleButtonScreenMessage lToggle = _sender.GetComponent<UIToggleButtonScreenMessage>();

        SwitchLastCurveOptionWith(lToggle);

        SelectFilter(CardShape.NarrowCurve, lToggle.Toggled);           
    }

    private void OnFilterWClicked(GameObject _sender)
    {
        UIToggleButtonScreenMessage lToggle = _sender.GetComponent<UIToggleButtonScreenMessage>();

        SwitchLastCurveOptionWith(lToggle);

        SelectFilter(CardShape.WideCurve, lToggle.Toggled);
                
    }

    private void OnFilterUClicked(GameObject _sender)
    {
        UIToggleButtonScreenMessage lToggle = _sender.GetComponent<UIToggleButtonScreenMessage>();

        SwitchLastCurveOptionWith(lToggle);

        SelectFilter(CardShape.UShapedCurve, lToggle.Toggled);       
    }
   
    /// <summary>
    /// Hides the tutorial popup on the press event only.
    /// </summary>
    private void OnCloseTutorialPopupPressed(GameObject _sender)
    {
        if (_sender.GetComponent<UIExtButton>().Pressed)
        {
            mTutorialMessage.Show(false);
        }
    }
    
    /// <summary>
    /// Only the first drag is accepted while mLastDraggedCard is null: the top bar and the other
    /// draggable slots are locked until the drop is resolved in UpdateScreen, and the dragged
    /// card's press highlight is cleared.
    /// </summary>
    private void OnDragStarted(GameObject _sender)
    {
        if (object.ReferenceEquals(mLastDraggedCard,null))
        {
            TopBar.Instance.EnableButtons(false);
            mLastDraggedCard = _sender;
            for (int i = 2; i < 6; ++i)
            {
                GameObject lCard = mBottomCards[i];
                if (lCard != _sender)
                {
                    lCard.GetComponent<UIExtDragDropObject>().AllowDrag = false;
                }
                mCardButtonsByGO[_sender].SetHighlight(false);
            }           
        }
    }

    /// <summary>
    /// Called on the card that receives a drop (_sender), while mLastDraggedCard is the card being
    /// dragged. A swap starts only when no swap is running, neither card is locked, and both are in
    /// slots 2 to 5.
    /// </summary>
    private void OnDrop(GameObject _sender)
    {
        mTutorialMessage.Show(false);
        if (mSwitchCardsTransitionTime < 0 && mLastDraggedCard != null)
        {
            UIMenuCard lMenuCard1 = mCardButtonsByGO[_sender];
            UIMenuCard lMenuCard2 = mCardButtonsByGO[mLastDraggedCard];
            if (lMenuCard1.MenuCardType != UIMenuCard.UIMenuCardType.SmallCardLocked && lMenuCard2.MenuCardType != UIMenuCard.UIMenuCardType.SmallCardLocked)
            { 
                int lCardIndex1 = lMenuCard1.MenuCardType == UIMenuCard.UIMenuCardType.SmallCardUnselected ? -1 : lMenuCard1.CardData.Id;
                int lCardIndex2 = lMenuCard2.MenuCardType == UIMenuCard.UIMenuCardType.SmallCardUnselected ? -1 : lMenuCard2.CardData.Id;

                uint lCardFirstIndex = GetIndex(_sender);
                uint lCardSecondIndex = GetIndex(mLastDraggedCard);
                                
                // Swaps only happen between slots 2 to 5. Only a swap cancels the pending
                // snap-back from OnCardDropped; any other drop lets the card go back to its slot.
                if (lCardFirstIndex >= 2 && lCardSecondIndex >= 2)
                {
                    mWaitForDropTimer = -1;
                    for (int i = 2; i < 6; ++i)
                    {
                        GameObject lCard = mBottomCards[i];
                        lCard.GetComponent<UIExtDragDropObject>().AllowDrag = false;
                        // Colliders are switched off during the swap so no further presses or
                        // drops hit the moving cards.
                        lCard.collider.enabled = false;
                    }
                    mSwitchingCardsTransforms = new Transform[2];
                    mSwitchingCardsTransforms[0] = _sender.transform;
                    mSwitchingCardsTransforms[1] = mLastDraggedCard.transform;

                    // The dragged card already got +100 in OnCardDropped, so it ends at +250 and
                    // the target card at +100; UpdateScreen takes off the same amounts when the
                    // swap ends.
                    ChangeDepth(_sender, 100);
                    ChangeDepth(mLastDraggedCard, 150);
                                
                    mSwitchCardsDestinies = new Vector3[2][];
                    mSwitchCardsDestinies[0] = new Vector3[2];
                    mSwitchCardsDestinies[1] = new Vector3[2];

                    // Each card moves to the other card's rest slot position.
                    mSwitchCardsDestinies[0][0] = mMenuCardsInitPos[lCardSecondIndex];
                    mSwitchCardsDestinies[1][0] = mMenuCardsInitPos[lCardFirstIndex];

                                   
                    mSwitchCardsDestinies[0][1] = _sender.transform.localPosition;
                    mSwitchCardsDestinies[1][1] = mLastDraggedCard.transform.localPosition;
                                                   
                    mSwitchCardsTransitionTime = TIME_TO_SWITCH_CARDS;
                }
            }
        }
    }

    /// <summary>
    /// Map presses need no handling here; UpdateScreen reads touches directly.
    /// </summary>
    private void OnPressMap(GameObject _sender)
    {

    }
    //________________________Update_____________________________________//


    public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen)
    {
        // The base update always runs; the rest only runs while this screen is in front.
        base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);

        if (_otherScreenHasFocus || _coveredByOtherScreen)
            return;

        // Input cards particles and input lock        
        for (int lIndex = mCardIndexToUnlock.Count - 1; lIndex > -1; lIndex--)
        {
            // Walks backwards so that RemoveAt does not skip the entry after the one removed; a
            // slot leaves the queue once its particles report done.
            if (mCardButtonsByIndex[mCardIndexToUnlock[lIndex]].UpdateParticles())
            {
                mCardIndexToUnlock.RemoveAt(lIndex);
            }
            // Runs when the last queued slot is removed: the current level is recorded so later
            // visits do not replay the unlocks, and a 1 s delay starts before input is freed.
            if (mCardIndexToUnlock.Count == 0)
            {
                GameProgressManager.Instance.LastLevelEnteringROS = (int)GameProgressManager.Instance.CurrentLevel;
                mTimerForUnlockInput = 1.0f;
            }
        }

        // After the delay, input, the top bar and drags on slots 2 to 5 are restored.
        if (mCardIndexToUnlock.Count == 0 && mTimerForUnlockInput > 0.0f)
        {
            mTimerForUnlockInput -= Time.deltaTime;
            if (mTimerForUnlockInput <= 0.0f)
            {
                mLockInput = false;
                TopBar.Instance.EnableButtons(true);

                for (int i = 2; i < 6; ++i)
                {
                    GameObject lCard = mBottomCards[i];
                    lCard.GetComponent<UIExtDragDropObject>().AllowDrag = true;
                }
            }
        }

        // Three exclusive modes in order of priority: a running swap animation, a pending drop
        // window, and otherwise map touch input.
        if (mSwitchCardsTransitionTime >= 0)
        {
            mSwitchCardsTransitionTime -= Time.deltaTime;
            // Swap finished: the cards are placed, the saved order is swapped, the depths are
            // restored, and the slot arrays, names and parents are exchanged so every slot-indexed
            // lookup matches the new layout.
            if (mSwitchCardsTransitionTime < 0)
            {                
                // Do the switch
                UIMenuCard lMenuCard1 = mCardButtonsByGO[mSwitchingCardsTransforms[0].gameObject];
                UIMenuCard lMenuCard2 = mCardButtonsByGO[mSwitchingCardsTransforms[1].gameObject];

                int lCardIndex1 = lMenuCard1.MenuCardType == UIMenuCard.UIMenuCardType.SmallCardUnselected ? -1 : lMenuCard1.CardData.Id;
                int lCardIndex2 = lMenuCard2.MenuCardType == UIMenuCard.UIMenuCardType.SmallCardUnselected ? -1 : lMenuCard2.CardData.Id;

                uint lCardFirstIndex = GetIndex(mSwitchingCardsTransforms[0].gameObject);
                uint lCardSecondIndex = GetIndex(mSwitchingCardsTransforms[1].gameObject);



                mSwitchingCardsTransforms[0].localPosition = mSwitchCardsDestinies[0][0];
                mSwitchingCardsTransforms[1].localPosition = mSwitchCardsDestinies[1][0];
                // Persists the new order for this track using the slot indices from before the
                // arrays are swapped.
                GameProgressManager.Instance.SwitchCards(mTrackType, lCardFirstIndex, lCardSecondIndex);
                ChangeDepth(mSwitchingCardsTransforms[0].gameObject, -100);
                ChangeDepth(mSwitchingCardsTransforms[1].gameObject, -250);


                // mCardButtonsByIndex and mBottomCards are swapped together so GetIndex and the
                // slot loops keep pointing at the card now in each slot.
                UIMenuCard lMenuCard = mCardButtonsByIndex[lCardFirstIndex];

                mCardButtonsByIndex[lCardFirstIndex] = mCardButtonsByIndex[lCardSecondIndex];
                mCardButtonsByIndex[lCardSecondIndex] = lMenuCard;


                // Switch object names
                string lName = mSwitchingCardsTransforms[0].name;
                mSwitchingCardsTransforms[0].name = mSwitchingCardsTransforms[1].name;
                mSwitchingCardsTransforms[1].name = lName;

                Transform lParent = mSwitchingCardsTransforms[0].parent;
                mSwitchingCardsTransforms[0].parent = mSwitchingCardsTransforms[1].parent;
                mSwitchingCardsTransforms[1].parent = lParent;

                GameObject lGO = mBottomCards[lCardFirstIndex];
                mBottomCards[lCardFirstIndex] = mBottomCards[lCardSecondIndex];
                mBottomCards[lCardSecondIndex] = lGO;



                // Clearing the dragged card re-opens drags and taps, and drags and colliders come
                // back on for slots 2 to 5.
                mLastDraggedCard = null;

                for (int i = 2; i < 6; ++i)
                {
                    GameObject lCard = mBottomCards[i];
                    lCard.GetComponent<UIExtDragDropObject>().AllowDrag = true;
                    lCard.collider.enabled = true;
                }

                mWaitForDropTimer = -1.0f;
                mSwitchCardsTransitionTime = -1;
                TopBar.Instance.EnableButtons(true);

            }
            else
            {
                // t runs from 1 down to 0 as time runs out, so each card moves from its drop
                // position [1] to its new slot [0]. For example, with 0.1 s left it is halfway.
                mSwitchingCardsTransforms[0].localPosition = Vector3.Lerp(mSwitchCardsDestinies[0][0], mSwitchCardsDestinies[0][1], mSwitchCardsTransitionTime / TIME_TO_SWITCH_CARDS);
                mSwitchingCardsTransforms[1].localPosition = Vector3.Lerp(mSwitchCardsDestinies[1][0], mSwitchCardsDestinies[1][1], mSwitchCardsTransitionTime / TIME_TO_SWITCH_CARDS);
            }
        }else if (mWaitForDropTimer > 0)
        {
            // No swap came within the window, so the dragged card snaps back to its own slot, its
            // +100 depth is removed, and drags are freed again.
            mWaitForDropTimer -= Time.deltaTime;
            if (mWaitForDropTimer < 0)
            {
                mLastDraggedCard.transform.localPosition = mMenuCardsInitPos[GetIndex(mLastDraggedCard)];
                ChangeDepth(mLastDraggedCard, -100);
                mLastDraggedCard = null;
                for (int i = 2; i < 6; ++i)
                {
                    GameObject lCard = mBottomCards[i];
                    lCard.GetComponent<UIExtDragDropObject>().AllowDrag = true;
                }
                mSwitchCardsTransitionTime = -1;
                TopBar.Instance.EnableButtons(true);
            }
        }
        else
        {
            // Map input is skipped while a card is still being dragged, so a card drag does not
            // also pan the map.
            bool lTestTouch = true;
            if (!object.ReferenceEquals(mLastDraggedCard, null) && mLastDraggedCard.GetComponent<UIExtDragDropObject>().Dragging)
            {
                lTestTouch = false;
            }

            if (lTestTouch) 
            {
                // With no fingers down every gesture state resets, which is the only place
                // mDraggingAllowed comes back after a pinch.
                if (Input.touchCount == 0)
                {
                    mDraggingAllowed = true;
                    mDraggingTrackMap = false;
                    mPinchZooming = false;
                }
                // A gesture ends as soon as the finger count no longer matches it, so a pinch
                // never turns into a pan, or the reverse, in the same frame.
                if (mPinchZooming && Input.touchCount != 2)
                {
                    mPinchZooming = false;
                }
                if (mDraggingTrackMap && Input.touchCount != 1)
                {
                    mDraggingTrackMap = false;
                }
                 
                if (!mDraggingTrackMap && Input.touchCount == 2)
                {
                        
                    if (Input.GetTouch(0).phase == TouchPhase.Moved ||
                        Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        // Pinch zoom changes the orthographic size (a smaller size zooms in),
                        // clamped between 550 and 2500, and blocks panning and tapping until all
                        // fingers are lifted.
                        mCamera.orthographicSize = Mathf.Clamp(mCamera.orthographicSize - GetZoomFactor(), 550, 2500);
                        mPinchZooming = true;
                        mDraggingTrackMap = false;
                        mDraggingAllowed = false;
                    
                    }
                        
                }
                else if (!mPinchZooming && Input.touchCount == 1)
                {
                    mPinchZooming = false;

                    // A card marked with a press takes priority; the map ignores single touches
                    // until the mark is cleared.
                    if (mMenuCardSelectedToMove < 0)
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            // The touch point is stored relative to the camera so that later
                            // frames measure finger movement, not camera movement.
                            mLastTouchPos = mCamera.ScreenToWorldPoint(Input.mousePosition) - mCamera.transform.position;
                            mTimeDragging = 0.0f;
                        }
                        else if (Input.GetMouseButtonUp(0))
                        {

                            // A release counts as a tap only while mTimeDragging is still below
                            // 0.5, counting time and drag distance together.
                            if ( mDraggingAllowed && mTimeDragging >= 0.0f && mTimeDragging < MAX_TIME_FOR_CLICK)
                            {                       

                                Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
                                RaycastHit hit;

                                // The raycast uses the background camera and can hit any collider;
                                // only a checkpoint of this map is selected.
                                if (Physics.Raycast(ray, out hit) && mCheckpointsInfo.ContainsKey(hit.transform.gameObject))
                                {
                                    SelectCheckpoint(hit.transform.gameObject);                                                   
                                }
                            }
                            mTimeDragging = -1.0f;
                        }
                        
                        else if (mDraggingAllowed && Input.GetMouseButton(0))
                        {
                            if (Input.GetTouch(0).phase == TouchPhase.Moved && mTimeDragging >= 0.0)
                            {
                                mTimeDragging += Time.deltaTime;
                                Vector3 lCurrentPos = mCamera.ScreenToWorldPoint(Input.mousePosition) - mCamera.transform.position;
                                Vector3 lMoveTo = lCurrentPos - mLastTouchPos;
                                // Distance also adds to the press time: moving 7.5 world units
                                // adds 0.5, enough on its own to turn the release into a drag
                                // instead of a tap.
                                mTimeDragging += lMoveTo.magnitude/ 15.0f;
                                // The camera moves against the finger movement, so the map follows
                                // the finger; the target position is handed to the camera script.
                                mCameraScript.JumpToPosition(mCamera.transform.position - lMoveTo);
                                mLastTouchPos = lCurrentPos;
                                mDraggingTrackMap = true;
                            }
                        }
                    }
                }
            }
        }
       
    }

    /// <summary>
    /// Destroys the track, banners and checkpoints unless they are kept for pacenote selection,
    /// then starts loading the queued track if there is one.
    /// </summary>
    public override void Close()
    {
        base.Close();        
        
        // This check uses the flag as it is at close time; PickCard sets it just before
        // ExitScreen.
        if (!mTransitionToPacenoteSelection)
        {
            Destroy(mCurrentTrack);
            Destroy(mStartBanner);
            Destroy(mEndBanner);

            foreach (GameObject lCheckpoint in mCheckpointGOs)
            {
                Destroy(lCheckpoint);
            }
        }

        // The track is read from the nullable field before it is cleared, and the top bar is
        // hidden while the game scene loads.
        if (mTrackOnClose != null)
        {            
            FlurryEventTracker.Instance.SendStartRallyEvent((TrackType)mTrackOnClose);
            Loader.StartLoadingGameScene(mTrackOnClose.Value);
            mTrackOnClose = null;
            TransitionOff = TransitionType.Animation;
            TopBar.Instance.Hide();
        }
    }

    /// <summary>
    /// With a track queued, the screen fades to black instead of using its usual transition off.
    /// </summary>
    public override void ExitScreen()
    {
        mTutorialMessage.Show(false);
        if (mTrackOnClose != null)
        {
            TransitionOff = TransitionType.FadeBlack;
        }
        base.ExitScreen();
    }

    /// <summary>
    /// The back button goes through the top bar's return handling, the same path as its on-screen
    /// return button.
    /// </summary>
    public override void HandleAndroidBackButton()
    {
        TopBar.Instance.OnReturn(this.gameObject);
    }
}
