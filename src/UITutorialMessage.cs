/*
 * Lays out a tutorial bubble made of a border, background, corner icon, arrow, and title, message
 * and count labels. Awake fixes sprite names and colours. Configure copies a TutorialMessageConfig
 * onto the fields and the parent anchor, then calls UpdatePositions. UpdatePositions sizes the
 * boxes from the label heights, rotates and anchors the arrow, places the border along the arrow's
 * side, then the labels, corner icon and collider. In the editor, Update repeats the layout every
 * frame while not playing, so inspector edits show at once. arrowAnchor and borderAnchor are
 * hidden fields that UpdatePositions needs assigned.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class UITutorialMessage : MonoBehaviour
{
    /// <summary>
    /// Chooses the arrow's rotation and which corner of the border is pinned when the box is
    /// placed.
    /// </summary>
    public enum ArrowSide
    {
        Left,
        Right,
        Top,
        Bottom,
    };
 
   
    public const string  BORDER_SPRITENAME = "blank";
    public const float   BORDER_THICKNESS = 7.0f;
   
    public const string  BACKGROUND_SPRITENAME = "blank";
   
    public const string  CORNERICON_SPRITENAME = "next_button_2";
   
    public const string  ARROW_SPRITENAME = "tutorial_arrow";
   
    public const string  TITLE_DEFAULT_LOCATAG = "TutorialDefaultTitle";
    public const string  MESSAGE_DEFAULT_LOCATAG = "TutorialDefaultContent";
   
    public const float   CONTENT_PADDING = 10.0f;
    public const float   TITLE_MESSAGE_DIST = 10.0f;
    /// <summary>
    /// Extra space added below the content, and also taken out of the text width.
    /// </summary>
    public const float   BOTTOM_PADDING = 20.0f;

    public static readonly Color BORDER_COLOR       = Props.COLOR_TUTORIAL_BLUE;
    public static readonly Color BACKGROUND_COLOR   = Props.COLOR_TUTORIAL_BLUE;
    public static readonly Color CORNERICON_COLOR   = Props.COLOR_FONT_WHITE;
    public static readonly Color ARROW_COLOR        = Props.COLOR_TUTORIAL_BLUE;
    public static readonly Color TITLE_COLOR        = Props.COLOR_FONT_WHITE;
    public static readonly Color MESSAGE_COLOR      = Props.COLOR_FONT_WHITE;

    public UISprite border;
    public UISprite background;
    public UISprite cornerIcon;
    public UISprite arrow;
    public UILocaLabel title;
    public UILocaLabel message;
    public UILabel    count;
	/// <summary>
	/// Total outer width; the border's computed width always comes back to this value.
	/// </summary>
	public float      width = 250.0f;
    public ArrowSide  arrowPosition = ArrowSide.Bottom;
    /// <summary>
    /// Fraction along the border edge where the arrow meets the box; Vector3.Lerp clamps it to [0,
    /// 1].
    /// </summary>
    public float      arrowRelativeOffset = 0f;
    public bool       arrowVisible = true;
    /// <summary>
    /// True puts the corner icon at the top right, half above the edge; false puts it at the bottom
    /// right.
    /// </summary>
    public bool       mCornerButtonUp;
    
    [HideInInspector] public UIExtAnchor arrowAnchor;
    [HideInInspector] public UIExtAnchor borderAnchor;
    
    protected void Awake()
    {
        Log("Tut Msg Awake");
        t = transform;
        mCollider = collider as BoxCollider;
        // Captured before ARROW_COLOR is assigned below. PositionArrow reapplies arrowColor on
        // every layout, so until Configure sets a colour the arrow keeps the colour it had before
        // Awake.
        arrowColor = arrow.color;
        // May be null; Configure checks before writing to it.
        mAnchor = NGUIHelper.GetParentUIExtAnchor(transform);


        border.spriteName = BORDER_SPRITENAME;
        border.color = BORDER_COLOR;
        
        background.spriteName = BACKGROUND_SPRITENAME;
        background.color = BACKGROUND_COLOR;
        
        cornerIcon.spriteName = CORNERICON_SPRITENAME;
        cornerIcon.color = CORNERICON_COLOR;

        arrow.spriteName = ARROW_SPRITENAME;
        arrow.color = ARROW_COLOR;
        arrow.cachedTransform.localScale = new Vector3(53, 53, 1);
        arrow.MakePixelPerfect();

        title.color = TITLE_COLOR;
        message.color = MESSAGE_COLOR;
        count.color = TITLE_COLOR;
    }

    protected void Start()
    {
        Log("Tut Msg Start");
    }

    protected void Update()
    {
        if (!Application.isPlaying)
        {
            UpdatePositions();
        }
    }

    public void UpdatePositions()
    {
        Log("Tut Msg Update");
  
        // Example: a width of 250 gives 250 − 14 − 20 = 216 for the text.
        float contentWidth = width - 2 * BORDER_THICKNESS - BOTTOM_PADDING;

        title.OnUpdate();
        message.OnUpdate();
        
        // Set width to fit content
        title.lineWidth = (int) contentWidth;
        title.MarkAsChanged();
        message.lineWidth = (int) contentWidth;
        message.MarkAsChanged();
  
        float titleHeight = title.relativeSize.y * title.cachedTransform.localScale.y;        
        float messageHeight = message.relativeSize.y * message.cachedTransform.localScale.y;        
  
        float contentHeight = titleHeight + messageHeight + CONTENT_PADDING;
  
        // Example: with contentWidth 216, title height 20 and message height 60, contentHeight is
        // 90. The background is then 236×130 and the border 250×144.
        background.cachedTransform.localScale = new Vector3(contentWidth + BOTTOM_PADDING, 
                                                            contentHeight + 2 * CONTENT_PADDING + BOTTOM_PADDING, 1.0f);
        border.cachedTransform.localScale = new Vector3(contentWidth + BOTTOM_PADDING + 2 * BORDER_THICKNESS, 
                                                        contentHeight + 2 * CONTENT_PADDING + 2 * BORDER_THICKNESS + BOTTOM_PADDING, 1.0f);
        
        // The arrow is rotated and anchored first and the box placed against it; content and
        // collider then read the border's final size and position.
        PositionArrow();
        arrowAnchor.AnchorTheObject();
        PositionBox();
        borderAnchor.AnchorTheObject();

        PositionContent();

        if (mCollider != null)
        {
            PositionCollider();
        }
        
        // A hidden arrow is still rotated and anchored, so the layout stays the same.
        arrow.enabled   = arrowVisible;

        border.MakePixelPerfect();
        cornerIcon.MakePixelPerfect();
        arrow.MakePixelPerfect();
        title.MakePixelPerfect();
        message.MakePixelPerfect();
        count.MakePixelPerfect();
    }

    public void Enable()
    {
        Show(true);
    }

    public void Disable()
    {
        Show(false);
    }

    public void Show(bool _show)
    {
        // Uses the legacy recursive call, so every child object is switched along with this one.
        gameObject.SetActiveRecursively(_show);
    }
    
    public void Configure(TutorialMessageConfig _config)
    {
        if (mAnchor != null)
        {
            mAnchor.side = _config.AnchorSide;
            mAnchor.useLayoutOffset = _config.UseLayout;
            mAnchor.useLayoutOffsetX = _config.UseLayoutX;
            mAnchor.useLayoutOffsetY = _config.UseLayoutY;
            mAnchor.AnchorTheObject();
        }
        arrowPosition = _config.ArrowSide;
        arrowRelativeOffset = _config.ArrowOffset;
        arrowVisible = _config.ArrowVisible;
        arrowColor = _config.ArrowColor;
        title.locaTag = _config.TitleLocaTag;
        count.text = _config.CountText;
        message.locaTag = _config.MessageLocaTag;
        width = _config.Width;
        t.localPosition = _config.ScreenPosition;
        // Configure always re-enables the corner icon, so DisableCornerIcon has to be called after
        // it.
        cornerIcon.enabled = true;
        mCornerButtonUp = _config.CloseButton;
        
        UpdatePositions();
    }

    public void DisableCornerIcon()
    {
        cornerIcon.enabled = false;
    }


    private void PositionArrow()
    {
        // Z rotations: bottom 0°, top 180°, left 270°, right 90°.
        switch(arrowPosition)
        {
        case ArrowSide.Bottom:
            arrow.cachedTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            break;

        case ArrowSide.Top:
            arrow.cachedTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
            break;

        case ArrowSide.Left:
            arrow.cachedTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 270.0f);
            break;

        case ArrowSide.Right:
            arrow.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);
            break;
        }

        arrow.color = arrowColor;
    }

    private void PositionBox()
    {
        Vector3 topStartPos     = Vector3.zero;
        Vector3 topEndPos       = Vector3.zero;

        switch(arrowPosition)
        {
        // For the top and bottom sides the box slides left along x, and for the left and right
        // sides it moves up along y. Example: with a 250-wide border, x runs from -17 to -233, and
        // an offset of 0.5 gives -125.
        case ArrowSide.Bottom:
            border.pivot = UIWidget.Pivot.BottomLeft;
            topStartPos = new Vector3(-(BORDER_THICKNESS + CONTENT_PADDING), 0.0f, 0.0f);
            topEndPos   = new Vector3(-((border.relativeSize.x * border.cachedTransform.localScale.x) - CONTENT_PADDING - BORDER_THICKNESS), 0.0f, 0.0f);
            break;

        case ArrowSide.Top:
            border.pivot = UIWidget.Pivot.TopLeft;
            topStartPos = new Vector3(-(BORDER_THICKNESS + CONTENT_PADDING), 0.0f, 0.0f);
            topEndPos   = new Vector3(-((border.relativeSize.x * border.cachedTransform.localScale.x)- CONTENT_PADDING - BORDER_THICKNESS), 0.0f, 0.0f);
            break;

        case ArrowSide.Left:
            border.pivot = UIWidget.Pivot.TopLeft;
            topStartPos = new Vector3(0.0f, BORDER_THICKNESS + CONTENT_PADDING, 0.0f);
            topEndPos   = new Vector3(0.0f, (border.relativeSize.y * border.cachedTransform.localScale.y) - CONTENT_PADDING - BORDER_THICKNESS, 0.0f);
            break;

        case ArrowSide.Right:
            border.pivot = UIWidget.Pivot.TopRight;
            topStartPos = new Vector3(0.0f, BORDER_THICKNESS + CONTENT_PADDING, 0.0f);
            topEndPos   = new Vector3(0.0f, (border.relativeSize.y * border.cachedTransform.localScale.y) - CONTENT_PADDING - BORDER_THICKNESS, 0.0f);
            break;
        }

        border.cachedTransform.localPosition = Vector3.Lerp(topStartPos, topEndPos, arrowRelativeOffset);

        background.pivot = UIWidget.Pivot.TopLeft;
        background.cachedTransform.localPosition = new Vector3(BORDER_THICKNESS, -BORDER_THICKNESS, 0.0f);

        // At the bottom, the icon's bottom-right corner is pinned to the border's bottom-right
        // corner at (width, -height).
        if (!mCornerButtonUp)
        {
            cornerIcon.pivot = UIWidget.Pivot.BottomRight;
            cornerIcon.cachedTransform.localPosition = 
                new Vector3(border.relativeSize.x * border.cachedTransform.localScale.x,
                            -border.relativeSize.y * border.cachedTransform.localScale.y, 0.0f);
        }
        else
        {
            // At the top, the icon is lowered by half its own height, so it straddles the border's
            // top edge.
            cornerIcon.pivot = UIWidget.Pivot.TopRight;
            cornerIcon.cachedTransform.localPosition = 
                new Vector3(border.relativeSize.x * border.cachedTransform.localScale.x,
                            -(cornerIcon.relativeSize.y * cornerIcon.cachedTransform.localScale.y * 0.5f), 0.0f);
        }
    }

    private void PositionContent()
    {
        title.pivot = UIWidget.Pivot.TopLeft;
        title.cachedTransform.localPosition = 
            new Vector3(BORDER_THICKNESS + CONTENT_PADDING, -BORDER_THICKNESS - CONTENT_PADDING, 0.0f);

        // The count is right-aligned on the same line as the title, one border thickness plus
        // padding in from the right edge.
        count.pivot = UIWidget.Pivot.TopRight;
        count.cachedTransform.localPosition = 
            new Vector3((border.relativeSize.x * border.cachedTransform.localScale.x) - BORDER_THICKNESS - CONTENT_PADDING,
                        -BORDER_THICKNESS - CONTENT_PADDING, 0.0f);
        
        // Pinned by its bottom-left corner, BOTTOM_PADDING above the inner bottom edge; a 144-high
        // border gives y = -(144 − 10 − 7 − 20) = -107.
        message.pivot = UIWidget.Pivot.BottomLeft;
        message.cachedTransform.localPosition = 
            new Vector3(BORDER_THICKNESS + CONTENT_PADDING, 
                        -((border.relativeSize.y * border.cachedTransform.localScale.y) - CONTENT_PADDING - BORDER_THICKNESS - BOTTOM_PADDING), 0.0f);
    }

    private void PositionCollider()
    {
        // Adds the arrow anchor's and the border's positions to half the border size, so the
        // collider centres on the box.
        mCollider.center = arrowAnchor.transform.localPosition 
                         + border.cachedTransform.localPosition
                         + new Vector3((border.relativeSize.x * border.cachedTransform.localScale.x)/2f,
                                       (border.relativeSize.y * border.cachedTransform.localScale.y)/2f, mCollider.center.z);
        mCollider.size   = new Vector3((border.relativeSize.x * border.cachedTransform.localScale.x),
                                       (border.relativeSize.y * border.cachedTransform.localScale.y), mCollider.center.z);
    }

    private void Log(string _msg)
    {
    }

    public void OnClick()
    {
    }


    private Transform t;
    
    /// <summary>
    /// Null when the object has no BoxCollider, in which case UpdatePositions skips
    /// PositionCollider.
    /// </summary>
    private BoxCollider mCollider;
    
    /// <summary>
    /// The colour PositionArrow applies on every layout; Configure overwrites it.
    /// </summary>
    private Color       arrowColor;
    private UIExtAnchor mAnchor;
}
