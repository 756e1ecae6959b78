/*
 * Lets the player pick a pacenote card for one slot of a track's selected cards, filtered by
 * shape, terrain and level. InitValues stores the slot, track and preset filters. Open resets the
 * PacenotesHandler, registers its card colliders, applies those filters and centers the scroller.
 * Close unregisters the colliders and clears the handler. Toggle and button messages feed filter
 * changes and card clicks into the handler, and each toggle handler then hides the use button and
 * recenters. Each frame UpdateScreen dims the arrows at the list ends, passes the panel's x
 * position to the handler and advances any eased panel move. Confirming a card runs level,
 * card-type and duplicate checks before GameProgressManager stores it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SelectPacenoteScreen : ScreenBase
{
	/// <summary>
	/// Length in seconds of one eased panel move; UpdateScreen counts mDraggablePanelAnimationTimer
	/// down from this value.
	/// </summary>
	private const float DRAGGABLEPANEL_LEFTRIGHT_DURATION = 0.3f;
	/// <summary>
	/// Distance of one eased panel step; each frame the distance still to go is this value scaled
	/// by the unfinished eased fraction.
	/// </summary>
	private const float DRAGGABLEPANEL_LEFTRIGHT_DISTANCE = 165.0f;
	/// <summary>
	/// Offset applied once on the first opening transition; it equals two 165 steps to the left.
	/// </summary>
	private const float DRAGGABLEPANEL_MINIMUM = -330.0f;

	/// <summary>
	/// Set in Awake, so Instance is the most recently awakened screen and is null before any Awake.
	/// </summary>
	private static SelectPacenoteScreen sInstance;
	public static SelectPacenoteScreen Instance
	{
		get { return sInstance; }
	}

	[SerializeField]
	public GameObject CardPrefab;

	private PacenotesHandler mPacenotesHandler;
	private UIDraggablePanel mDraggablePanel;
	/// <summary>
	/// Seconds left in the current eased move; zero means no move is running.
	/// </summary>
	private float mDraggablePanelAnimationTimer;
	/// <summary>
	/// Signed distance the panel still has to travel; its sign picks the direction of the step.
	/// </summary>
	private float mDraggablePanelAnimationRemainingDist;
	/// <summary>
	/// Panel momentum from the previous input-active frame, used to detect the start of a drag for
	/// the swipe sound.
	/// </summary>
	private Vector3 mDraggablePanelLastMomentum;

	/// <summary>
	/// Index of the slot being edited within the track's selected cards; it is dropped from the
	/// skip list and exempt from the duplicate check.
	/// </summary>
	private uint mCardPosition;
	private TrackType mCurrentTrack;
	private List<TerrainType> mTerrainFilters;
	/// <summary>
	/// Preset shape filter for the next SetInitialFilters, which clears it after use.
	/// </summary>
	private CardShape? mTutorialShape;

	private GameObject mUsePacenoteButton;
	private UISwipeDetector mSwipeDetector;

	private UIToggleButtonScreenMessage mFilterHtbsm;
	private UIToggleButtonScreenMessage mFilterAsphalt;
	private UIToggleButtonScreenMessage mFilterDirt;
	private UIToggleButtonScreenMessage mFilterGravel;
	private UIToggleButtonScreenMessage mFilterSnow;
	private UIToggleButtonScreenMessage mFilterLoam;
	private UIToggleButtonScreenMessage mFilterMud;
	private UIToggleButtonScreenMessage mFilterSand;
	private UIToggleButtonScreenMessage mFilterTarmac;
	private UIToggleButtonScreenMessage mShowOnlyFilter;

	private UIExtCenterScrolling mCenterOnChild;

	private UISprite mButtonLeft;
	private UISprite mButtonRight;

	private Transform mGrid;
	/// <summary>
	/// Open collects the card colliders from under this object, not from the grid.
	/// </summary>
	private Transform mGridTempParent;
	/// <summary>
	/// Card colliders added to the shared mColliders list in Open and removed again in Close.
	/// </summary>
	private Collider[] mGridColliders;

	/// <summary>
	/// True from Awake until the first opening transition has applied the initial panel offset.
	/// </summary>
	private bool mFirstInit = false;

	private UILocaLabel mUseSelectedPacenoteLabel;
	private Transform mStartArrowsSpriteTrans;

	protected override void Awake()
	{
		base.Awake();

		sInstance = this;

		mDraggablePanelAnimationTimer = 0.0f;
		mDraggablePanelAnimationRemainingDist = 0.0f;

		mCenterOnChild = transform.GetComponentInChildren<UIExtCenterScrolling>();

		mSwipeDetector = transform.FindChild("AnimationCards/AnchorCenter/ScrollAreaCollider").GetComponent<UISwipeDetector>();
		mUsePacenoteButton = transform.FindChild("Panel/AnimationUsePacenote").gameObject;

		// find filter toggles
		mFilterHtbsm = GameObject.Find("ShapeFilters/FilterH").GetComponent<UIToggleButtonScreenMessage>();
		mFilterAsphalt = GameObject.Find("TerrainFilters/FilterAsphalt").GetComponent<UIToggleButtonScreenMessage>();
		mFilterDirt = GameObject.Find("TerrainFilters/FilterDirt").GetComponent<UIToggleButtonScreenMessage>();
		mFilterGravel = GameObject.Find("TerrainFilters/FilterGravel").GetComponent<UIToggleButtonScreenMessage>();
		mFilterSnow = GameObject.Find("TerrainFilters/FilterSnow").GetComponent<UIToggleButtonScreenMessage>();
		mFilterLoam = GameObject.Find("TerrainFilters/FilterLoam").GetComponent<UIToggleButtonScreenMessage>();
		mFilterMud = GameObject.Find("TerrainFilters/FilterMud").GetComponent<UIToggleButtonScreenMessage>();
		mFilterSand = GameObject.Find("TerrainFilters/FilterSand").GetComponent<UIToggleButtonScreenMessage>();
		mFilterTarmac = GameObject.Find("TerrainFilters/FilterTarmac").GetComponent<UIToggleButtonScreenMessage>();
		mShowOnlyFilter = GameObject.Find("ShowOnlyFilter/CheckOnly").GetComponent<UIToggleButtonScreenMessage>();

		mButtonLeft = transform.FindChild("Panel/AnimationLeft/AnchorLeft/ButtonLeft/Background").GetComponent<UISprite>();
		mButtonRight = transform.FindChild("Panel/AnimationRight/AnchorRight/ButtonRight/Background").GetComponent<UISprite>();

		mDraggablePanel = GetComponentInChildren<UIDraggablePanel>();
		mGrid = GetComponentInChildren<UIGrid>().transform;

		// create temporary parent so grid doesn't resort pacenotes unnecessarily
		mGridTempParent = new GameObject("DisabledGridPacenotes").transform;
		// Parented three levels above the grid, so it sits outside the grid's own hierarchy.
		mGridTempParent.parent = mGrid.parent.parent.parent;

		// All card filtering, selection and scroll indexes used below come from this handler.
		mPacenotesHandler = new PacenotesHandler(mGrid, mGridTempParent, this, CardPrefab, mDraggablePanel);

		mUseSelectedPacenoteLabel = transform.Find("Panel/AnimationUsePacenote/AnchorBottomRight/LocaLabel").GetComponent<UILocaLabel>();
		mStartArrowsSpriteTrans = transform.Find("Panel/AnimationUsePacenote/AnchorBottomRight/Sprite (doublearrow_forward)").GetComponent<UISprite>().transform;

		// Lets AnimateTransition apply the initial panel offset exactly once.
		mFirstInit = true;
	}

	protected override void Start()
	{
		base.Start();
		// Rounding puts the arrows on a whole x unit. For example, a label x of 212.6 moves the
		// arrows to 213, with y and z unchanged.
		int labelX = Mathf.RoundToInt(mUseSelectedPacenoteLabel.transform.localPosition.x);
		mStartArrowsSpriteTrans.localPosition = new Vector3(labelX, mStartArrowsSpriteTrans.localPosition.y, mStartArrowsSpriteTrans.localPosition.z);
	}

	/// <summary>
	/// Must be called before Open, because SetInitialFilters reads the track, slot, shape and
	/// terrain filters stored here. The shape (the tutorial's, else the selected section's) is
	/// consumed once, by the next SetInitialFilters.
	/// </summary>
	public void InitValues(uint _cardPos, TrackType _track, CardShape? _shape, List<TerrainType> _terrainFilters, bool _comingFromRallyOverview, bool _tutorialDisplay)
	{
		mCardPosition = _cardPos;
		mCurrentTrack = _track;
		mTerrainFilters = _terrainFilters;
		mTutorialShape = _shape;

		// This changes only where the screen returns on close; otherwise ScreenToOpenOnClose is
		// left as it was.
		if (_comingFromRallyOverview)
		{
			ScreenToOpenOnClose = "RallyOverviewScreen";
		}

		// The tutorial overrides any passed shape with the narrow curve, whose toggle is the H
		// filter.
		if (_tutorialDisplay)
		{
			mTutorialShape = CardShape.NarrowCurve;
		}
	}

	public override void Open()
	{
		base.Open();
		mPacenotesHandler.Reset();

		// Only active colliders are collected. Each follows InputActive and joins the screen's
		// collider list so that Close can remove it.
		mGridColliders = mGridTempParent.GetComponentsInChildren<Collider>(false);
		foreach (Collider collider in mGridColliders)
		{
			collider.enabled = InputActive;
			mColliders.Add(collider);
		}

		// The use button stays hidden until OnCardToggled finds a selected card.
		mUsePacenoteButton.SetActiveRecursively(false);

		TopBar.Instance.UpdateTopBar(this, "RallyOverviewScreen", "HEADLINE_PacenoteSelection", true, false, true, false, false, true);
		// The matching unsubscription happens in ExitScreen.
		mSwipeDetector.OnSwipe += new UISwipeDetector.OnSwipeDelegate(OnSwipe);

		SetInitialFilters();

		// Centers the scroller on child index 2, as AfterFilterChange does after every toggle.
		mCenterOnChild.CenterOn(2);
		mDraggablePanelLastMomentum = Vector3.zero;
	}

	/// <summary>
	/// Turns on the preset toggles and hands the shape, terrain and skip lists to the handler in
	/// one SelectFilters call.
	/// </summary>
	public void SetInitialFilters()
	{
		List<CardShape> filterShapeList = new List<CardShape>();

		// The preset shape applies only to the first filter setup after InitValues, because it
		// is cleared here.
		if (mTutorialShape != null)
		{
			filterShapeList.Add((CardShape)mTutorialShape);
			GetShapeFilter((CardShape)mTutorialShape).SetToggled(true, false);
			mTutorialShape = null;
		}

		// A null list turns on no terrain toggle but is still passed on to SelectFilters.
		if (mTerrainFilters != null)
		{
			foreach (TerrainType terrainType in mTerrainFilters)
			{
				switch (terrainType)
				{
					case TerrainType.Asphalt:
						mFilterAsphalt.SetToggled(true, false);
						break;
					case TerrainType.Dirt:
						mFilterDirt.SetToggled(true, false);
						break;
					case TerrainType.Gravel:
						mFilterGravel.SetToggled(true, false);
						break;
					// Ice terrain is shown by the snow toggle.
					case TerrainType.Ice:
						mFilterSnow.SetToggled(true, false);
						break;
					case TerrainType.Loam:
						mFilterLoam.SetToggled(true, false);
						break;
					case TerrainType.Mud:
						mFilterMud.SetToggled(true, false);
						break;
					case TerrainType.Sand:
						mFilterSand.SetToggled(true, false);
						break;
					case TerrainType.Tarmac:
						mFilterTarmac.SetToggled(true, false);
						break;
					default:
						break;
				}
			}
		}

		// The show-only toggle is switched on at every setup; OnShowOnlyToggled maps it to the
		// handler's level filter.
		mShowOnlyFilter.SetToggled(true, false);

		IEnumerable<int> selected = GameProgressManager.Instance.GetSelectedCards(mCurrentTrack);
		List<int> skipInIndexList = new List<int>(selected);
		// Removes the edited slot's entry so its current card stays selectable. For example,
		// selected cards [4, 7, 9] with mCardPosition 1 give a skip list of [4, 9]. mCardPosition
		// must be below the number of selected cards, or RemoveAt throws
		// ArgumentOutOfRangeException.
		skipInIndexList.RemoveAt((int)mCardPosition);

		mPacenotesHandler.SelectFilters(filterShapeList, mTerrainFilters, true, skipInIndexList);
	}

	/// <summary>
	/// The filter toggle of a checkpoint shape.
	/// </summary>
	private UIToggleButtonScreenMessage GetShapeFilter(CardShape _shape)
	{
		// Narrow curves and any shape not listed below fall through to the H toggle.
		string letter = "H";
		switch (_shape)
		{
			case CardShape.SpecialStraight: letter = "F"; break;
			case CardShape.SShapedCurve: letter = "S"; break;
			case CardShape.UShapedCurve: letter = "U"; break;
			case CardShape.WideCurve: letter = "W"; break;
		}
		// The toggle is looked up by scene path on every call rather than taken from the cached
		// fields.
		return GameObject.Find("ShapeFilters/Filter" + letter).GetComponent<UIToggleButtonScreenMessage>();
	}

	protected override void AnimateTransition(bool _transitionOn, bool _firstFrame, bool _lastFrame)
	{
		base.AnimateTransition(_transitionOn, _firstFrame, _lastFrame);

		// Moves the panel 330 units left once, on the first frame of the first opening transition
		// after Awake.
		if (_transitionOn && _firstFrame && mFirstInit)
		{
			mDraggablePanel.MoveRelative(new Vector3(DRAGGABLEPANEL_MINIMUM, 0.0f, 0.0f));
			mFirstInit = false;
		}

		// The tutorial is notified only when the opening transition has finished.
		if (_transitionOn && _lastFrame)
		{
			TutorialManager.Instance.SelectPacenoteScreenOpened();
		}
	}

	public override void UpdateScreen(bool _otherScreenHasFocus, bool _coveredByOtherScreen)
	{
		base.UpdateScreen(_otherScreenHasFocus, _coveredByOtherScreen);

		// The left arrow is dimmed and its button disabled only when the scroller is at its left
		// edge and the handler's leftmost index is 0. The alpha check makes each switch happen
		// once per state rather than every frame.
		if (mCenterOnChild.OnLeftEdge && mPacenotesHandler.LeftIndex == 0)
		{
			if (mButtonLeft.alpha != 0.5f)
			{
				mButtonLeft.alpha = 0.5f;
				mButtonLeft.transform.parent.GetComponent<UIExtButton>().enabled = false;
			}
		}
		else
		{
			if (mButtonLeft.alpha != 1.0f)
			{
				mButtonLeft.alpha = 1.0f;
				mButtonLeft.transform.parent.GetComponent<UIExtButton>().enabled = true;
			}
		}

		// The same rule applies on the right, where the end counts as reached once RightIndex is
		// at or past FilteredCount.
		if (mCenterOnChild.OnRightEdge && mPacenotesHandler.RightIndex >= mPacenotesHandler.FilteredCount)
		{
			if (mButtonRight.alpha != 0.5f)
			{
				mButtonRight.alpha = 0.5f;
				mButtonRight.transform.parent.GetComponent<UIExtButton>().enabled = false;
			}
		}
		else
		{
			if (mButtonRight.alpha != 1.0f)
			{
				mButtonRight.alpha = 1.0f;
				mButtonRight.transform.parent.GetComponent<UIExtButton>().enabled = true;
			}
		}

		// The handler receives the panel's current local x every frame.
		mPacenotesHandler.Update(mDraggablePanel.transform.localPosition.x);

		// Each frame the panel moves by the remaining distance minus sign(remaining) * 165 * (1 -
		// p), where p eases the elapsed share of 0.3 s. The remaining distance then becomes that
		// eased share of one step. For example, with 0.06 s left the raw share is 1 - 0.06 / 0.3 =
		// 0.8 before easing.
		if (mDraggablePanelAnimationTimer > 0.0f)
		{
			mDraggablePanelAnimationTimer -= Time.deltaTime;

			// Clamping to exactly zero lets the equality check below fire on the last step.
			if (mDraggablePanelAnimationTimer < 0.0f)
			{
				mDraggablePanelAnimationTimer = 0.0f;
			}

			float percentage = 1.0f - (mDraggablePanelAnimationTimer / DRAGGABLEPANEL_LEFTRIGHT_DURATION);
			percentage = Easing.Quartic.easeInOut(percentage);
			float distToMove = Mathf.Sign(mDraggablePanelAnimationRemainingDist) * DRAGGABLEPANEL_LEFTRIGHT_DISTANCE * (1.0f - percentage);

			float distDelta = mDraggablePanelAnimationRemainingDist - distToMove;

			mDraggablePanel.MoveRelative(Vector3.right * distDelta);

			mDraggablePanelAnimationRemainingDist -= distDelta;

			if (mDraggablePanelAnimationTimer == 0.0f)
			{
				// Signals the end of the move through the panel's drag-finished callback.
				mDraggablePanel.onDragFinished.Invoke();
			}
		}

		if (InputActive)
		{
			// The swipe sound plays only on the frame the panel's momentum goes from zero to
			// non-zero, and only while input is active.
			if (mDraggablePanelLastMomentum == Vector3.zero && mDraggablePanel.currentMomentum != Vector3.zero)
			{
				AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
			}
			mDraggablePanelLastMomentum = mDraggablePanel.currentMomentum;
		}
	}

	/// <summary>
	/// Starts or restarts an eased move. The timer goes back to the full duration, and the distance
	/// is added to any distance still remaining.
	/// </summary>
	private void MoveDraggablePanelOverTime(float _dist)
	{
		mDraggablePanelAnimationTimer = DRAGGABLEPANEL_LEFTRIGHT_DURATION;
		mDraggablePanelAnimationRemainingDist += _dist;
	}

	public void OnClickLeft(object _sender)
	{
		// At the left edge the click does nothing and plays no sound.
		if (!mCenterOnChild.OnLeftEdge)
		{
			mCenterOnChild.CenterOn(mCenterOnChild.CenteredIndex - 1);
			AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
		}
	}

	public void OnClickRight(object _sender)
	{
		if (!mCenterOnChild.OnRightEdge)
		{
			mCenterOnChild.CenterOn(mCenterOnChild.CenteredIndex + 1);
			AudioController.Play("swipe", AudioHolder.AudioHolderTransform);
		}
	}

	/// <summary>
	/// Hides the use button and recenters on child 2, matching the state Open leaves.
	/// </summary>
	private void AfterFilterChange()
	{
		mUsePacenoteButton.SetActiveRecursively(false);
		mCenterOnChild.CenterOn(2);
	}

	#region OnFilterToggled

	/// <summary>
	/// Each toggle handler passes its fixed shape or terrain and the toggle's new state to the
	/// handler, then runs AfterFilterChange.
	/// </summary>
	private void OnFilterHToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectShapeFilter(CardShape.NarrowCurve, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterSToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectShapeFilter(CardShape.SShapedCurve, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterFToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectShapeFilter(CardShape.SpecialStraight, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterUToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectShapeFilter(CardShape.UShapedCurve, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterWToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectShapeFilter(CardShape.WideCurve, tbsm.Toggled);
		AfterFilterChange();
	}


	private void OnFilterAsphaltToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectTerrainFilter(TerrainType.Asphalt, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterDirtToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectTerrainFilter(TerrainType.Dirt, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterGravelToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectTerrainFilter(TerrainType.Gravel, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterSnowToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		// The snow toggle filters Ice terrain, as in SetInitialFilters.
		mPacenotesHandler.SelectTerrainFilter(TerrainType.Ice, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterLoamToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectTerrainFilter(TerrainType.Loam, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterMudToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectTerrainFilter(TerrainType.Mud, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterSandToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectTerrainFilter(TerrainType.Sand, tbsm.Toggled);
		AfterFilterChange();
	}

	private void OnFilterTarmacToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		mPacenotesHandler.SelectTerrainFilter(TerrainType.Tarmac, tbsm.Toggled);
		AfterFilterChange();
	}

	#endregion

	public void OnCardToggled(GameObject _sender)
	{
		// When the handler's click returns true, the click counts as a confirm and goes straight
		// to the placement checks.
		if (mPacenotesHandler.OnClick(_sender))
		{
			OnUseSelectedPacenoteClick(_sender);
		}
		else
		{
			// Otherwise the use button follows whether a card is selected. It changes, playing its
			// opening animation, only when that differs from its current state.
			bool visible = mPacenotesHandler.CardSelected != null;

			if (visible != mUsePacenoteButton.active)
			{
				mUsePacenoteButton.SetActiveRecursively(visible);
				mUsePacenoteButton.animation.Play(TRANSITION_ON_NAME);
			}
		}
	}

	private void OnDraggablePanelAnimationFinished(System.Object _sender)
	{
		mDraggablePanel.onDragFinished.Invoke();
	}

	private void OnGetMorePacenotesClick(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
		ScreenManager.Instance.OpenScreen("CodeScreen");
	}

	private void OnUseSelectedPacenoteClick(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);

		// The checks run in this order: card level above the player's, card not special, then card
		// already placed. Each failure opens a message screen and leaves this screen open.
		if (mPacenotesHandler.CardSelected.Level > GameProgressManager.Instance.CurrentLevel)
		{
			MessageScreen msgScreen = ScreenManager.Instance.OpenScreen("MessageScreen") as MessageScreen;
			msgScreen.Init("MENU_PACENOTES_PlacingPacenote_NotEnoughLevel");
			return;
		}

		if (!mPacenotesHandler.CardSelected.IsSpecialCard)
		{
			MessageScreen msgScreen = ScreenManager.Instance.OpenScreen("MessageScreen") as MessageScreen;
			msgScreen.Init("MENU_PACENOTES_PlacingPacenote_WrongSelection");
			return;
		}

		// A card already in another slot is rejected, while the same card in the edited slot
		// passes. For example, with slots [4, 7, 9] and slot 1 edited, choosing 7 passes and
		// choosing 9 is rejected.
		for (int i = 0; i < GameProgressManager.Instance.GetSelectedCards(mCurrentTrack).Length; ++i)
		{
			int cardIndex = GameProgressManager.Instance.GetSelectedCards(mCurrentTrack)[i];

			if (mPacenotesHandler.CardSelected.Id == cardIndex && i != mCardPosition)
			{
				MessageScreen msgScreen = ScreenManager.Instance.OpenScreen("MessageScreen") as MessageScreen;
				msgScreen.Init("MENU_PACENOTES_PlacingPacenote_AlreadyPlaced");
				return;
			}
		}

		// Stores the card in the edited slot, then exits.
		GameProgressManager.Instance.SelectCard(mCurrentTrack, mPacenotesHandler.CardSelected.Id, mCardPosition);
		ExitScreen();
	}

	private void OnHelpClick(GameObject _sender)
	{
		AudioController.Play("confirm", AudioHolder.AudioHolderTransform);
		CommandTutorialScreen screen = ScreenManager.Instance.OpenScreen("CommandTutorialScreen") as CommandTutorialScreen;

		// Without a selected card the tutorial screen opens without its card being changed.
		if (mPacenotesHandler.CardSelected != null)
		{
			screen.ChangeCard(mPacenotesHandler.CardSelected.GetId);
		}
	}

	private void OnShowOnlyToggled(GameObject _sender)
	{
		UIToggleButtonScreenMessage tbsm = _sender.GetComponent<UIToggleButtonScreenMessage>();

		// The show-only toggle drives the handler's level filter.
		mPacenotesHandler.SelectLevelFilter(tbsm.Toggled);
		AfterFilterChange();
	}

	/// <summary>
	/// Subscribed in Open and removed in ExitScreen; a swipe triggers no action here.
	/// </summary>
	public void OnSwipe()
	{
	}

	public override void ExitScreen()
	{
		// Every active toggle under this screen is switched off, so the next Open starts with only
		// the toggles SetInitialFilters turns on.
		UIToggleButtonScreenMessage[] componentsInChildren = transform.GetComponentsInChildren<UIToggleButtonScreenMessage>();
		foreach (UIToggleButtonScreenMessage tgbs in componentsInChildren)
		{
			tgbs.SetToggled(false, false);
		}

		// Removing a newly built delegate works because delegates compare equal by target and
		// method.
		mSwipeDetector.OnSwipe -= new UISwipeDetector.OnSwipeDelegate(OnSwipe);

		base.ExitScreen();
	}

	public override void Close()
	{
		// Undoes Open's collider registration. It needs Open to have run first, since
		// mGridColliders is null otherwise.
		foreach (Collider collider in mGridColliders)
		{
			mColliders.Remove(collider);
		}
		mGridColliders = null;

		mPacenotesHandler.Clear();

		base.Close();
	}

	public override void HandleAndroidBackButton()
	{
		// The back button acts as the top bar's return action.
		TopBar.Instance.OnReturn(gameObject);
	}
}
