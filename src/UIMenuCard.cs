/*
 * Drives one menu card built from a prefab hierarchy of named children. The constructor caches the
 * highlight frame, the two-emitter particle rig and the background. It then runs an Init routine
 * chosen by UIMenuCardType, which switches child objects off and fills sprites and labels from
 * CardData. Every Init expects a hierarchy that was just made fully active, so the constructor,
 * Show, ReloadSmallCardWidgets and the unlock step all call SetActiveRecursively(true) before it.
 * Widgets collected during Init take the Alpha value. PlayUnlock and PlayParticles only arm
 * timers; the owner must call UpdateParticles every frame to run the fade, the swap and the border
 * sweep.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMenuCard
{
    /// <summary>
    /// Chooses which Init routine builds the card; SmallCardLocked is handled by the constructor
    /// and by UpdateParticles but has no case in ReInit.
    /// </summary>
    public enum UIMenuCardType
    {
        BigCard,
        BigCardHidden,
        SmallCard,
        SmallCardLocked,
        SmallCardUnselected,
        BigCardAdjust,
        BigCardHiddenWithBackground
    }

    /// <summary>
    /// Length in seconds of the particle sweep; UpdateParticles splits it into four phases of
    /// 0.1875 s each.
    /// </summary>
    private const float TIMER_PARTICLES = 0.75f;
    /// <summary>
    /// Length in seconds of the unlock animation; its two halves are the fade-out before the layout
    /// swap and the fade-in after it.
    /// </summary>
    private const float TIMER_UNLOCK = 0.75f;
    private CardData mCard;
    private GameObject mParent;
    /// <summary>
    /// Both timers start at -1, treat zero or below as idle, and count down by Time.deltaTime in
    /// UpdateParticles.
    /// </summary>
    private float mTimerParticles;
    private float mTimerUnlock;
    private GameObject mParticleGO;
    /// <summary>
    /// Index 0 is the left emitter and 1 the right; UpdateParticles moves them as mirror images.
    /// </summary>
    private Transform[] mParticleObjects;
    /// <summary>
    /// Half of EmptyBorder's scale when the constructor ran, so two segments span the full border
    /// height or width.
    /// </summary>
    private Vector2 mParticleSegmentSize;
    private GameObject mHighlightSprite;
    private float mAlpha;
    /// <summary>
    /// Widgets whose alpha the Alpha setter controls; Init routines only ever append to these
    /// lists.
    /// </summary>
    private List<UISprite> mSpriteList;
    private List<UILabel> mLabelList;
    /// <summary>
    /// Card loaded when an unlock animation turns a card that is not SmallCardLocked into a
    /// BigCard.
    /// </summary>
    private int mCardIDUnlock;

    /// <summary>
    /// Same as the full constructor with unlock level 0, which only appears in the SmallCardLocked
    /// label.
    /// </summary>
    public UIMenuCard(GameObject _parent, int _cardID, UIMenuCardType _cardType)
        : this(_parent, _cardID, _cardType, 0)
    {

    }

    /// <summary>
    /// Caches the shared objects and leaves particles and highlight hidden, then builds the layout
    /// for the given type.
    /// </summary>
    public UIMenuCard(GameObject _parent, int _cardID, UIMenuCardType _cardType, int _unlockSlotLevel)
    {
        mParent = _parent;

        mTimerParticles = -1;
        mTimerUnlock = -1;

        // make card gameobject active
        mParent.SetActiveRecursively(true);

        // create list of sprites
        mSpriteList = new List<UISprite>();
        mLabelList = new List<UILabel>();

        // get hightlight
        mHighlightSprite = mParent.transform.Find("HighlightFrame").gameObject;

        // get particle system
        Transform tempParticleTransform = mParent.transform.FindChild("Particles");
        // Without a Particles child, an instance of the screen's particle prefab is created and
        // parented under the card with unit scale.
        if (tempParticleTransform == null)
        {
            mParticleGO = (GameObject)GameObject.Instantiate(RallyOverviewScreen.Instance.SmallCardParticlePrefab);
            tempParticleTransform = mParticleGO.transform;
            tempParticleTransform.parent = mParent.transform;
            tempParticleTransform.localScale = Vector3.one;
        }
        else
        {
            mParticleGO = tempParticleTransform.gameObject;
        }

        // Renamed so a later FindChild("Particles") on the same parent finds this instance instead
        // of creating another; Unity gives instantiated clones a suffixed name.
        mParticleGO.name = "Particles";

        // get particle system sub objects
        mParticleObjects = new Transform[2];
        mParticleObjects[0] = tempParticleTransform.Find("ParticlesLeft");
        mParticleObjects[1] = tempParticleTransform.Find("ParticlesRight");

        // the empty border defines the space of the particle periphery
        Transform emptyBorderTransform = mParent.transform.Find("EmptyBorder");

        // calculate particle segment size
        mParticleSegmentSize = new Vector2(emptyBorderTransform.localScale.x / 2, emptyBorderTransform.localScale.y / 2);

        // position particle go
        tempParticleTransform.localPosition = new Vector3(0, emptyBorderTransform.localScale.y / 2, -50);

        // ensure that the particle system is disabled
        mParticleGO.SetActiveRecursively(false);

        // ensure highlight sprite is disabled
        mHighlightSprite.active = false;

        // add background
        mSpriteList.Add(mParent.transform.Find("Background").GetComponent<UISprite>());

        // Stored before Init runs so ReInit can later rebuild the same layout.
        MenuCardType = _cardType;

        switch (_cardType)
        {
            case UIMenuCardType.BigCard:
                mCard = Data.CardsDatabase.Get(_cardID);

                // Unknown ID: no Init runs, mCard stays null and the hierarchy stays fully active.
                if (mCard == null)
                {
                    return;
                }

                InitBigCard();
                break;
            case UIMenuCardType.SmallCard:
                mCard = Data.CardsDatabase.Get(_cardID);

                if (mCard == null)
                {
                    return;
                }

                InitSmallCard();
                break;
            case UIMenuCardType.BigCardHidden:
                InitBigCardHidden();
                break;
            case UIMenuCardType.BigCardAdjust:
                InitBigCardAdjust();
                break;
            case UIMenuCardType.BigCardHiddenWithBackground:
                InitBigCardHiddenWithBackground();
                break;
            case UIMenuCardType.SmallCardLocked:
                InitSmallCardLocked(_unlockSlotLevel);
                break;
            case UIMenuCardType.SmallCardUnselected:
                InitSmallCardUnselected();
                break;
        }
    }

    // for all widget initialization these objects are used:

    // slot backgrounds:
    // - CardSurface0
    // - CardSurface1
    // - CardSurface2

    // shape backgrounds:
    // - CardMultiShape
    // - CardSingleShape

    // general background:
    // - Background
    // - SurfaceDivider
    // - CardEnergy

    // name and level text:
    // - CardName
    // - CardLevel

    // hidden card gameObjects
    // - EmptyBorder
    // - EmptyLabel
    // - FillSprite

    public UIMenuCardType MenuCardType
    {
        get;
        private set;
    }

    public CardData CardData
    {
        get
        {
            return mCard;
        }
    }

    public bool Unlocking
    {
        get
        {
            // True from PlayUnlock until UpdateParticles counts the unlock timer past zero.
            return mTimerUnlock > 0;
        }
    }

    public float Alpha
    {
        get
        {
            return mAlpha;
        }

        set
        {
            // Only widgets gathered in mSpriteList and mLabelList change; other children keep
            // their own alpha.
            mAlpha = value;

            foreach (UISprite s in mSpriteList)
            {
                s.alpha = mAlpha;
            }

            foreach(UILabel l in mLabelList)
            {
                l.alpha = mAlpha;
            }
        }
    }

    /// <summary>
    /// Rebuilds the layout for the current MenuCardType after a caller reactivated the whole
    /// hierarchy; the highlight is switched off again because SetActiveRecursively(true) turned it
    /// on.
    /// </summary>
    private void ReInit()
    {
        mHighlightSprite.active = false;
        switch (MenuCardType)
        {
            case UIMenuCardType.BigCard:
                InitBigCard();
                break;
            case UIMenuCardType.BigCardHidden:
                InitBigCardHidden();
                break;
            case UIMenuCardType.BigCardAdjust:
                InitBigCardAdjust();
                break;
            case UIMenuCardType.BigCardHiddenWithBackground:
                InitBigCardHiddenWithBackground();
                break;
            case UIMenuCardType.SmallCardUnselected:
                InitSmallCardUnselected();
                break;
            case UIMenuCardType.SmallCard:
                InitSmallCard();
                break;
            // SmallCardLocked has no case here, so rebuilding a locked card throws
            // ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void InitSmallCardLocked(int _unlockSlotLevel)
    {
        InitUnselected(true, _unlockSlotLevel);
    }

    private void InitSmallCardUnselected()
    {
        InitUnselected(false);
    }

    /// <summary>
    /// Special cards get the single-shape sprite, terrain surfaces and drag and drop; other cards
    /// get the curves or straights sprite and one value surface.
    /// </summary>
    private void InitSmallCard()
    {
        if (mCard.IsSpecialCard)
        {
            InitSmallCardShape(SmallCardShapeType.SingleShape);
            InitSingleShapeCardSurface();

            // enable drag & drop on single shape cards
            UIExtDragDropObject uidragDrop = mParent.GetComponent<UIExtDragDropObject>();
            // Drag and drop is only switched on here; InitUnselected switches it off for locked
            // slots.
            if (uidragDrop != null)
            {
                uidragDrop.Enabled = true;
            }
        }
        else
        {
            // A Shape value of 0 selects the curves sprite; any other value selects straights.
            InitSmallCardShape((int)mCard.Shape == 0 ? SmallCardShapeType.MultiShapeCurves : SmallCardShapeType.MultiShapeStraights);
            InitMultiShapeCardSurface();

            // deactivate costs and surface divider
            mParent.transform.Find("CardEnergy").gameObject.active = false;
            mParent.transform.Find("SurfaceDivider").gameObject.active = false;

            // On small multi-shape cards CardSurface0 carries the base value, star, sprite and
            // name.
            Transform cardSurface = mParent.transform.Find("CardSurface0");

            // show value field
            UILabel surfaceValue = cardSurface.Find("SurfaceValue").GetComponent<UILabel>();
            surfaceValue.text = mCard.BasicValue.ToString();
            mLabelList.Add(surfaceValue);

            // add star & sprite
            mSpriteList.Add(cardSurface.Find("Star").GetComponent<UISprite>());
            mSpriteList.Add(cardSurface.Find("SurfaceSprite").GetComponent<UISprite>());

            // add name label
            mLabelList.Add(cardSurface.Find("SurfaceName").GetComponent<UILabel>());

            // adjust emptyborder
            UISlicedSprite emptyBorder = mParent.transform.Find("EmptyBorder").GetComponent<UISlicedSprite>();
            emptyBorder.gameObject.active = true;
            // Resizes the border to 160 by 140 as a grey outline; mParticleSegmentSize was read in
            // the constructor, so this does not change the particle path.
            emptyBorder.transform.localScale = new Vector3(160, 140, 1);
            emptyBorder.transform.localPosition = new Vector3(0.5f, -0.5f, 0f);
            emptyBorder.color = new Color(0.30588236f, 0.30588236f, 0.30588236f, 1);
            mSpriteList.Add(emptyBorder);
        }
    }

    /// <summary>
    /// Hides the empty-slot objects, writes the localized name and the level, then lays out the
    /// shape by card kind.
    /// </summary>
    private void InitBigCard()
    {
        DisableBigCardEmptyObjects();

        // set name and level
        UILabel cardName = mParent.transform.Find("CardName").GetComponent<UILabel>();
        UILabel cardLevel = mParent.transform.Find("CardLevel").GetComponent<UILabel>();
        cardName.text = Loca.Get(mCard.NameTag);
        cardLevel.text = mCard.Level.ToString();

        if (mCard.IsSpecialCard)
        {
            InitSingleShapeCard();
        }
        else
        {
            InitMultiShapeCard();
        }
    }

    /// <summary>
    /// Hides every card detail including Background and all three surfaces, but leaves EmptyBorder,
    /// EmptyLabel and FillSprite in whatever state they already had.
    /// </summary>
    private void InitBigCardHiddenWithBackground()
    {
        for (int i = 0; i < 3; i++)
        {
            DeactivateSurfaceGOs(i, false);
        }

        mParent.transform.Find("CardEnergy").gameObject.active = false;
        mParent.transform.Find("CardLevel").gameObject.active = false;
        mParent.transform.Find("SurfaceDivider").gameObject.active = false;

        mParent.transform.Find("Background").gameObject.active = false;
        mParent.transform.Find("CardSingleShape").gameObject.active = false;
        mParent.transform.Find("CardName").gameObject.active = false;

        mParent.transform.Find("CardMultiShape").gameObject.active = false;
    }

    /// <summary>
    /// Same hiding as InitBigCardHiddenWithBackground, plus a fully opaque EmptyBorder and a hidden
    /// FillSprite, so only the border and EmptyLabel remain.
    /// </summary>
    private void InitBigCardHidden()
    {
        for (int i = 0; i < 3; i++)
        {
            DeactivateSurfaceGOs(i, false);
        }

        mParent.transform.Find("CardEnergy").gameObject.active = false;
        mParent.transform.Find("CardLevel").gameObject.active = false;
        mParent.transform.Find("SurfaceDivider").gameObject.active = false;

        mParent.transform.Find("Background").gameObject.active = false;
        mParent.transform.Find("CardSingleShape").gameObject.active = false;
        mParent.transform.Find("CardName").gameObject.active = false;

        mParent.transform.Find("CardMultiShape").gameObject.active = false;
        
        mParent.transform.Find("EmptyBorder").GetComponent<UISlicedSprite>().alpha = 1f;
        mParent.transform.Find("FillSprite").gameObject.active = false;
    }

    /// <summary>
    /// Same hiding again, but the border is at half alpha and EmptyLabel is hidden too, leaving
    /// only a faded outline.
    /// </summary>
    private void InitBigCardAdjust()
    {
        for (int i = 0; i < 3; i++)
        {
            DeactivateSurfaceGOs(i, false);
        }

        mParent.transform.Find("CardEnergy").gameObject.active = false;
        mParent.transform.Find("CardLevel").gameObject.active = false;
        mParent.transform.Find("SurfaceDivider").gameObject.active = false;

        mParent.transform.Find("Background").gameObject.active = false;
        mParent.transform.Find("CardSingleShape").gameObject.active = false;
        mParent.transform.Find("CardName").gameObject.active = false;

        mParent.transform.Find("CardMultiShape").gameObject.active = false;
        mParent.transform.Find("EmptyBorder").GetComponent<UISlicedSprite>().alpha = 0.5f;
        mParent.transform.Find("EmptyLabel").gameObject.active = false;
        mParent.transform.Find("FillSprite").gameObject.active = false;
    }

    /// <summary>
    /// Big card that is not special: one shape sprite sized to its texture, the base value on
    /// CardSurface0, and surfaces 1 and 2 cleared.
    /// </summary>
    private void InitMultiShapeCard()
    {
        // set card sprite and adjust pixel size following nominal size according to original texture size
        UISprite cardMultiShape = mParent.transform.Find("CardMultiShape").GetComponent<UISprite>();
        cardMultiShape.spriteName = mCard.GetCardShapeSpriteName(mCard.Shape);
        // MakePixelPerfect resizes the widget to the current sprite's texture, so it has to follow
        // the spriteName change.
        cardMultiShape.MakePixelPerfect();

        mParent.transform.Find("CardSingleShape").gameObject.active = false;

        // set card surface value
        Transform cardSurface0 = mParent.transform.Find("CardSurface0");
        UILabel surfaceText = cardSurface0.Find("SurfaceValue").GetComponent<UILabel>();
        surfaceText.text = mCard.BasicValue.ToString();

        mParent.transform.Find("SurfaceDivider").gameObject.active = false;

        mParent.transform.Find("CardEnergy").gameObject.active = false;

        InitMultiShapeCardSurface();
    }

    /// <summary>
    /// Big special card: shape sprite, energy sprite, then terrain surfaces filled from the card's
    /// modifiers.
    /// </summary>
    private void InitSingleShapeCard()
    {
        DisableSmallCardEmptyObjects();

        UISprite cardSingleShape = mParent.transform.Find("CardSingleShape").GetComponent<UISprite>();
        cardSingleShape.spriteName = mCard.GetCardShapeSpriteName(mCard.Shape);

        mParent.transform.Find("CardMultiShape").gameObject.active = false;

        // set card energy
        UISprite cardEnergy = mParent.transform.Find("CardEnergy").GetComponent<UISprite>();
        cardEnergy.spriteName = mCard.GetCardShapeSpriteName(mCard.Shape);        
        // For example, an EnergyCost of 3 gives the sprite name energy_bar3.
        cardEnergy.spriteName = "energy_bar" + mCard.EnergyCost;

        InitSingleShapeCardSurface();
    }

    private void InitUnselected(bool _isLocked)
    {
        InitUnselected(_isLocked, 0);
    }

    /// <summary>
    /// Builds the empty-slot look: hides every card detail and shows border, label and fill. Locked
    /// slots are grey with a black fill, drag and drop off, and a label ending in the unlock level
    /// (level 5 appends " 5"). Selectable slots are white with a blue fill and drag and drop on.
    /// </summary>
    private void InitUnselected(bool _isLocked, int _unlockSlotLevel)
    {
        UISlicedSprite emptyBorder = mParent.transform.Find("EmptyBorder").GetComponent<UISlicedSprite>();
        UILabel emptyLabel = mParent.transform.Find("EmptyLabel").GetComponent<UILabel>();
        UISlicedSprite fillSprite = mParent.transform.Find("FillSprite").GetComponent<UISlicedSprite>();

        for (int i = 0; i < 3; i++)
        {
            DeactivateSurfaceGOs(i, false);
        }

        mParent.transform.Find("CardEnergy").gameObject.active = false;

        // set card surface value
        Transform cardSurface0 = mParent.transform.Find("CardSurface0");

        cardSurface0.Find("SurfaceValue").gameObject.active = false;

        mParent.transform.Find("SurfaceDivider").gameObject.active = false;

        mParent.transform.Find("Background").gameObject.active = false;

        mParent.transform.Find("CardSingleShape").gameObject.active = false;
        mParent.transform.Find("CardStraightShapes").gameObject.active = false;
        mParent.transform.Find("CardCurveShapes").gameObject.active = false;

        // Enables the widget components only; their GameObjects stay as the caller's activation
        // left them.
        emptyBorder.enabled = true;
        emptyLabel.enabled = true;

        if (_isLocked)
        {
            emptyLabel.text = Loca.Get("MENU_CARD_SMALL_LOCKED") + " " + _unlockSlotLevel.ToString();
            emptyBorder.color = new Color(0.43137255f, 0.43137255f, 0.43137255f);
            emptyLabel.color = new Color(0.43137255f, 0.43137255f, 0.43137255f);
            fillSprite.color = Color.black;
        }
        else
        {
            emptyLabel.text = Loca.Get("MENU_CARD_SMALL_SELECT");
            emptyBorder.color = new Color(1f, 1f, 1f);
            emptyLabel.color = new Color(1f, 1f, 1f);
            fillSprite.color = new Color(0, 0.45882353f, 0.7490196f);
        }

        // disable drag & drop on locked cards
        UIExtDragDropObject uidragDrop = mParent.GetComponent<UIExtDragDropObject>();
        if (uidragDrop != null)
        {
            uidragDrop.Enabled = !_isLocked;
        }
    }

    private void DisableBigCardEmptyObjects()
    {
        mParent.transform.Find("EmptyBorder").gameObject.active = false;
        mParent.transform.Find("EmptyLabel").gameObject.active = false;
        mParent.transform.Find("FillSprite").gameObject.active = false;
    }

    /// <summary>
    /// Hides the three empty-slot objects whenever a real card is shown.
    /// </summary>
    private void DisableSmallCardEmptyObjects()
    {
        Transform t = mParent.transform.Find("EmptyBorder");
        t.gameObject.active = false;
        t = mParent.transform.Find("EmptyLabel");
        t.gameObject.active = false;
        t = mParent.transform.Find("FillSprite");
        t.gameObject.active = false;
    }

    private void DisableSmallCardMultiShapeCurves()
    {
        mParent.transform.Find("CardCurveShapes").gameObject.active = false;
    }

    private void DisableSmallCardMultiShapeStraights()
    {
        mParent.transform.Find("CardStraightShapes").gameObject.active = false;
    }

    private void DisableSmallCardMultiShapes()
    {
        DisableSmallCardMultiShapeCurves();
        DisableSmallCardMultiShapeStraights();
    }

    private enum SmallCardShapeType
    {
        SingleShape,
        MultiShapeCurves,
        MultiShapeStraights
    }

    /// <summary>
    /// Registers the single-shape widget, keeps only the sprite that matches the shape type, and
    /// sets the energy sprite; every chosen sprite joins mSpriteList for Alpha.
    /// </summary>
    private void InitSmallCardShape(SmallCardShapeType _smallCardShapeType)
    {
        DisableSmallCardEmptyObjects();

        Transform cardSingleShape = mParent.transform.Find("CardSingleShape");
        UISprite singleShape = cardSingleShape.GetComponent<UISprite>();
        mSpriteList.Add(singleShape);

        switch (_smallCardShapeType)
        {
            case SmallCardShapeType.SingleShape:
                DisableSmallCardMultiShapes();
                // Small special cards use the shape sprite name with a _cut suffix.
                singleShape.spriteName = mCard.GetCardShapeSpriteName(mCard.Shape) + "_cut";
                break;
            case SmallCardShapeType.MultiShapeStraights:
                mSpriteList.Add(mParent.transform.Find("CardStraightShapes").GetComponent<UISprite>());                
                DisableSmallCardMultiShapeCurves();
                cardSingleShape.gameObject.active = false;
                break;
            case SmallCardShapeType.MultiShapeCurves:
                mSpriteList.Add(mParent.transform.Find("CardCurveShapes").GetComponent<UISprite>());
                DisableSmallCardMultiShapeStraights();
                cardSingleShape.gameObject.active = false;
                break;
        }

        // set card energy sprite
        UISprite cardEnergy = mParent.transform.Find("CardEnergy").GetComponent<UISprite>();
        cardEnergy.spriteName = mCard.GetCardShapeSpriteName(mCard.Shape);
        mSpriteList.Add(cardEnergy);
        cardEnergy.spriteName = "energy_bar" + mCard.EnergyCost;
        mSpriteList.Add(cardEnergy);
    }

    /// <summary>
    /// Fills CardSurface1, CardSurface2 and onward, one per terrain modifier in the dictionary's
    /// key order. Each gets a sprite, a localized name and a value taken from the terrain data and
    /// the modifier.
    /// </summary>
    private void InitSingleShapeCardSurface()
    {
        int i = 1;

        Transform cardSurface;

        foreach (TerrainType t in mCard.TerrainModifiers.Keys)
        {
            TrackTerrainData ttd = Data.Terrains.Get(t);
            cardSurface = mParent.transform.Find("CardSurface" + i);

            // set surface terrain sprite
            UISprite surfaceSprite = cardSurface.Find("SurfaceSprite").GetComponent<UISprite>();
            surfaceSprite.spriteName = ttd.MenuCardSpriteName;

            // set surface terrain name
            UILabel surfaceName = cardSurface.Find("SurfaceName").GetComponent<UILabel>();
            surfaceName.text = Loca.Get(ttd.LocaName);
            mLabelList.Add(surfaceName);

            // set surface terrain value
            UILabel surfaceValue = cardSurface.Find("SurfaceValue").GetComponent<UILabel>();
            int tempVal;
            if(mCard.TerrainModifiers.TryGetValue(t, out tempVal))
            {
                surfaceValue.text = tempVal.ToString();
            }

            mLabelList.Add(surfaceValue);


            mSpriteList.Add(cardSurface.transform.Find("Star").GetComponent<UISprite>());
            mSpriteList.Add(surfaceSprite);

            i++;
        }

        // check if is special card full surface or half surface
        if (mCard.TerrainModifiers.Count <= 1)
        {
            DeactivateSurfaceGOs(0, true);
            mParent.transform.Find("SurfaceDivider").gameObject.active = false;
            DeactivateSurfaceGOs(2, true);
        }
        else
        {
            mSpriteList.Add(mParent.transform.Find("SurfaceDivider").GetComponent<UISprite>());
            DeactivateSurfaceGOs(0, false);
        }
    }

    /// <summary>
    /// Hides surfaces 1 and 2 completely, sprites included, leaving CardSurface0 for the
    /// multi-shape value.
    /// </summary>
    private void InitMultiShapeCardSurface()
    {
        for (int i = 1; i < 3; i++)
        {
            DeactivateSurfaceGOs(i, true);
        }
    }

    /// <summary>
    /// Hides the name, value and star of a surface. The sprite is hidden too, except on
    /// CardSurface0 with _keepTexture set; _keepTexture has no effect for indices above 0.
    /// </summary>
    private void DeactivateSurfaceGOs(int _index, bool _keepTexture)
    {
        Transform cardSurface = mParent.transform.Find("CardSurface" + _index);

        if(_index > 0 || (_index == 0 && !_keepTexture))
        {
            cardSurface.Find("SurfaceSprite").gameObject.active = false;
        }
        cardSurface.Find("SurfaceName").gameObject.active = false;
        cardSurface.Find("SurfaceValue").gameObject.active = false;
        cardSurface.Find("Star").gameObject.active = false;        
    }

    /// <summary>
    /// Acts only on a change of state. Showing a hidden card reactivates every child and reruns
    /// Init, so the configured layout is restored.
    /// </summary>
    public void Show(bool _show)
    {
        if (!_show)
        {
            if (mParent.active)
                mParent.SetActiveRecursively(false);
        }
        else
        {
            if (!mParent.active)
            {
                mParent.SetActiveRecursively(true);
                ReInit();
            }
        }
    }

    /// <summary>
    /// Arms the unlock animation that UpdateParticles runs; _id is the card shown afterwards unless
    /// the card is SmallCardLocked.
    /// </summary>
    public void PlayUnlock(int _id)
    {
        mTimerUnlock = TIMER_UNLOCK;
        mCardIDUnlock = _id;
    }

    /// <summary>
    /// Uses -1 as the ID; a SmallCardLocked card never reads it.
    /// </summary>
    public void PlayUnlock()
    {
        PlayUnlock(-1);
    }

    /// <summary>
    /// Starts the border sweep: arms the timer, activates the rig, plays the levelup sound and
    /// starts both emitters. UpdateParticles moves the emitters and stops them.
    /// </summary>
    public void PlayParticles()
    {
        mTimerParticles = TIMER_PARTICLES;
        mParticleGO.SetActiveRecursively(true);
        AudioController.Play("levelup", AudioHolder.AudioHolderTransform);

        for (int i = 0; i < 2; i++)
        {
            mParticleObjects[i].GetComponent<ParticleSystem>().Play();
        }
    }

    public void StopParticles()
    {
        for (int i = 0; i < 2; i++)
        {
            mParticleObjects[i].GetComponent<ParticleSystem>().Stop();
        }
    }

    /// <summary>
    /// Each call lowers a sliced-sprite depth of 100 or more by 100 (105 becomes 5), then changes
    /// the active state only when it differs.
    /// </summary>
    public void SetHighlight(bool _h)
    {
        if(mHighlightSprite.GetComponent<UISlicedSprite>().depth >= 100)
        {
            mHighlightSprite.GetComponent<UISlicedSprite>().depth -= 100;
        }

        if (mHighlightSprite.active != _h)
            mHighlightSprite.active = _h;
    }

    /// <summary>
    /// An ID of -1 turns the slot into SmallCardUnselected and keeps the previous mCard; any other
    /// ID loads that card as SmallCard. The hierarchy is reactivated before the rebuild.
    /// </summary>
    public void ReloadSmallCardWidgets(int _newID)
    {
        if (_newID == -1)
        {
            MenuCardType = UIMenuCardType.SmallCardUnselected;
        }
        else
        {
            mCard = Data.CardsDatabase.Get(_newID);
            MenuCardType = UIMenuCardType.SmallCard;
        }
        mParent.SetActiveRecursively(true);
        ReInit();
    }

    /// <summary>
    /// Call once per frame. It advances the unlock animation and the particle sweep, and returns
    /// true only on the frame the sweep ends.
    /// </summary>
    public bool UpdateParticles()
    {
        if (mTimerUnlock > 0f)
        {
            mTimerUnlock -= Time.deltaTime;
            // With TIMER_UNLOCK at 0.75, blinkTimer is 0.375: the first half fades the old layout
            // out and the second half fades the new one in. Within each half, blink falls from
            // near 1 to 0.
            float blinkTimer = 0.5f * TIMER_UNLOCK;
            float tempTimerUnlock = mTimerUnlock % blinkTimer;
            float blink = tempTimerUnlock / blinkTimer;
            // True only on the frame the timer crosses 0.375 from above, so the swap and the
            // particles run once.
            bool reInit = mTimerUnlock < blinkTimer && mTimerUnlock + Time.deltaTime > blinkTimer;

            // Finished: every child widget, not just the listed ones, is reset to full alpha.
            if (mTimerUnlock < 0)
            {
                foreach (UIWidget widget in mParent.GetComponentsInChildren<UIWidget>())
                {
                    widget.alpha = 1f;
                }
            }
            else if (mTimerUnlock < blinkTimer)
            {
                if (reInit)
                {
                    // A locked slot becomes a selectable empty slot; any other card becomes a
                    // BigCard showing mCardIDUnlock.
                    if (MenuCardType == UIMenuCardType.SmallCardLocked)
                    {
                        MenuCardType = UIMenuCardType.SmallCardUnselected;
                    }
                    else
                    {
                        mCard = Data.CardsDatabase.Get(mCardIDUnlock);
                        MenuCardType = UIMenuCardType.BigCard;
                    }

                    mParent.SetActiveRecursively(true);
                    ReInit();
                    PlayParticles();
                }

                foreach (UIWidget widget in mParent.GetComponentsInChildren<UIWidget>())
                {
                    // Second half: alpha rises from 0 to 1 as blink falls. For example, a timer of
                    // 0.1875 gives blink 0.5 and alpha 0.5.
                    widget.alpha = 1f * (1f - blink);
                }
            }
            else if (mTimerUnlock < TIMER_UNLOCK)
            {
                foreach (UIWidget widget in mParent.GetComponentsInChildren<UIWidget>())
                {
                    // First half: alpha falls from about 0.5 to 0. At a timer of 0.5625, blink is
                    // 0.5 and alpha is 0.25.
                    widget.alpha = 0.5f * blink;
                }
            }
        }

        if (mTimerParticles > 0f)
        {
            mTimerParticles -= Time.deltaTime;

            // Four phases of 0.1875 s. particle falls from near 1 to 0 inside each phase, so each
            // formula moves from its start point to its end point as time passes.
            float blinkTimer = 0.25f * TIMER_PARTICLES;
            float tempTimerParticle = mTimerParticles % blinkTimer;
            float particle = tempTimerParticle / blinkTimer;
            // get cards local position
            Vector3 position = mParent.transform.localPosition;

            // Only the card's z is kept, offset by -50; x and y are relative to the Particles
            // object, which sits at half the border height.
            position.x = 0.0f;
            position.y = 0.0f;
            position.z -= 50;

            Vector3[] tempParticlePositions = new Vector3[2];

            // Sweep over: stop both emitters and report completion without moving them this frame.
            if (mTimerParticles < 0)
            {
                StopParticles();
                return true;
            }
            // first position
            else if (mTimerParticles < 0.1875f)
            {
                // Last phase (timer below 0.1875): both emitters are two segments down, on the
                // bottom edge, and move inward from one segment out to x 0.
                tempParticlePositions[0] = new Vector3(
                    position.x + mParticleSegmentSize.x * 0 - mParticleSegmentSize.x * particle,
                    position.y - mParticleSegmentSize.y * 2,
                    position.z);

                tempParticlePositions[1] = new Vector3(
                    position.x + mParticleSegmentSize.x * 0 + mParticleSegmentSize.x * particle,
                    position.y - mParticleSegmentSize.y * 2,
                    position.z);
            }
            // second position
            else if (mTimerParticles < 0.375f)
            {
                // Timer between 0.1875 and 0.375: the emitters on the left and right edges move
                // from one segment down to two.
                tempParticlePositions[0] = new Vector3(
                    position.x + mParticleSegmentSize.x * -1,
                    position.y - mParticleSegmentSize.y * 2 + mParticleSegmentSize.y * particle,
                    position.z);
                tempParticlePositions[1] = new Vector3(
                    position.x + mParticleSegmentSize.x * 1,
                    position.y - mParticleSegmentSize.y * 2 + mParticleSegmentSize.y * particle,
                    position.z);
            }
            // third position
            else if (mTimerParticles < 0.5625f)
            {
                // Timer between 0.375 and 0.5625: the same edges, moving from y 0 down to one
                // segment.
                tempParticlePositions[0] = new Vector3(
                    position.x + mParticleSegmentSize.x * -1,
                    position.y - mParticleSegmentSize.y * 1 + mParticleSegmentSize.y * particle,
                    position.z);
                tempParticlePositions[1] = new Vector3(
                    position.x + mParticleSegmentSize.x * 1,
                    position.y - mParticleSegmentSize.y * 1 + mParticleSegmentSize.y * particle,
                    position.z);
            }
            else if (mTimerParticles < TIMER_PARTICLES)
            {
                // First phase (timer between 0.5625 and 0.75): the emitters start together at x 0,
                // y 0 and spread apart to one segment on either side.
                tempParticlePositions[0] = new Vector3(
                    position.x + mParticleSegmentSize.x * -1 + mParticleSegmentSize.x * particle,
                    position.y - mParticleSegmentSize.y * 0,
                    position.z);
                tempParticlePositions[1] = new Vector3(
                    position.x + mParticleSegmentSize.x * 1 - mParticleSegmentSize.x * particle,
                    position.y - mParticleSegmentSize.y * 0,
                    position.z);
            }

            // When the topmost screen enters with a RotateX transition, y and z of each position
            // are swapped before they are applied.
            if (ScreenManager.Instance.Screens[ScreenManager.Instance.Screens.Length - 1].TransitionOn == TransitionType.RotateX)
            {
                for (int i = 0; i < 2; i++)
                {
                    float temp = tempParticlePositions[i].z;
                    tempParticlePositions[i].z = tempParticlePositions[i].y;
                    tempParticlePositions[i].y = temp;
                }
            }

            mParticleObjects[0].localPosition = tempParticlePositions[0];
            mParticleObjects[1].localPosition = tempParticlePositions[1];
        }

        return false;
    }

    /// <summary>
    /// Toggles the whole hierarchy without rerunning Init, unlike Show(true).
    /// </summary>
    public void SetActive(bool _active)
    {
        mParent.SetActiveRecursively(_active);
    }
}
