/*
 * Holds the settings of one tutorial message as public fields filled by a chain of constructors.
 * The shortest form sets position, width, arrow and the two text tags; every longer form runs it
 * first and then sets the anchor side, layout flags and close button. Fields that no constructor
 * sets keep their initializers, so the short form leaves AnchorSide at TopLeft and every flag
 * false.
 */
using UnityEngine;

/// <summary>
/// Settings of one tutorial message, read by UITutorialMessage.Configure. The short form carries no
/// anchor: its positions are taken from the top left corner.
/// </summary>
public class TutorialMessageConfig
{
	public UIExtAnchor.Side AnchorSide = UIExtAnchor.Side.TopLeft;
	public bool UseLayout;
	public bool UseLayoutX;
	public bool UseLayoutY;
	public Vector3 ScreenPosition;
	public float Width;
	public UITutorialMessage.ArrowSide ArrowSide;
	public float ArrowOffset;
	public bool ArrowVisible;
	public Color ArrowColor;
	public string TitleLocaTag;
	public string MessageLocaTag;
	/// <summary>
	/// No constructor takes a count, so this stays empty unless it is assigned after construction.
	/// </summary>
	public string CountText = "";
	public bool CloseButton;

	public TutorialMessageConfig(Vector3 _position, float _width, UITutorialMessage.ArrowSide _arrowSide, float _arrowOffset, bool _arrowVisible, Color _arrowColor, string _titleTag, string _messageTag)
	{
		ScreenPosition = _position;
		Width = _width;
		ArrowSide = _arrowSide;
		ArrowOffset = _arrowOffset;
		ArrowVisible = _arrowVisible;
		ArrowColor = _arrowColor;
		TitleLocaTag = _titleTag;
		MessageLocaTag = _messageTag;
	}

	public TutorialMessageConfig(UIExtAnchor.Side _side, bool _useLayout, bool _useLayoutX, bool _useLayoutY, Vector3 _position, float _width, UITutorialMessage.ArrowSide _arrowSide, float _arrowOffset, bool _arrowVisible, Color _arrowColor, string _titleTag, string _messageTag, bool _closeButton)
		: this(_position, _width, _arrowSide, _arrowOffset, _arrowVisible, _arrowColor, _titleTag, _messageTag)
	{
		AnchorSide = _side;
		UseLayout = _useLayout;
		UseLayoutX = _useLayoutX;
		UseLayoutY = _useLayoutY;
		CloseButton = _closeButton;
	}

	/// <summary>
	/// Delegates to the full form with UseLayoutY fixed to false.
	/// </summary>
	public TutorialMessageConfig(UIExtAnchor.Side _side, bool _useLayout, bool _useLayoutX, Vector3 _position, float _width, UITutorialMessage.ArrowSide _arrowSide, float _arrowOffset, bool _arrowVisible, Color _arrowColor, string _titleTag, string _messageTag, bool _closeButton)
		: this(_side, _useLayout, _useLayoutX, false, _position, _width, _arrowSide, _arrowOffset, _arrowVisible, _arrowColor, _titleTag, _messageTag, _closeButton)
	{
	}

	/// <summary>
	/// Delegates with both UseLayoutX and UseLayoutY fixed to false, so only the single layout flag
	/// is taken.
	/// </summary>
	public TutorialMessageConfig(UIExtAnchor.Side _side, bool _useLayout, Vector3 _position, float _width, UITutorialMessage.ArrowSide _arrowSide, float _arrowOffset, bool _arrowVisible, Color _arrowColor, string _titleTag, string _messageTag, bool _closeButton)
		: this(_side, _useLayout, false, false, _position, _width, _arrowSide, _arrowOffset, _arrowVisible, _arrowColor, _titleTag, _messageTag, _closeButton)
	{
	}
}
