/*
 * Maps experience points to player levels and to the track, energy and card-slot values tied to
 * each level. The static table lists levels 1 to 13 in order with rising experience thresholds, so
 * a level's record sits at index level minus one, which every lookup by level or experience relies
 * on; experience lookups go through GetLevel first.
 */
using UnityEngine;

public class ProgressData : DataBaseEntry
{
    public ProgressData(int _level, uint _playerExp, TrackType _track, uint _energy, uint _cardSlots)
    {
        Level = _level;
        PlayerExp = _playerExp;
        Track = _track;
        Energy = _energy;
        CardSlots = _cardSlots;
    }

    public int Level { get; private set; }

    /// <summary>
    /// Uses the level number as the id, so each level may appear only once in the table.
    /// </summary>
    public override int GetId
    {
        get
        {
            return Level;
        }
    }

    public uint PlayerExp { get; private set; }

    public TrackType Track { get; private set; }

    public uint Energy { get; private set; }

    public uint CardSlots { get; private set;}
}

public sealed class PlayerProgressDatabase : DataBase<ProgressData>
{
    public PlayerProgressDatabase() { }

    private static readonly ProgressData[] PROGRESS_STEPS =
    {
        new ProgressData(1, 0, TrackType.Monaco, 2, 3),
        new ProgressData(2, 100, TrackType.Sweden, 2, 4),
        new ProgressData(3, 300, TrackType.Mexico, 3, 4),
        new ProgressData(4, 600, TrackType.Portugal, 3, 5),
        new ProgressData(5, 1000, TrackType.Argentina, 4, 5),
        new ProgressData(6, 1500, TrackType.Greece, 4, 6),
        new ProgressData(7, 2100, TrackType.Italy, 5, 6),
        new ProgressData(8, 2800, TrackType.Finland, 5, 6),
        new ProgressData(9, 3600, TrackType.Germany, 6, 6),
        new ProgressData(10, 4500, TrackType.Australia, 6, 6),
        new ProgressData(11, 5500, TrackType.France, 7, 6),
        new ProgressData(12, 6600, TrackType.Spain, 7, 6),
        new ProgressData(13, 7800, TrackType.GreatBrittain, 8, 6)
    };

    public ProgressData[] ProgressSteps
    {
        get
        {
            return PROGRESS_STEPS;
        }
    }

    /// <summary>
    /// 13 with the shown table; MaxExp is the last threshold, 7800.
    /// </summary>
    public uint MaxLevel
    {
        get
        {
            return (uint)ProgressSteps.Length;
        }
    }

    public uint MaxExp
    {
        get
        {
            return PROGRESS_STEPS[ProgressSteps.Length - 1].PlayerExp;
        }
    }

    /// <summary>
    /// Finds the first step whose range, from its own threshold up to the next one, contains the
    /// experience and returns its position plus one; if no range matches, the loop ends at the last
    /// index and reports the top level. For example, 250 falls in 100 to 300 and gives level 2,
    /// while 9000 gives 13.
    /// </summary>
    public uint GetLevel(uint _playerExp)
    {
        uint i = 0;

        for (i = 0; i < ProgressSteps.Length - 1; ++i)
        {
			if (ProgressSteps [i].PlayerExp <= _playerExp && _playerExp < ProgressSteps [i + 1].PlayerExp)
            {
                break;
            }
        }
        
        return i + 1;
    }

    /// <summary>
    /// Returns the first level whose slot count reaches the requested number, so 3 gives 1, 5 gives
    /// 4, 6 gives 6 and anything above 6 gives 0.
    /// </summary>
    public int GetLevelSlotUnlock(int _nSlots)
    {
        foreach (ProgressData playerProgressStep in PROGRESS_STEPS)
        {
            if (_nSlots <= playerProgressStep.CardSlots)
            {
                return playerProgressStep.Level;
            }
        }

        return 0;
    }

    public TrackType GetTrack(uint _playerExp)
    {
        return ProgressSteps[GetLevel(_playerExp) - 1].Track;
    }

    /// <summary>
    /// _level must lie between 1 and MaxLevel; other values fall outside the array and throw.
    /// </summary>
    public TrackType GetTrackFromLevel(uint _level)
    {
        return ProgressSteps[_level - 1].Track;
    }

    public uint GetEnergy(uint _playerExp)
    {
        return ProgressSteps[GetLevel(_playerExp) - 1].Energy;
    }

    public uint GetNumberOfCardSlots(uint _playerExp)
    {
        return ProgressSteps[GetLevel(_playerExp) - 1].CardSlots;
    }

    public uint GetNumberOfCardSlotsFromLevel(uint _playerLevel)
    {
        return ProgressSteps[_playerLevel - 1].CardSlots;
    }

    public uint GetPlayerExp(uint _level)
    {
        return ProgressSteps [_level].PlayerExp;
    }

    /// <summary>
    /// Returns the first level whose track matches, or 0 when no step lists the track.
    /// </summary>
    public int GetLevelForTrack(TrackType _type)
    {
        foreach (ProgressData playerProgressStep in ProgressSteps)
        {
            if (playerProgressStep.Track == _type)
            {
                return playerProgressStep.Level;
            }
        }

        return 0;
    }

    public static PlayerProgressDatabase Create()
    {
        PlayerProgressDatabase database = new PlayerProgressDatabase();

        database.Initialize(PROGRESS_STEPS);

        return database;
    }

    public override void Initialize(ProgressData[] _data)
    {
        base.Initialize(_data);
    }

    protected override void InitializeEntry(ProgressData _entry)
    {
        base.InitializeEntry(_entry);
    }

    protected override void CheckEntryIntegrity(ProgressData _entry)
    {
        base.CheckEntryIntegrity(_entry);
    }
}
