using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Class that describes a single card in the game.
/// </summary>
public class CardData: DataBaseEntry, IComparable
{
  #region Constructor

  /// <summary>
  /// Constructor for a normal card.
  /// </summary>
  /// <param name="_id">ID of this card.</param>
  /// <param name="_name">Name of this card.</param>
  /// <param name="_level">Value of degree a curve which will be displayed.</param>
  /// <param name="_energyCost">Energy cost of the normal card.</param>
  /// <param name="_basicValue">Basic value of the normal card.</param>
  /// <param name="_terrainModifiers">Set of terrain types where this card is played.</param>
  /// <param name="_unlockedAtLevelUp">Flag if this card is unlocked at level up.</param>
  public CardData( int _id, CardShape _type, 
    string _name, int _level, 
    int _energyCost, int _basicValue, 
    Dictionary<TerrainType, int> _terrainModifiers, UnlockingType _unlockingType,
    Dictionary<TrackType, MedalType> _unlockMedalType, int? _unlockLevel,
    bool _unlockedAtLevelUp = false, string _unlockCode = null )
  {
    Id = _id;
    Shape = _type;
    NameTag = _name;
    Level = _level;
    EnergyCost = _energyCost;
    BasicValue = _basicValue;
    TerrainModifiers = _terrainModifiers;
    UnlockingType = _unlockingType;
    UnlockLevel = _unlockLevel;
    UnlockedAtLevelUp = _unlockedAtLevelUp;
    UnlockMedalType = _unlockMedalType;
    UnlockCode = _unlockCode;
  }

  #endregion


  #region Properties and Getters

  /// <summary>
  /// Gets the card shape of this card.
  /// </summary>
  public CardShape Shape { get; private set; }

  /// <summary>
  /// Gets the ID of this card.
  /// </summary>
  public int Id { get; private set; }

  /// <summary>
  /// Overiding the id.
  /// </summary>
  public override int GetId
  {
    get
    {
      return Id;
    }
  }

  /// <summary>
  /// Gets the nametag of this card.
  /// </summary>
  public string NameTag { get; private set; }

  /// <summary>
  /// Gets the value of degree a curve which will be displayed.
  /// </summary>
  public int Level { get; private set; }

  /// <summary>
  /// Gets the energy cost of the normal card.
  /// </summary>
  public int EnergyCost { get; private set; }

  /// <summary>
  /// Gets the basic value of the normal card.
  /// </summary>
  public int BasicValue { get; private set; }

  /// <summary>
  /// Gets the modifiers which increase or decrease the basic value, depending on the terrain.
  /// </summary>
  public Dictionary<TerrainType, int> TerrainModifiers { get; private set; }

  /// <summary>
  /// Gets the unlocking type of this card.
  /// </summary>
  public UnlockingType UnlockingType { get; private set; }

  /// <summary>
  /// Gets the required medal type to unlock this card, depending on the track type.
  /// </summary>
  public Dictionary<TrackType, MedalType> UnlockMedalType { get; private set; }


  /// <summary>
  /// Gets bool which indicates if this card is unlocked at level up.
  /// </summary>
  public bool UnlockedAtLevelUp { get; private set; }

  /// <summary>
  /// Gets the unlock level.
  /// </summary>
  public int? UnlockLevel { get; private set; }

  /// <summary>
  /// Gets the code to unlock this card.
  /// </summary>
  public string UnlockCode { get; private set; }

  /// <summary>
  /// Gets bool which indicates if it is a special card.
  /// </summary>
  public bool IsSpecialCard
  {
    get
    {
      // Every shape other than the two normal shapes counts as special, so a newly added CardShape
      // value becomes special automatically.
      return Shape != CardShape.NormalCurve && Shape != CardShape.NormalStraight;
    }
  }

  /// <summary>
  /// Gets the value of this card in dependency of its terrain type.
  /// </summary>
  /// <param name="_trackTerrain">Terrain type where the card will be played.</param>
  /// <returns>Calculated value of the card.</returns>
  public int GetValue( TerrainType _trackTerrain )
  {
    int result = BasicValue;
    int mod;

    // Terrain modifiers apply only to special cards; for normal cards the dictionary is ignored
    // even when it holds entries.
    if( IsSpecialCard && TerrainModifiers.TryGetValue( _trackTerrain, out mod ) )
    {
      result += mod;
    }

    if( result < 0 )
    {
      // The value is floored at zero: basic 3 with modifier -5 gives 0, not -2.
      result = 0;
    }

    return result;
  }


  /// <summary>
  /// Gets the name of the sprite to display the card shape image.
  /// </summary>
  /// <returns>Name of the sprite, or an empty string for an unknown shape.</returns>
  public string GetCardShapeSpriteName( CardShape _cardShape )
  {
    switch( _cardShape )
    {
      case CardShape.NormalCurve:
        return "arrow_circles3_cut";

      case CardShape.NarrowCurve:
        return "turn_h_normal";
      
      case CardShape.SpecialStraight:
        return "turn_f_normal";
      
      case CardShape.NormalStraight:
        return "arrow_circles2";
      
      case CardShape.SShapedCurve:
        return "turn_s_normal";
      
      case CardShape.UShapedCurve:
        return "turn_u_normal";
      
      case CardShape.WideCurve:
        return "turn_w_normal";

      default:
        // An unknown shape yields an empty name, so new CardShape values need a case here or they
        // get no sprite.
        return string.Empty;
    }
  }

  /// <summary>
  /// Checks if a terrain type is existing in this card.
  /// </summary>
  /// <param name="_trackTerrain">Terrain type where the card will be played.</param>
  /// <returns>True: If the card has the terrain. False otherwise.</returns>
  public bool HasTerrain( TerrainType _trackTerrain )
  {
    int mod;
    // This uses the same rule as GetValue: a normal card reports no terrain even if its dictionary
    // has one.
    return IsSpecialCard && TerrainModifiers.TryGetValue( _trackTerrain, out mod );
  }

  /// <summary>
  /// Gets the value of this card considering the terrains (Used for comparing different cards).
  /// </summary>
  /// <returns>Calculated value for comparsion of the card.</returns>
  public int GetTerrainValue()
  {
    int terrainValue = 0;

    if( IsSpecialCard )
    {
      foreach( KeyValuePair<TerrainType, int> modifier in TerrainModifiers )
      {
        // All modifiers are summed whatever the track terrain, e.g. +2 and -1 give 1; this figure
        // is only for ordering.
        terrainValue += modifier.Value;
      }
    }

    if( terrainValue < 0 )
    {
      // A negative sum is floored to zero, so cards with net-negative modifiers tie with cards
      // that have none.
      terrainValue = 0;
    }

    return terrainValue;
  }

  #endregion


  /// <summary>
  /// Compares this card with another card.
  /// </summary>
  /// <param name="obj">Other card.</param>
  /// <returns>
  /// Integer bigger than 0, if this card is higher.
  /// Integer smaller than 0, if another card is higher.
  /// Integer equals 0, if the level, terrain value and energy cost are equal.
  /// </returns>
  public int CompareTo( object obj )
  {
    int result = 0;

    if( obj is CardData )
    {
      CardData otherCard = (CardData) obj;

      // Order is Level first, then summed terrain value, then energy cost, each ascending.
      result = this.Level.CompareTo( otherCard.Level );

      if( result == 0 )
      {
        result = this.GetTerrainValue().CompareTo( otherCard.GetTerrainValue() );

        if( result == 0 )
        {
          result = this.EnergyCost.CompareTo( otherCard.EnergyCost );

          // Shape breaks ties only when both cards are normal; two special cards, or a special and
          // a normal card, equal on the first three keys compare as 0.
          if( result == 0 && ! this.IsSpecialCard && ! otherCard.IsSpecialCard )
          {
            // This compares the enum's underlying values, so reordering CardShape changes this
            // tie-break.
            result = this.Shape.CompareTo( otherCard.Shape );
          }
        }
      }

      return result;
    }

    // A non-CardData argument, including null, compares as equal instead of throwing.
    return result;
  }
}
