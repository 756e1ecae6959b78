/*
 * Binds one card button's sprites and label to a CardData and keeps their sprite names in step
 * with the card's shape, energy cost, terrain and press state. Sprite names are built from a
 * prefix and a suffix: shape h with NORMAL gives turn_h_normal, and an energy cost of 2 with
 * ENERGY_NORMAL gives energybar_2_blue. The constructor sets up the initial state and leaves the
 * button fully transparent. UpdateTerrain, OnPressed, HighlightButton and Untoggle then swap
 * sprites, and PlayCard passes the card to the card controller.
 */
using UnityEngine;

public class PlayCardHandler 
{
	private const string ENERGY_STRING = "energybar_"; 
	private const string TERRAIN_STRING = "surface_"; 
	private const string SHAPE_STRING = "turn_";
	private const string PRESSED = "_yellow";
	private const string RED = "_red";
	private const string NORMAL = "_normal";
	private const string ENERGY_NORMAL = "_blue";
	
	private string mShape = "h";
	
	private UISprite mShapeSprite;
	private UISprite mTerrainSprite;
	private UISprite mEnergySprite;
	private UISprite mStarSprite;
	private UILabel mValueLabel;
	
	private int mTerrainValue;
	
	private CardData mCardData;

	private int mEnergyCost;
	
	private float mAlpha;

	public PlayCardHandler(GameObject _button, CardData _card , bool _rightSide)
	{
		Gameobject = _button;
		
		mShapeSprite = _button.transform.Find("Shape").GetComponent<UISprite>();
		mTerrainSprite = _button.transform.Find("Background").GetComponent<UISprite>();
		mEnergySprite = _button.transform.Find("Energy").GetComponent<UISprite>();
		mStarSprite = _button.transform.Find("CardValue/Star").GetComponent<UISprite>();
		mValueLabel = _button.transform.Find("CardValue/Label").GetComponent<UILabel>();
		
		mCardData = _card;
		// Must run before the shape and energy sprites are named below, since those names read
		// mShape and mEnergyCost.
		InitializeCardValues();

		mShapeSprite.spriteName = SHAPE_STRING + mShape + NORMAL;
		
		// A card costing zero or less has its energy sprite disabled, and every later method skips
		// renaming that sprite.
		if (mEnergyCost <= 0)
		{
			mEnergySprite.enabled = false;
		}
		else
		{
			mEnergySprite.spriteName = ENERGY_STRING + mEnergyCost + ENERGY_NORMAL;
		}
		
		// Seeds the label with the character at index 15 of the button's string form;
		// UpdateTerrain later replaces it with the card's terrain value.
		mValueLabel.text = _button.ToString()[15].ToString();
		
		Pressed = false;

		// Invert Info for Right Wheel.
		if(_rightSide)
		{
			// The whole button is rotated 180 degrees about Y. The shape and CardValue children
			// are then turned back and shifted, and the energy sprite is moved and flipped on both
			// X and Y.
			Gameobject.transform.rotation = Quaternion.Euler(0, 180, 0);

			Transform trans = mShapeSprite.transform;
			trans.localPosition += new Vector3(trans.localScale.x, 0, 0);
			trans.localRotation = Quaternion.Euler(0,180,0);
		
			trans = _button.transform.Find("CardValue").transform;
			trans.localRotation = Quaternion.Euler(0,180,0);
			trans.localPosition += new Vector3(45, 0, 0);

			trans = mEnergySprite.transform;
			trans.localPosition = new Vector3(trans.localPosition.x + 10, trans.localScale.y - trans.localPosition.y, trans.localPosition.z);
			trans.rotation = Quaternion.Euler(180, 180, 0);

		}
		
		// The button starts fully transparent.
		CardButtonAlpha = 0;
	}

	public int EnergyCost { get { return mEnergyCost; } }
	public int TerrainValue { get { return mTerrainValue; } }
	public bool Pressed { get; private set; }
	public CardShape Shape { get { return mCardData.Shape; } }
	public GameObject Gameobject { get; private set; }

	public float CardButtonAlpha 
	{	
		get { return mAlpha; }
		// Applies the same alpha to all five widgets, including the energy sprite even when it is
		// disabled.
		set 
		{ 
			mAlpha = value;
			mShapeSprite.alpha = mAlpha;
			mTerrainSprite.alpha = mAlpha;
			mEnergySprite.alpha = mAlpha;
			mValueLabel.alpha = mAlpha;
			mStarSprite.alpha = mAlpha;
		}
	}

	public void InitializeCardValues()
	{
		mShape = GetPlayCardShape(mCardData.Shape);
		mEnergyCost = mCardData.EnergyCost;
	}
	
	/// <summary>
	/// Several shapes share a letter: normal and narrow curves both map to h, and both straights
	/// map to f. An unlisted shape returns null, which concatenation treats as empty, giving names
	/// such as turn__normal.
	/// </summary>
	private string GetPlayCardShape(CardShape _shape)
	{
		switch (_shape)
		{
			case CardShape.NormalCurve:
			case CardShape.NarrowCurve:
				return "h";
			
			case CardShape.NormalStraight:
			case CardShape.SpecialStraight:
				return "f";

			case CardShape.SShapedCurve:
				return "s";

			case CardShape.UShapedCurve:
				return "u";

			case CardShape.WideCurve:
				return "w";
			
			default:
				return null;
		}
	}
	
	public void UpdateShape(CardShape _cardShape)
	{
		mShape = GetPlayCardShape(_cardShape); 
		string spriteName = SHAPE_STRING + mShape + NORMAL;
		// The name is compared first so the sprite is reassigned only when it actually changes.
		if (string.Compare(mShapeSprite.spriteName, spriteName) != 0)
		{
			mShapeSprite.spriteName = spriteName;
		}
	}

	public void Untoggle()
	{
		string spriteName = SHAPE_STRING + mShape + NORMAL;
		if (string.Compare(mShapeSprite.spriteName, spriteName) != 0)
		{
			mShapeSprite.spriteName = spriteName;
		}
		
		if (mEnergyCost > 0)
		{
			mEnergySprite.spriteName = ENERGY_STRING + mEnergyCost + ENERGY_NORMAL;
		}
	}

	public void UpdateTerrain(Checkpoint _next)
	{		
		// The value shown is the card's value for the terrain of the checkpoint passed in.
		mTerrainValue = mCardData.GetValue(_next.mTerrain);

		mValueLabel.text = mTerrainValue.ToString();

		// Stays none for an unlisted terrain, and for a special card that lacks this terrain,
		// which gives surface_none.
		string spriteName = "none";
		
		// Let special card to have a different algorithm.
		if(mCardData.HasTerrain(_next.mTerrain) ||
			!mCardData.IsSpecialCard)
		{
			switch(_next.mTerrain)
			{
			case TerrainType.Asphalt:
				spriteName = "asphalt";
				break;
			case TerrainType.Dirt:
				spriteName = "dirt";
				break;
			case TerrainType.Gravel:
				spriteName = "gravel";
				break;
			case TerrainType.Ice:
				spriteName = "snow"; // Name has been change for clarity.
				break;
			case TerrainType.Loam:
				spriteName = "loam";
				break;
			case TerrainType.Mud:
				spriteName = "mud";
				break;
			case TerrainType.Sand:
				spriteName = "sand";
				break;
			case TerrainType.Tarmac:
				spriteName = "tarmac";
				break;
			default:
				break;
			}
		}

		mTerrainSprite.spriteName = TERRAIN_STRING + spriteName;
	}

	public void OnPressed(bool _isPressed,bool _isInside)
	{
		Pressed = _isPressed;
		if (!_isPressed)
		{	
			// On release inside the checkpoint range, the yellow pressed look stays; outside the
			// range, both sprites return to their normal names.
			if(!World.Inst.CardController.InsideCheckpointRange)
			{
				mShapeSprite.spriteName = SHAPE_STRING + mShape + NORMAL;
				
				if (mEnergyCost > 0)
				{
					mEnergySprite.spriteName = ENERGY_STRING + mEnergyCost + ENERGY_NORMAL;
				}
			}	
		}
		else
		{
			mShapeSprite.spriteName = SHAPE_STRING + mShape + PRESSED;
			
			if (mEnergyCost > 0)
			{
				mEnergySprite.spriteName = ENERGY_STRING + mEnergyCost + PRESSED;
			}
			
		}
	}
	
	public void HighlightButton(bool _highlight, bool _red)
	{
		// RED replaces the yellow press colour when _red is set. With _highlight false, both
		// sprites go back to their normal names and _red has no effect.
		string highlightColor = _red ? RED : PRESSED;

		mShapeSprite.spriteName = SHAPE_STRING + mShape + ((_highlight) ? highlightColor : NORMAL);
		
		if (mEnergyCost > 0)
		{
			mEnergySprite.spriteName = ENERGY_STRING + mEnergyCost + ((_highlight) ? highlightColor : ENERGY_NORMAL);
		}
	}

	public void PlayCard()
	{
		// Send Press Card Value.
		World.Inst.CardController.TriggerCard(mCardData);
	}
}
