/*
 * Describes each track with its display name key, sprite and scene names, two id strings and three
 * medal time limits, and keeps the records in a static table loaded into the base hashtable under
 * the TrackType value. Lookups by TrackType go through the hashtable, so the table's order does
 * not matter, and GetMedal turns a finishing time into a medal by comparing it with the stored
 * limits.
 */
using System.Collections.Generic;

using UnityEngine;

public class TrackData : DataBaseEntry
{
    /// <summary>
    /// Stores the medal-time dictionary by reference, so each record and every caller of
    /// GetTrackMedalTimes share the instance built in TRACKS; parameters are assigned in a
    /// different order from their declaration, and _bgSprite lands in BGBarSprite.
    /// </summary>
    public TrackData(TrackType _type, string _trackName, string _trackSprite, string _flagSprite, string _bgSprite, string _sceneToLoad, Dictionary <MedalType, float> _trackMedalTimes,
                     string _guiElement, bool _enabled, bool _mirrowed, string _gcID, string _greeID)
    {
        Type = _type;
        Name = _trackName;
        TrackSprite = _trackSprite;
        FlagSprite = _flagSprite;
        SceneToLoad = _sceneToLoad;
        Enabled = _enabled;
        TrackMedalTimes = _trackMedalTimes;
        GuiElement = _guiElement;
        BGBarSprite = _bgSprite;
        Mirrowed = _mirrowed;
        GameCenterLeaderboardID = _gcID;
        GREELeaderboardID = _greeID;
    }

    public TrackType Type { get; private set; }

    /// <summary>
    /// Uses the TrackType value as the id, so each track may appear only once in TRACKS.
    /// </summary>
    public override int GetId
    {
        get
        {
            return (int)Type;
        }
    }

    /// <summary>
    /// The caller receives this dictionary itself, so changing it changes the limits GetMedal uses
    /// for the track.
    /// </summary>
    public Dictionary <MedalType, float> TrackMedalTimes { get; private set; }

    public string Name { get; private set; }

    public string TrackSprite { get; private set; }

    public string FlagSprite { get; private set; }

    public string SceneToLoad { get; private set; }

    public bool Enabled { get; private set; }

    public string GuiElement { get; private set; }

    public string BGBarSprite { get; private set; }
    
    public bool Mirrowed { get; private set; }

    public string GameCenterLeaderboardID { get; private set; }

    public string GREELeaderboardID { get; private set; }
}

public sealed class TrackDatabase : DataBase<TrackData>
{
    public TrackDatabase() { }
    
    /// <summary>
    /// Thirteen tracks, all enabled and all with Mirrowed set; in every entry the three limits
    /// shrink from Bronze to Silver to Gold, for example Monaco's 84, 83 and 81.
    /// </summary>
    private static readonly TrackData[] TRACKS =
    {
        new TrackData(TrackType.Argentina, "TRACK_NAME_Argentina", "track_05_argentina", "flag_argentina", "bg_bar_argentina", "05_Argentinien", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 118f }, { MedalType.Silver, 111f }, { MedalType.Gold, 106f }}, "Argentinia_3D_GUI_element", true, true, "ArgentinaID", "10002129"),
        new TrackData(TrackType.Australia, "TRACK_NAME_Australia", "track_10_australia", "flag_australia", "bg_bar_australia", "10_Australien", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 121f }, { MedalType.Silver, 119f }, { MedalType.Gold, 116f }}, "Australia_3D_GUI_element", true, true,  "AustraliaID", "10002134"),
        new TrackData(TrackType.Finland, "TRACK_NAME_Finland", "track_08_finland", "flag_finland", "bg_bar_finland", "08_Finnland", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 118f }, { MedalType.Silver, 116f }, { MedalType.Gold, 113f }}, "Finland_3D_GUI_element", true, true, "FinlandID", "10002132"),
        new TrackData(TrackType.France, "TRACK_NAME_France", "track_11_france", "flag_france", "bg_bar_france", "11_Frankreich", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 136f }, { MedalType.Silver, 133f }, { MedalType.Gold, 130f }}, "France_3D_GUI_element", true, true, "FranceID", "10002135"),
        new TrackData(TrackType.Germany, "TRACK_NAME_Germany", "track_09_germany", "flag_germany", "bg_bar_germany", "09_Deutschland", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 123f }, { MedalType.Silver, 121.3f }, { MedalType.Gold, 119.3f }}, "Germany_3D_GUI_element", true, true, "GermanyID", "10002133"),
        new TrackData(TrackType.GreatBrittain, "TRACK_NAME_GreatBritain", "track_13_great_britain", "flag_britain", "bg_bar_britain", "13_Grossbritannien", new Dictionary <MedalType, float>() {{MedalType.Bronze, 154f }, { MedalType.Silver, 150f }, { MedalType.Gold, 146f }}, "Great_Britain_3D_GUI_element", true, true, "GreatBritainID", "10002137"),
        new TrackData(TrackType.Greece, "TRACK_NAME_Greece", "track_06_greece", "flag_greece", "bg_bar_greece", "06_Griechenland", new Dictionary <MedalType, float>() {{MedalType.Bronze, 131f }, { MedalType.Silver, 128f }, { MedalType.Gold, 124f }}, "Greece_3D_GUI_element", true, true, "GreeceID", "10002130"),
        new TrackData(TrackType.Italy, "TRACK_NAME_Italy", "track_07_Italy", "flag_italy", "bg_bar_italy", "07_Italien", new Dictionary <MedalType, float>() {{MedalType.Bronze, 133f }, { MedalType.Silver, 130.3f }, { MedalType.Gold, 128f }}, "Italy_3D_GUI_element", true, true, "ItalyID", "10002131"),
        new TrackData(TrackType.Mexico, "TRACK_NAME_Mexico", "track_03_mexico", "flag_mexico", "bg_bar_mexico", "03_Mexico", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 79f }, { MedalType.Silver, 77f }, { MedalType.Gold, 74f }}, "Mexico_3D_GUI_element", true, true, "MexicoID", "10002127"),
        new TrackData(TrackType.Monaco, "TRACK_NAME_Monaco", "track_01_monaco", "flag_monaco", "bg_bar_monaco", "01_Monaco", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 84f }, { MedalType.Silver, 83f }, { MedalType.Gold, 81f }}, "Monaco_3D_GUI_element", true, true, "MonacoID", "10002125"),
        new TrackData(TrackType.Portugal, "TRACK_NAME_Portugal", "track_04_portugal", "flag_portugal", "bg_bar_portugal", "04_Portugal", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 107f }, { MedalType.Silver, 103f }, { MedalType.Gold, 99f }}, "Portugal_3D_GUI_element", true, true, "PortugalID", "10002128"),
        new TrackData(TrackType.Spain, "TRACK_NAME_Spain", "track_12_spain", "flag_spain", "bg_bar_spain", "12_Spanien", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 141f }, { MedalType.Silver, 138f }, { MedalType.Gold, 137f }}, "Spain_3D_GUI_element", true, true, "SpainID", "10002136"),
        new TrackData(TrackType.Sweden, "TRACK_NAME_Sweden", "track_02_sweden", "flag_sweden", "bg_bar_sweden", "02_Schweden", new Dictionary <MedalType, float>() {{ MedalType.Bronze, 86f }, { MedalType.Silver, 83.3f }, { MedalType.Gold, 81f }}, "Sweden_3D_GUI_element", true, true, "SwedenID", "10002126")
    };

    /// <summary>
    /// Returns the static array itself rather than a copy.
    /// </summary>
    public static TrackData[] Tracks
    {
        get
        {
            return TRACKS;
        }
    }
    
    /// <summary>
    /// Builds a new hashtable over the shared records each time it is called.
    /// </summary>
    public static TrackDatabase Create()
    {
        TrackDatabase database = new TrackDatabase();

        database.Initialize(TRACKS);

        return database;
    }

    public override void Initialize(TrackData[] _data)
    {   
        base.Initialize(_data);
    }

    protected override void InitializeEntry(TrackData _entry)
    {
        base.InitializeEntry(_entry);
    }

    protected override void CheckEntryIntegrity(TrackData _entry)
    {
        base.CheckEntryIntegrity(_entry);
    }

    /// <summary>
    /// Returns null when the track has no record, since the base Get does.
    /// </summary>
    public TrackData Get(TrackType _trackType)
    {
        return Get((int)_trackType);
    }

    /// <summary>
    /// Throws NullReferenceException for a track without a record, because Get returns null.
    /// </summary>
    public Dictionary <MedalType, float> GetTrackMedalTimes(TrackType _track)
    {
        return Get(_track).TrackMedalTimes;
    }

    /// <summary>
    /// Counts how many medal limits the time meets, taking the MedalType values 1, 2 and 3 in order
    /// and stopping at the first limit the time exceeds; a time equal to a limit still counts, and
    /// a value missing from the dictionary is skipped without stopping the count. The count is cast
    /// back to MedalType, so a time over the first limit gives value 0.
    /// </summary>
    public MedalType GetMedal(TrackType _track, float _time)
    {
        int medal = 0;
        float time = 0;

        // For limits 84, 83 and 81 read under values 1, 2 and 3, a time of 82.5 meets the first
        // two and exceeds the third, so the loop breaks with medal at 2.
        for (int i = 1; i < 4; ++i)
        {
            // Fetches the dictionary anew on each pass; when the key is absent TryGetValue returns
            // false and that pass changes nothing.
            if (GetTrackMedalTimes(_track).TryGetValue((MedalType)i, out time))
            {
                if (time >= _time)
                {
                    medal++;
                }
                else
                {
                    break;
                }
            }
        }

        return (MedalType)medal;
    }
}
