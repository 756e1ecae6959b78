/*
 * Shows a horizontally scrolling row of pacenote cards using a fixed pool of nine card objects,
 * which are reused rather than creating one object per card. FilterCards rebuilds the filtered and
 * sorted card array and binds the first pool objects to it. Update then receives the scroll
 * position and moves pool objects from one end of the row to the other, binding each to the next
 * card and shifting the drag panel by the same distance so the view does not jump. mCardObjects
 * stays in on-screen order, mFirstCardIndex says which card its first object shows, and mMenuCards
 * maps each bound object to its card view for clicks. Reset must run before FilterCards or Update,
 * since both index into the pool it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PacenotesHandler
{
	/// <summary>
	/// Size of the reused pool; at most this many cards are bound at any time.
	/// </summary>
	private const int VISIBLE_PACENOTES = 9;
	/// <summary>
	/// Width of one card in the grid; each reuse step shifts the scroll position and the drag panel
	/// by this amount.
	/// </summary>
	private const float PACENOTE_SIZE = 165f;
	/// <summary>
	/// Pool object whose toggle button is currently on; cleared when that object is reused, so a
	/// reused object never keeps the old toggle.
	/// </summary>
	private GameObject mLastPressed;
	private List<GameObject> mCardObjects;
	private Dictionary<GameObject, UIMenuCard> mMenuCards = new Dictionary<GameObject, UIMenuCard>();
	private GameObject mCardPrefab;
	private Transform mParent;
	private Transform mTempParent;
	private UIDraggablePanel mDragPanel;
	public CardData CardSelected { get; private set; }
	public int FilteredCount { get { return mFilteredCards.Length; } }

	/// <summary>
	/// Cards left after filtering, in descending order; the pool objects show a window of this
	/// array.
	/// </summary>
	private CardData[] mFilteredCards;
	/// <summary>
	/// Index in mFilteredCards of the card shown by mCardObjects[0].
	/// </summary>
	private int mFirstCardIndex = 0;

	private List<CardShape> mShapeFiltersEnabled;
	private List<TerrainType> mTerrainFiltersEnabled;
	private bool mLevelFilterEnabled;
	private List<int> mAlreadySelected;

	/// <summary>
	/// True when the filters hide some special cards, so a hidden filter card takes one slot after
	/// the last real card.
	/// </summary>
	private bool mFilterCardAdded;

	public PacenotesHandler(Transform _root, Transform _tempRoot, SelectPacenoteScreen _screen, GameObject _cardPrefab, UIDraggablePanel _dragPanel)
	{
		mParent = _root;
		mTempParent = _tempRoot;
		mCardPrefab = _cardPrefab;
		mDragPanel = _dragPanel;

		mShapeFiltersEnabled = new List<CardShape>();
		mTerrainFiltersEnabled = new List<TerrainType>();
		mAlreadySelected = new List<int>();
		mFilterCardAdded = false;
		CardSelected = null;
	}

	/// <summary>
	/// Creates the nine pool objects under the temporary parent, outside the grid, and starts a
	/// fresh list without destroying any earlier objects. Names are zero-padded to nine digits (3
	/// becomes 000000003) so they compare in index order.
	/// </summary>
	public void Reset()
	{
		//create objects
		mCardObjects = new List<GameObject>();

		for (int i = 0; i < VISIBLE_PACENOTES; ++i)
		{
			GameObject go = (GameObject)GameObject.Instantiate(mCardPrefab);
			go.transform.parent = mTempParent;
			go.transform.localScale = Vector3.one;
			go.name = i.ToString("D9");

			UIDragPanelContents con = go.AddComponent<UIDragPanelContents>();
			con.draggablePanel = null;

			mCardObjects.Add(go);
		}
	}

	public int LeftIndex { get { return mFirstCardIndex; } }
	/// <summary>
	/// One past the last bound card index; the filter card takes a slot with no data index, so it
	/// is subtracted. Example: first index 4 with the filter card shown gives 4 + 9 - 1 = 12.
	/// </summary>
	public int RightIndex { get { return mFirstCardIndex + VISIBLE_PACENOTES - (mFilterCardAdded ? 1 : 0); } }

	/// <summary>
	/// Throws KeyNotFoundException for an object that filtering or scrolling has not bound.
	/// </summary>
	public UIMenuCard GetCardFromGO(GameObject _go)
	{
		return mMenuCards[_go];
	}

	public void SelectLevelFilter(bool _enable)
	{
		AudioController.Play(_enable ? "item_activate" : "item_deactivate", AudioHolder.AudioHolderTransform);
		
		mLevelFilterEnabled = _enable;
		FilterCards();
	}

	/// <summary>
	/// Enabling adds without checking for duplicates and disabling removes one occurrence, so a
	/// shape enabled twice stays listed after one disable. Every change refilters, which resets the
	/// scroll position and the selection.
	/// </summary>
	public void SelectShapeFilter(CardShape _shape, bool _enable)
	{
		AudioController.Play(_enable ? "item_activate" : "item_deactivate", AudioHolder.AudioHolderTransform);

		if (_enable == false)
		{ mShapeFiltersEnabled.Remove(_shape); }
		else
		{ mShapeFiltersEnabled.Add(_shape); }

		FilterCards();
	}

	public void SelectTerrainFilter(TerrainType _terrain, bool _enable)
	{
		AudioController.Play(_enable ? "item_activate" : "item_deactivate", AudioHolder.AudioHolderTransform);

		if (_enable == false)
		{ mTerrainFiltersEnabled.Remove(_terrain); }
		else
		{ mTerrainFiltersEnabled.Add(_terrain); }

		FilterCards();
	}

	/// <summary>
	/// Replaces all filters at once and refilters. A null shape or terrain list leaves that filter
	/// empty; the already-selected list is kept by reference, so later changes to the caller's list
	/// affect the next filtering.
	/// </summary>
	public void SelectFilters(List<CardShape> _shapes, List<TerrainType> _terrainFilters, bool _level, List<int> _alreadySelected)
	{
		mShapeFiltersEnabled.Clear();
		mTerrainFiltersEnabled.Clear();
		mLevelFilterEnabled = _level;

		if (_shapes != null)
		{ mShapeFiltersEnabled.AddRange(_shapes); }

		if (_terrainFilters != null)
		{ mTerrainFiltersEnabled.AddRange(_terrainFilters); }

		mAlreadySelected = _alreadySelected;
		FilterCards();
	}

	/// <summary>
	/// Destroys the pool objects but keeps their entries in mCardObjects, so Reset has to run again
	/// before the pool is used.
	/// </summary>
	public void Clear()
	{
		foreach (var o in mCardObjects)
		{ Component.Destroy(o); }

		mMenuCards.Clear();
		mLastPressed = null;
		CardSelected = null;
	}

	/// <summary>
	/// Right is checked before left, and both checks use the same input position.
	/// </summary>
	private void CheckCardPosition(float _scrollerPos)
	{
		AddCardPositionRight(_scrollerPos);
		AddCardPositionLeft(_scrollerPos);
	}

	/// <summary>
	/// While the position is past the left threshold (-495 floored, minus 80, giving -575) and
	/// earlier cards exist, moves the last pool object to the front. Each step binds it to the card
	/// just before the current first one and lowers the local position by one card width.
	/// </summary>
	private void AddCardPositionLeft(float _scrollerPos)
	{
		int left = Mathf.FloorToInt(-495f) - 80;
		if (_scrollerPos > left && mFirstCardIndex > 0)
		{
			int moveCounter = 0;
			while (_scrollerPos > left && mFirstCardIndex > 0)
			{
				//remove last in temp list
				GameObject card = mCardObjects[mCardObjects.Count - 1];
				mCardObjects.RemoveAt(mCardObjects.Count - 1);
				card.name = (mFirstCardIndex - 1).ToString("D9");
				card.transform.parent = mTempParent;

				if (ReferenceEquals(mLastPressed, card) && !ReferenceEquals(mLastPressed, null))
				{
					mLastPressed.GetComponent<UIToggleButtonScreenMessage>().SetToggled(false, false);
					mLastPressed = null;
				}

				mFirstCardIndex--;
				CardData cd = mFilteredCards[mFirstCardIndex];
				card.SetActiveRecursively(true);

				mMenuCards[card] = new UIMenuCard(card, cd.Id, UIMenuCard.UIMenuCardType.BigCard);

				// Restores the highlight and toggle when the newly bound card is the selected one,
				// so a selection survives being scrolled out and back in.
				if (CardSelected == cd)
				{
					mMenuCards[card].SetHighlight(true);
					mLastPressed = card;
					mLastPressed.GetComponent<UIToggleButtonScreenMessage>().SetToggled(true, false);
				}

				Component.DestroyImmediate(card.GetComponent<UIPanel>());
				card.transform.parent = mParent;
				mCardObjects.Insert(0, card);

				//update scrollerpos
				_scrollerPos -= PACENOTE_SIZE;
				moveCounter++;
			}

			// At most two steps are applied to the centered index and the panel offset.
			moveCounter = Mathf.Clamp(moveCounter, 0, 2);

			mParent.gameObject.GetComponent<UIGrid>().Reposition();
			mParent.gameObject.GetComponent<UIExtCenterScrolling>().MoveCenteredIndex(moveCounter);

			// Moving the panel and its spring target by the same amount keeps the visible cards in
			// place after the grid repositions and keeps the spring's target in step with the
			// panel.
			mDragPanel.MoveRelative(new Vector3(PACENOTE_SIZE * -moveCounter, 0f, 0f));
			mDragPanel.GetComponent<SpringPanel>().target += new Vector3(PACENOTE_SIZE * -moveCounter, 0f, 0f);
		}
	}

	/// <summary>
	/// Mirrors AddCardPositionLeft at the right edge, with threshold -743 - 80 = -823. The index
	/// stops at Length - 8, where the last slot would be one past the array. Example: with 12 cards
	/// the index stops at 4, so the last slot would be index 12, which exists only as the filter
	/// card.
	/// </summary>
	private void AddCardPositionRight(float _scrollerPos)
	{
		int right = Mathf.FloorToInt(-742.5f) - 80;
		if (_scrollerPos < right && mFirstCardIndex < mFilteredCards.Length - VISIBLE_PACENOTES + 1)
		{
			int moveCounter = 0;
			while (_scrollerPos < right && mFirstCardIndex < mFilteredCards.Length - VISIBLE_PACENOTES + 1)
			{
				//last pacenote is the filter card - break from this loop => we have initialized all cards
				if (mFirstCardIndex + 1 == mFilteredCards.Length - VISIBLE_PACENOTES + 1 && mFilterCardAdded == false)
				{ break; }

				//remove first in temp list
				GameObject card = mCardObjects[0];
				mCardObjects.RemoveAt(0);
				card.transform.parent = mTempParent;
				card.name = (mFirstCardIndex + VISIBLE_PACENOTES).ToString("D9");

				if (ReferenceEquals(mLastPressed, card) && !ReferenceEquals(mLastPressed, null))
				{
					mLastPressed.GetComponent<UIToggleButtonScreenMessage>().SetToggled(false, false);
					mLastPressed = null;
				}

				mFirstCardIndex++;
				if (mFirstCardIndex == mFilteredCards.Length - VISIBLE_PACENOTES + 1)
				{
					//last pacenote is the filter card
					if (mFilterCardAdded)
					{
						card.SetActiveRecursively(true);

						//adjust template -> grey type filter card
						mMenuCards[card] = new UIMenuCard(card, 1, UIMenuCard.UIMenuCardType.BigCardHidden);
					}
					//skip last card 
					else
					{
						//reinit first card index && break
						mFirstCardIndex--;
						break;
					}
				}
				else
				{
					//normal handling of cards
					CardData cd = mFilteredCards[mFirstCardIndex + VISIBLE_PACENOTES - 1];
					card.SetActiveRecursively(true);

					mMenuCards[card] = new UIMenuCard(card, cd.Id, UIMenuCard.UIMenuCardType.BigCard);

					if (CardSelected == cd)
					{
						mMenuCards[card].SetHighlight(true);
						mLastPressed = card;
						mLastPressed.GetComponent<UIToggleButtonScreenMessage>().SetToggled(true, false);
					}
				}

				Component.DestroyImmediate(card.GetComponent<UIPanel>());
				card.transform.parent = mParent;
				mCardObjects.Add(card);

				//update scrollerpos
				_scrollerPos += PACENOTE_SIZE;
				moveCounter++;
			}

			// Steps applied are capped at 9 - 1 - 2 - 3 = 3.
			moveCounter = Mathf.Clamp(moveCounter, 0, VISIBLE_PACENOTES - 1 - 2 - 3);

			mParent.gameObject.GetComponent<UIGrid>().Reposition();
			mParent.gameObject.GetComponent<UIExtCenterScrolling>().MoveCenteredIndex(-moveCounter);

			mDragPanel.MoveRelative(new Vector3(PACENOTE_SIZE * moveCounter, 0f, 0f));
			mDragPanel.GetComponent<SpringPanel>().target += new Vector3(PACENOTE_SIZE * moveCounter, 0f, 0f);
		}
	}

	/// <summary>
	/// Reuses pool objects if the given x position has crossed either threshold.
	/// </summary>
	public void Update(float _xpos)
	{
		CheckCardPosition(_xpos);
	}

	/// <summary>
	/// Rebuilds the filtered list and binds the pool from the start, dropping the previous
	/// selection and scroll offset.
	/// </summary>
	public void FilterCards()
	{
		//clear last filter infos
		mFilterCardAdded = false;
		foreach (var go in mCardObjects)
		{ go.SetActiveRecursively(true); }

		mMenuCards.Clear();
		CardSelected = null;
		mFirstCardIndex = 0;

		List<CardData> cardList = new List<CardData>(GameProgressManager.Instance.GetUnlockedCards(mTerrainFiltersEnabled, mShapeFiltersEnabled, mLevelFilterEnabled, !mLevelFilterEnabled));

		//exclude already selected cards
		if (mLevelFilterEnabled)
		{
			// Iterates backwards so removals do not shift elements that have not yet been visited.
			for (int i = cardList.Count - 1; i >= 0; --i)
			{
				CardData cdIt = cardList[i];

				if (mAlreadySelected.Contains(cdIt.Id))
				{
					//special filter this track, so example card cant be chosen another time
					cardList.Remove(cdIt);
				}
			}
		}

		mFilteredCards = cardList.ToArray();
		// Sorts by CardData's own ordering, then reverses it for descending order; Array.Sort
		// throws InvalidOperationException if the type is not comparable.
		Array.Sort(mFilteredCards);
		Array.Reverse(mFilteredCards);

		// Counts pool slots used so far; each later loop continues from it, so every slot gets
		// exactly one role: data card, filter card, placeholder or parked.
		int objectInRangeCounter = 0;

		//first level cards
		for (objectInRangeCounter = 0; objectInRangeCounter < mFilteredCards.Length && objectInRangeCounter < VISIBLE_PACENOTES; ++objectInRangeCounter)
		{
			GameObject go = mCardObjects[objectInRangeCounter];
			go.transform.parent = mParent;
			go.name = objectInRangeCounter.ToString("D9");
			go.transform.localScale = Vector3.one;

			go.SetActiveRecursively(true);

			mMenuCards[go] = new UIMenuCard(go, mFilteredCards[objectInRangeCounter].Id, UIMenuCard.UIMenuCardType.BigCard);
		}

		//special filter card
		int specialFilterCount = 0;
		foreach (var eit in mFilteredCards)
		{
			if (eit.IsSpecialCard)
			{ specialFilterCount++; }
		}

		//show filter card - has it any use?
		if (specialFilterCount < GameProgressManager.Instance.GetSpecialUnlockedCards().Length)
		{
			// Set even when no slot is free; in that case the filter card appears only after
			// scrolling right to the end.
			mFilterCardAdded = true;

			if (objectInRangeCounter < VISIBLE_PACENOTES)
			{
				GameObject go = mCardObjects[objectInRangeCounter];
				go.transform.parent = mParent;
				go.name = objectInRangeCounter.ToString("D9");
				go.transform.localScale = Vector3.one;

				mMenuCards[go] = new UIMenuCard(go, 0, UIMenuCard.UIMenuCardType.BigCardHidden);
				objectInRangeCounter++;
			}
		}

		//init rest
		for (; objectInRangeCounter < 5; ++objectInRangeCounter)
		{
			// Pads the row to five slots with placeholder cards. Example: two cards plus the
			// filter card use slots 0 to 2, so slots 3 and 4 become placeholders and slots 5 to 8
			// are parked.
			GameObject go = mCardObjects[objectInRangeCounter];
			go.transform.parent = mParent;
			go.name = objectInRangeCounter.ToString("D9");
			go.transform.localScale = Vector3.one;

			go.SetActiveRecursively(true);

			mMenuCards[go] = new UIMenuCard(go, 0, UIMenuCard.UIMenuCardType.BigCardAdjust);
		}

		for (; objectInRangeCounter < VISIBLE_PACENOTES; ++objectInRangeCounter)
		{
			// Remaining slots are deactivated and moved under the temporary parent, so the grid no
			// longer contains them when it repositions.
			GameObject go = mCardObjects[objectInRangeCounter];
			go.name = objectInRangeCounter.ToString("D9");
			go.SetActiveRecursively(false);
			go.transform.parent = mTempParent;
		}

		mParent.gameObject.GetComponent<UIGrid>().Reposition();
		// Centers the view on the third slot.
		mParent.GetComponent<UIExtCenterScrolling>().CenterOn(2);
		if (ReferenceEquals(mLastPressed, null) == false)
			mLastPressed.GetComponent<UIToggleButtonScreenMessage>().SetToggled(false, false);
		mLastPressed = null;
	}

	/// <summary>
	/// Returns true only when the currently pressed card is toggled off, and leaves CardSelected
	/// unchanged in that case. Placeholder and filter cards return false without any change. Throws
	/// KeyNotFoundException if the sender is not bound.
	/// </summary>
	public bool OnClick(GameObject _sender)
	{
		UIMenuCard card = mMenuCards[_sender];
		UIToggleButtonScreenMessage toggleBtn = _sender.GetComponent<UIToggleButtonScreenMessage>();

		//dont react on hidden card - switch to filter screen instead
		if (card.MenuCardType != UIMenuCard.UIMenuCardType.BigCardHidden && card.MenuCardType != UIMenuCard.UIMenuCardType.BigCardAdjust)
		{
			//handle card click
			AudioController.Play("select", AudioHolder.AudioHolderTransform);
			card.SetHighlight(toggleBtn.Toggled);
			if (toggleBtn.Toggled == true)
			{
				if (!ReferenceEquals(null, mLastPressed) && mLastPressed != _sender)
				{
					mLastPressed.GetComponent<UIToggleButtonScreenMessage>().SetToggled(false, false);
					mMenuCards[mLastPressed].SetHighlight(false);
				}

				//has to be after deselect handling
				CardSelected = card.CardData;
			}
			else
			{ //kick toggle back to false - user has to select a new card
				if (mLastPressed == _sender)
				{
					return true;
				}
			}

			// Also set when a different card is toggled off, so it tracks the last real card
			// clicked.
			mLastPressed = _sender;
		}

		return false;
	}
}
