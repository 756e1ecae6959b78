using System;
using System.Collections.Generic;

// This class describes all achievements in the game and their specific properties.
// This class fulfills the requirements of a database, therefore it derives from 'DataBase'.
public sealed class AchievementDatabase : DataBase<AchievementData>
{
  #region Properties

  // Here all achievements of the game are stored.
  static readonly AchievementData[] ACHIEVEMENTS = new AchievementData[]
  {
    // AccumulateKilometers
    new AchievementData( AchievementType.AccumulateKilometers, 0, "RallytheworldID", "10005526" ),
    
    // AchievementX
    new AchievementData( AchievementType.AchieveXTimesPerfectTiming, 0, "RightintimeID", "10005530" ),
    
    // AllPacenotes
    new AchievementData( AchievementType.AllPacenotes, 0, "MasterCollectorID", "10005525" ),
    
    // FinishFirstRace
    new AchievementData( AchievementType.FinishFirstRace, 0, "FirststepsID", "10005527" ),
    
    // GoldMedalInEachRace
    new AchievementData( AchievementType.GoldMedalInEachRace, 0, "WorldChampionID", "10005524" ),

    // UnlockAllCardSlots
    new AchievementData( AchievementType.UnlockAllCardSlots, 0, "6PackID", "10005532" ),
    
    // UnlockPacenoteUsingCode
    new AchievementData( AchievementType.UnlockPacenoteUsingCode, 0, "AccessgrantedID", "10005529" ),
    
    // WinFirstMedal
    new AchievementData( AchievementType.WinFirstMedal, 0, "PathtogloryID", "10005528" ),
    
    // WinRaceWithOnlyGoodTimings
    new AchievementData( AchievementType.WinRaceWithOnlyGoodOrPerfectTimings, 0, "GoodjobID", "10005533" ),
    
    // WinRaceWithOnlyPerfectTimings
    new AchievementData( AchievementType.WinRaceWithOnlyPerfectTimings, 0, "PerfectionistID", "10005531" )
  };

  // Store Gree id to achievement data for faster access.
  Dictionary<string, AchievementData> mGreeIdDict;

  // Store GameCenter id to achievement data for faster access.
  Dictionary<string, AchievementData> mGameCenterIdDict;

  // Gets all existing achievements.
  public static AchievementData[] Achievements
  {
    get
    {
      // The same array instance is returned each time, so a caller writing an element changes the
      // table every later Create() uses.
      return ACHIEVEMENTS;
    }
  }

  #endregion

  /// <summary>
  /// Create the Database of all achievements
  /// </summary>
  /// <returns>Created 'AchievementDatabase'.</returns>
  public static AchievementDatabase Create()
  {
    AchievementDatabase database = new AchievementDatabase();
    // Create() is the intended entry point: the two ID dictionaries exist only after Initialize
    // has run, and the ID lookups below use them without a null check.
    database.Initialize( ACHIEVEMENTS );
    return database;
  }

  /// <summary>
  /// Initialize the achievement database.
  /// </summary>
  /// <param name="_data">Data array of achievements to initialize the database with.</param>
  public override void Initialize( AchievementData[] _data )
  {
    // Call base first.
    base.Initialize( _data );

    // Make sure we have recently created our dictionary.
    mGreeIdDict = new Dictionary<string, AchievementData>();

    // Fill the dictionary.
    foreach( var achievement in _data )
    {
      // The indexer overwrites, so if two entries share a Gree ID the later one wins silently
      // instead of throwing as Add would.
      mGreeIdDict[ achievement.GreeID ] = achievement;
    }

    // Make sure we have recently created our dictionary.
    mGameCenterIdDict = new Dictionary<string, AchievementData>();

    // Fill the dictionary.
    foreach( var achievement in _data )
    {
      // The Game Center IDs are the numeric strings in the table, so they cannot clash with the
      // Gree IDs, which all end in "ID".
      mGameCenterIdDict[ achievement.GameCenterID ] = achievement;
    }
  }

  /// <summary>
  /// Initializes and complete properties in a single entry. It will be called
  /// after all entries are stored in database.
  /// </summary>
  protected override void InitializeEntry( AchievementData _entry )
  {
    // Call base InitializeEntry() first: 
    // In case that the base class changes anything to the entry, otherwise these data
    // would get lost. Always call base class which called its InitializeEntry at its end.
    base.InitializeEntry( _entry );
  }

  /// <summary>
  /// Checks the entry integrity.
  /// </summary>
  protected override void CheckEntryIntegrity( AchievementData _entry )
  {
    // Call base class method at the beginning: All the integrity checks in the base method
    // will be performed with self-defined debug outputs (instead of the standard debug
    // output at the end of the standard integrity check method in 'DataBase'). Always
    // call base class first.
    base.CheckEntryIntegrity( _entry );
  }

  /// <summary>
  /// Gets the achievement that has a specific online id.
  /// </summary>
  /// <returns>The achievement that has this online id (or null, if no achievement has
  /// this id).</returns>
  public AchievementData Get( string _onlineId )
  {
    // A null id has no entry (and no dictionary takes it as a key).
    if( _onlineId == null )
    {
      return null;
    }

    // Look for the id in the online id dictionary.
    if( mGreeIdDict.ContainsKey( _onlineId ) )
    {
      // Gree IDs are checked first, so an ID present in both dictionaries resolves to its Gree
      // entry.
      return mGreeIdDict[ _onlineId ];
    }

    // Look for the id in the online id dictionary.
    if( mGameCenterIdDict.ContainsKey( _onlineId ) )
    {
      return mGameCenterIdDict[ _onlineId ];
    }

    // A null or unknown ID is not an error here; callers must handle the null.
    return null;
  }

  /// <summary>
  /// Gets the 'AchievementData' of an achievement with a specific enum value.
  /// </summary>
  /// <returns>The 'AchievementData' of the achievement with the given enum value.</returns>
  public AchievementData Get( AchievementType _type )
  {
    // Call base class' version of 'get'.
    return base.Get( (int) _type );
  }

  /// <summary>
  /// Gets the online ID of an achievement (Defined as valid ID for Game Center or if _gameCenter is
  /// false as ID for Gree).
  /// </summary>
  /// <param name="_type">Achievement to look for.</param>
  /// <param name="_gameCenter">True if the Game Center ID is wanted, false for the Gree ID.</param>
  /// <returns>The online ID, or null if the achievement is unknown.</returns>
  public string GetOnlineID( AchievementType _type, bool _gameCenter )
  {
    // Get the online id data of this achievement.
    AchievementData achievementData = Get( _type );

    // Make sure achievementData was correct.
    if( achievementData != null )
    {
      // The platform is chosen by the caller per call; the database holds both IDs for every
      // entry.
      if( _gameCenter )
      {
        // Return the Game Center ID.
        return achievementData.GameCenterID;
      }
      else
      {
        // Return the Gree ID.
        return achievementData.GreeID;
      }
    }
    else
    {
      return null;
    }
  }

  /// <summary>
  /// Gets the type of an achievement with given online id.
  /// </summary>
  public AchievementType GetAchievementType( string _onlineId )
  {
    // Look for the id in the online id dictionary.
    if( mGreeIdDict.ContainsKey( _onlineId ) )
    {
      return mGreeIdDict[ _onlineId ].Type;
    }

    // Look for the id in the online id dictionary.
    if( mGameCenterIdDict.ContainsKey( _onlineId ) )
    {
      return mGameCenterIdDict[ _onlineId ].Type;
    }

    // AchievementType.None is the "not found" answer, so None must never be used as a real entry's
    // type.
    return AchievementType.None;
  }
}
