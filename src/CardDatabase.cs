/*
 * Holds a fixed table of card definitions and answers lookups against it. The static array is
 * built once for the type, and Create wraps it in a CardDatabase and passes it through the
 * DataBase base class's Initialize. The query methods never touch base-class state: they read the
 * same static array through Cards and scan it linearly in declaration order. For the methods that
 * return a single card, the earliest matching row in the table therefore wins. FilterCards is
 * static and works on any array handed to it, such as one returned by the type and level queries
 * here.
 */
using System.Collections.Generic;

/// <summary>
/// Sealed subclass of DataBase&lt;CardData&gt;. The three overrides below only forward to the base,
/// so all loading and checking behaviour comes from DataBase; the card-specific logic lives in the
/// query methods.
/// </summary>
public sealed class CardDatabase : DataBase<CardData>
{
    /// <summary>
    /// The whole card table, in three groups by UnlockingType. UnlockingType.Level rows end with a
    /// number. UnlockingType.Level_UnlockCamp rows carry a one-entry TrackType-to-MedalType
    /// dictionary and null where Level rows pass a number; there are 13 tracks, each with a Bronze,
    /// Silver and Gold row, for 39 rows. UnlockingType.Code rows pass null twice, then false and an
    /// unlock string; there are 20 of them. Row order matters because single-result lookups return
    /// the first match. The NormalStraight and NormalCurve rows pass 0 in the fifth position, a
    /// nonzero sixth, and an empty terrain dictionary, so they never match a terrain filter through
    /// their modifiers. No lookup in this class is keyed on the numeric id.
    /// </summary>
    private static readonly CardData[] CARDS = new CardData[]
    {
        new CardData(1000, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 1, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 3 }, { TerrainType.Dirt, 3 }}, UnlockingType.Level, null, 0),
        new CardData(1001, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 1, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 5 }, { TerrainType.Sand, 3 }}, UnlockingType.Level, null, 0),
        new CardData(1002, CardShape.NormalStraight, "CARDNAME_NormalStraight", 1, 0, 2, new Dictionary<TerrainType, int>(), UnlockingType.Level, null, 0),
        new CardData(1003, CardShape.NormalCurve, "CARDNAME_NormalCurve", 1, 0, 2, new Dictionary<TerrainType, int>(), UnlockingType.Level, null, 0),
        new CardData(2001, CardShape.WideCurve, "CARDNAME_WideCurve", 1, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 4 }, { TerrainType.Loam, 4 }}, UnlockingType.Level, null, 1),
        new CardData(3001, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 2, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 4 }, { TerrainType.Loam, 4 }}, UnlockingType.Level, null, 2),
        new CardData(3002, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 2, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 5 }, { TerrainType.Sand, 6 }}, UnlockingType.Level, null, 2),
        new CardData(4001, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 3, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 5 }, { TerrainType.Sand, 4 }}, UnlockingType.Level, null, 3),
        new CardData(4002, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 3, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 6 }, { TerrainType.Dirt, 6 }}, UnlockingType.Level, null, 3),
        new CardData(4003, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 3, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 5 }, { TerrainType.Mud, 6 }}, UnlockingType.Level, null, 3),
        new CardData(5001, CardShape.WideCurve, "CARDNAME_WideCurve", 4, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 5 }, { TerrainType.Loam, 5 }}, UnlockingType.Level, null, 4),
        new CardData(5002, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 4, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 5 }, { TerrainType.Gravel, 5 }}, UnlockingType.Level, null, 4),
        new CardData(5003, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 4, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 6 }, { TerrainType.Loam, 4 }}, UnlockingType.Level, null, 4),
        new CardData(5004, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 4, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 6 }, { TerrainType.Sand, 6 }}, UnlockingType.Level, null, 4),
        new CardData(6001, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 5, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 6 }, { TerrainType.Mud, 6 }}, UnlockingType.Level, null, 5),
        new CardData(6002, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 5, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 6 }, { TerrainType.Dirt, 6 }}, UnlockingType.Level, null, 5),
        new CardData(6003, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 5, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 8 }, { TerrainType.Ice, 7 }}, UnlockingType.Level, null, 5),
        new CardData(6004, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 5, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 6 }, { TerrainType.Dirt, 4 }}, UnlockingType.Level, null, 5),
        new CardData(6005, CardShape.WideCurve, "CARDNAME_WideCurve", 5, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 7 }, { TerrainType.Asphalt, 5 }}, UnlockingType.Level, null, 5),
        new CardData(7001, CardShape.WideCurve, "CARDNAME_WideCurve", 6, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 6 }, { TerrainType.Dirt, 6 }}, UnlockingType.Level, null, 6),
        new CardData(7002, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 6, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 6 }, { TerrainType.Sand, 5 }}, UnlockingType.Level, null, 6),
        new CardData(7003, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 6, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 7 }, { TerrainType.Loam, 6 }}, UnlockingType.Level, null, 6),
        new CardData(7004, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 6, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 7 }, { TerrainType.Mud, 5 }}, UnlockingType.Level, null, 6),
        new CardData(7005, CardShape.WideCurve, "CARDNAME_WideCurve", 6, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 6 }, { TerrainType.Mud, 7 }}, UnlockingType.Level, null, 6),
        new CardData(7006, CardShape.NormalStraight, "CARDNAME_NormalStraight", 6, 0, 3, new Dictionary<TerrainType, int>(), UnlockingType.Level, null, 6),
        new CardData(8001, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 7, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 7 }, { TerrainType.Ice, 7 }}, UnlockingType.Level, null, 7),
        new CardData(8002, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 7, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 6 }, { TerrainType.Gravel, 5 }}, UnlockingType.Level, null, 7),
        new CardData(8003, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 7, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 7 }, { TerrainType.Gravel, 7 }}, UnlockingType.Level, null, 7),
        new CardData(8004, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 7, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 8 }, { TerrainType.Gravel, 5 }}, UnlockingType.Level, null, 7),
        new CardData(8005, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 7, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 7 }, { TerrainType.Dirt, 7 }}, UnlockingType.Level, null, 7),
        new CardData(8006, CardShape.WideCurve, "CARDNAME_WideCurve", 7, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }, { TerrainType.Dirt, 7 }}, UnlockingType.Level, null, 7),
        new CardData(8007, CardShape.NormalCurve, "CARDNAME_NormalCurve", 7, 0, 3, new Dictionary<TerrainType, int>(), UnlockingType.Level, null, 7),
        new CardData(9001, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 8, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 7 }, { TerrainType.Dirt, 6 }}, UnlockingType.Level, null, 8),
        new CardData(9002, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 8, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 7 }, { TerrainType.Loam, 6 }}, UnlockingType.Level, null, 8),
        new CardData(9003, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 8, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 7 }, { TerrainType.Dirt, 6 }}, UnlockingType.Level, null, 8),
        new CardData(9004, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 8, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 8 }, { TerrainType.Tarmac, 5 }}, UnlockingType.Level, null, 8),
        new CardData(9005, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 8, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 6 }, { TerrainType.Tarmac, 5 }}, UnlockingType.Level, null, 8),
        new CardData(9006, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 8, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 6 }, { TerrainType.Sand, 7 }}, UnlockingType.Level, null, 8),
        new CardData(9007, CardShape.WideCurve, "CARDNAME_WideCurve", 8, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 7 }}, UnlockingType.Level, null, 8),
        new CardData(9008, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 8, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 7 }, { TerrainType.Ice, 7 }}, UnlockingType.Level, null, 8),
        new CardData(10001, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 9, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 7 }, { TerrainType.Gravel, 7 }}, UnlockingType.Level, null, 9),
        new CardData(10002, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 9, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 7 }}, UnlockingType.Level, null, 9),
        new CardData(10003, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 9, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 7 }, { TerrainType.Gravel, 8 }}, UnlockingType.Level, null, 9),
        new CardData(10004, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 9, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 7 }}, UnlockingType.Level, null, 9),
        new CardData(10005, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 9, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 7 }, { TerrainType.Tarmac, 6 }}, UnlockingType.Level, null, 9),
        new CardData(10006, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 9, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }}, UnlockingType.Level, null, 9),
        new CardData(10007, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 9, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 7 }}, UnlockingType.Level, null, 9),
        new CardData(10008, CardShape.WideCurve, "CARDNAME_WideCurve", 9, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 8 }, { TerrainType.Mud, 8 }}, UnlockingType.Level, null, 9),
        new CardData(10009, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 9, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 7 }}, UnlockingType.Level, null, 9),
        new CardData(110001, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 10, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 7 }, { TerrainType.Dirt, 8 }}, UnlockingType.Level, null, 10),
        new CardData(110002, CardShape.WideCurve, "CARDNAME_WideCurve", 10, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }, { TerrainType.Mud, 8 }}, UnlockingType.Level, null, 10),
        new CardData(110003, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 10, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 9 }}, UnlockingType.Level, null, 10),
        new CardData(110004, CardShape.WideCurve, "CARDNAME_WideCurve", 10, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 8 }, { TerrainType.Tarmac, 8 }}, UnlockingType.Level, null, 10),
        new CardData(110005, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 10, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }}, UnlockingType.Level, null, 10),
        new CardData(110006, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 10, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 9 }, { TerrainType.Dirt, 4 }}, UnlockingType.Level, null, 10),
        new CardData(110007, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 10, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 9 }}, UnlockingType.Level, null, 10),
        new CardData(110008, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 10, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 8 }}, UnlockingType.Level, null, 10),
        new CardData(110009, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 10, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 8 }}, UnlockingType.Level, null, 10),
        new CardData(110010, CardShape.NormalStraight, "CARDNAME_NormalStraight", 10, 0, 4, new Dictionary<TerrainType, int>(), UnlockingType.Level, null, 10),
        new CardData(120001, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 11, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 8 }, { TerrainType.Loam, 7 }}, UnlockingType.Level, null, 11),
        new CardData(120002, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 11, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 8 }, { TerrainType.Mud, 8 }}, UnlockingType.Level, null, 11),
        new CardData(120003, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 11, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 7 }, { TerrainType.Tarmac, 8 }}, UnlockingType.Level, null, 11),
        new CardData(120004, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 11, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 8 }, { TerrainType.Mud, 8 }}, UnlockingType.Level, null, 11),
        new CardData(120005, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 11, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 9 }}, UnlockingType.Level, null, 11),
        new CardData(120006, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 11, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 9 }}, UnlockingType.Level, null, 11),
        new CardData(120007, CardShape.WideCurve, "CARDNAME_WideCurve", 11, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 9 }, { TerrainType.Dirt, 4 }}, UnlockingType.Level, null, 11),
        new CardData(120008, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 11, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 9 }}, UnlockingType.Level, null, 11),
        new CardData(120009, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 11, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 8 }, { TerrainType.Tarmac, 8 }}, UnlockingType.Level, null, 11),
        new CardData(120010, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 11, 4, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 8 }, { TerrainType.Gravel, 8 }}, UnlockingType.Level, null, 11),
        new CardData(120011, CardShape.NormalCurve, "CARDNAME_NormalCurve", 11, 0, 4, new Dictionary<TerrainType, int>(), UnlockingType.Level, null, 11),
        new CardData(13001, CardShape.WideCurve, "CARDNAME_WideCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 8 }, { TerrainType.Gravel, 8 }}, UnlockingType.Level, null, 12),
        new CardData(13002, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 8 }, { TerrainType.Dirt, 8 }}, UnlockingType.Level, null, 12),
        new CardData(13003, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }, { TerrainType.Mud, 8 }}, UnlockingType.Level, null, 12),
        new CardData(13004, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 8 }, { TerrainType.Mud, 8 }}, UnlockingType.Level, null, 12),
        new CardData(13005, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }, { TerrainType.Dirt, 8 }}, UnlockingType.Level, null, 12),
        new CardData(13006, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 8 }, { TerrainType.Dirt, 8 }}, UnlockingType.Level, null, 12),
        new CardData(13007, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 8 }, { TerrainType.Gravel, 8 }}, UnlockingType.Level, null, 12),
        new CardData(13008, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 8 }, { TerrainType.Asphalt, 8 }}, UnlockingType.Level, null, 12),
        new CardData(13009, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }, { TerrainType.Mud, 8 }}, UnlockingType.Level, null, 12),
        new CardData(130010, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 8 }, { TerrainType.Asphalt, 8 }}, UnlockingType.Level, null, 12),
        new CardData(130011, CardShape.WideCurve, "CARDNAME_WideCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 8 }, { TerrainType.Tarmac, 8 }}, UnlockingType.Level, null, 12),
        new CardData(130012, CardShape.WideCurve, "CARDNAME_WideCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 8 }, { TerrainType.Mud, 8 }}, UnlockingType.Level, null, 12),
        new CardData(20002, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 2, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 4 }, { TerrainType.Dirt, 3 }}, UnlockingType.Level, null, 2, true),
        new CardData(30003, CardShape.WideCurve, "CARDNAME_WideCurve", 3, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 4 }, { TerrainType.Loam, 4 }}, UnlockingType.Level, null, 3, true),
        new CardData(40004, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 4, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 5 }, { TerrainType.Gravel, 5 }}, UnlockingType.Level, null, 4, true),
        new CardData(50005, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 5, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 5 }, { TerrainType.Ice, 6 }}, UnlockingType.Level, null, 5, true),
        new CardData(60006, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 6, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 6 }, { TerrainType.Gravel, 6 }}, UnlockingType.Level, null, 6, true),
        new CardData(70007, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 7, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 6 }, { TerrainType.Asphalt, 6 }}, UnlockingType.Level, null, 7, true),
        new CardData(80008, CardShape.WideCurve, "CARDNAME_WideCurve", 8, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 8 }, { TerrainType.Tarmac, 5 }}, UnlockingType.Level, null, 8, true),
        new CardData(90009, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 9, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 7 }, { TerrainType.Tarmac, 3 }}, UnlockingType.Level, null, 9, true),
        new CardData(10010, CardShape.WideCurve, "CARDNAME_WideCurve", 10, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }, { TerrainType.Mud, 3 }}, UnlockingType.Level, null, 10, true),
        new CardData(11011, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 11, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 8 }, { TerrainType.Asphalt, 4 }}, UnlockingType.Level, null, 11, true),
        new CardData(12012, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 12, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 9 }, { TerrainType.Dirt, 5 }}, UnlockingType.Level, null, 12, true),
        new CardData(13013, CardShape.WideCurve, "CARDNAME_WideCurve", 13, 5, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 9 }, { TerrainType.Ice, 9 }}, UnlockingType.Level, null, 13, true),
        new CardData(8880103, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 1, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 5 }, { TerrainType.Asphalt, 3 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Monaco, MedalType.Bronze }}, null),
        new CardData(8880102, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 3, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 4 }, { TerrainType.Gravel, 4 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Monaco, MedalType.Silver }}, null),
        new CardData(8880101, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 6, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 8 }, { TerrainType.Asphalt, 7 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Monaco, MedalType.Gold }}, null),
        new CardData(8880203, CardShape.WideCurve, "CARDNAME_WideCurve", 2, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 5 }, { TerrainType.Gravel, 5 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Sweden, MedalType.Bronze }}, null),
        new CardData(8880202, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 4, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 5 }, { TerrainType.Gravel, 5 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Sweden, MedalType.Silver }}, null),
        new CardData(8880201, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 7, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 7 }, { TerrainType.Ice, 8 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Sweden, MedalType.Gold }}, null),
        new CardData(8880303, CardShape.WideCurve, "CARDNAME_WideCurve", 3, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 5 }, { TerrainType.Dirt, 4 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Mexico, MedalType.Bronze }}, null),
        new CardData(8880302, CardShape.WideCurve, "CARDNAME_WideCurve", 5, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 5 }, { TerrainType.Mud, 4 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Mexico, MedalType.Silver }}, null),
        new CardData(8880301, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 8, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 8 }, { TerrainType.Dirt, 7 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Mexico, MedalType.Gold }}, null),
        new CardData(8880403, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 4, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 5 }, { TerrainType.Loam, 4 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Portugal, MedalType.Bronze }}, null),
        new CardData(8880402, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 6, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 6 }, { TerrainType.Gravel, 6 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Portugal, MedalType.Silver }}, null),
        new CardData(8880401, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 9, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 7 }, { TerrainType.Mud, 9 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Portugal, MedalType.Gold }}, null),
        new CardData(8880503, CardShape.WideCurve, "CARDNAME_WideCurve", 5, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 5 }, { TerrainType.Mud, 5 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Argentina, MedalType.Bronze }}, null),
        new CardData(8880502, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 7, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 6 }, { TerrainType.Loam, 6 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Argentina, MedalType.Silver }}, null),
        new CardData(8880501, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 10, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 7 }, { TerrainType.Mud, 9 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Argentina, MedalType.Gold }}, null),
        new CardData(8880603, CardShape.WideCurve, "CARDNAME_WideCurve", 6, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 6 }, { TerrainType.Loam, 6 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Greece, MedalType.Bronze }}, null),
        new CardData(8880602, CardShape.WideCurve, "CARDNAME_WideCurve", 8, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 6 }, { TerrainType.Sand, 7 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Greece, MedalType.Silver }}, null),
        new CardData(8880601, CardShape.WideCurve, "CARDNAME_WideCurve", 11, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 9 }, { TerrainType.Dirt, 7 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Greece, MedalType.Gold }}, null),
        new CardData(8880703, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 7, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 8 }, { TerrainType.Dirt, 6 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Italy, MedalType.Bronze }}, null),
        new CardData(8880702, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 9, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 6 }, { TerrainType.Gravel, 7 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Italy, MedalType.Silver }}, null),
        new CardData(8880701, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 12, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 9 }, { TerrainType.Sand, 9 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Italy, MedalType.Gold }}, null),
        new CardData(8880803, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 8, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 7 }, { TerrainType.Dirt, 5 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Finland, MedalType.Bronze }}, null),
        new CardData(8880802, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 10, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 7 }, { TerrainType.Tarmac, 7 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Finland, MedalType.Silver }}, null),
        new CardData(8880801, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 12, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 8 }, { TerrainType.Dirt, 9 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Finland, MedalType.Gold }}, null),
        new CardData(8880903, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 9, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 7 }, { TerrainType.Tarmac, 5 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Germany, MedalType.Bronze }}, null),
        new CardData(8880902, CardShape.WideCurve, "CARDNAME_WideCurve", 11, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }, { TerrainType.Mud, 7 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Germany, MedalType.Silver }}, null),
        new CardData(8880901, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 12, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 9 }, { TerrainType.Asphalt, 9 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Germany, MedalType.Gold }}, null),
        new CardData(8881003, CardShape.WideCurve, "CARDNAME_WideCurve", 10, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 6 }, { TerrainType.Mud, 8 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Australia, MedalType.Bronze }}, null),
        new CardData(8881002, CardShape.WideCurve, "CARDNAME_WideCurve", 12, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 8 }, { TerrainType.Tarmac, 3 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Australia, MedalType.Silver }}, null),
        new CardData(8881001, CardShape.WideCurve, "CARDNAME_WideCurve", 12, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 9 }, { TerrainType.Loam, 9 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Australia, MedalType.Gold }}, null),
        new CardData(8881103, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 11, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 7 }, { TerrainType.Tarmac, 7 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.France, MedalType.Bronze }}, null),
        new CardData(8881102, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 13, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 7 }, { TerrainType.Tarmac, 9 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.France, MedalType.Silver }}, null),
        new CardData(8881101, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 13, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 9 }, { TerrainType.Asphalt, 9 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.France, MedalType.Gold }}, null),
        new CardData(8881203, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 12, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 8 }, { TerrainType.Tarmac, 7 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Spain, MedalType.Bronze }}, null),
        new CardData(8881202, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 13, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 9 }, { TerrainType.Mud, 8 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Spain, MedalType.Silver }}, null),
        new CardData(8881201, CardShape.NormalStraight, "CARDNAME_NormalStraight", 13, 0, 7, new Dictionary<TerrainType, int>(), UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.Spain, MedalType.Gold }}, null),
        new CardData(8881303, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 13, 3, 0, new Dictionary<TerrainType, int>{{ TerrainType.Dirt, 8 }, { TerrainType.Tarmac, 8 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.GreatBrittain, MedalType.Bronze }}, null),
        new CardData(8881302, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 13, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 9 }, { TerrainType.Mud, 9 }}, UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.GreatBrittain, MedalType.Silver }}, null),
        new CardData(8881301, CardShape.NormalCurve, "CARDNAME_NormalCurve", 13, 0, 7, new Dictionary<TerrainType, int>(), UnlockingType.Level_UnlockCamp, new Dictionary<TrackType, MedalType>{{ TrackType.GreatBrittain, MedalType.Gold }}, null),
        new CardData(99991, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 1, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 4 }, { TerrainType.Dirt, 3 }}, UnlockingType.Code, null, null, false, "QTD4EB"),
        new CardData(99992, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 2, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 4 }, { TerrainType.Dirt, 3 }}, UnlockingType.Code, null, null, false, "7QWXMT"),
        new CardData(99993, CardShape.WideCurve, "CARDNAME_WideCurve", 3, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 4 }, { TerrainType.Loam, 4 }}, UnlockingType.Code, null, null, false, "A9BXF9"),
        new CardData(99994, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 4, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 5 }, { TerrainType.Gravel, 5 }}, UnlockingType.Code, null, null, false, "TN86PD"),
        new CardData(99995, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 5, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 5 }, { TerrainType.Ice, 6 }}, UnlockingType.Code, null, null, false, "HVQ9EX"),
        new CardData(99996, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 6, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 6 }, { TerrainType.Gravel, 6 }}, UnlockingType.Code, null, null, false, "9VGCPL"),
        new CardData(99997, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 7, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Sand, 6 }, { TerrainType.Asphalt, 6 }}, UnlockingType.Code, null, null, false, "EM32AE"),
        new CardData(99998, CardShape.WideCurve, "CARDNAME_WideCurve", 8, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 8 }, { TerrainType.Tarmac, 5 }}, UnlockingType.Code, null, null, false, "LBENZL"),
        new CardData(99999, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 9, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Asphalt, 7 }, { TerrainType.Tarmac, 4 }}, UnlockingType.Code, null, null, false, "MKYLFE"),
        new CardData(99910, CardShape.WideCurve, "CARDNAME_WideCurve", 10, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Loam, 8 }, { TerrainType.Mud, 4 }}, UnlockingType.Code, null, null, false, "PPZ6P6"),
        new CardData(99911, CardShape.SShapedCurve, "CARDNAME_SShapedCurve", 11, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 8 }, { TerrainType.Asphalt, 4 }}, UnlockingType.Code, null, null, false, "TNR2R7"),
        new CardData(99912, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 12, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Tarmac, 9 }, { TerrainType.Dirt, 5 }}, UnlockingType.Code, null, null, false, "DVJ6NK"),
        new CardData(99913, CardShape.WideCurve, "CARDNAME_WideCurve", 13, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 9 }, { TerrainType.Ice, 9 }}, UnlockingType.Code, null, null, false, "BZMGDC"),
        new CardData(99901, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 2, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Ice, 5 }, { TerrainType.Asphalt, 5 }}, UnlockingType.Code, null, null, false, "SRMH3S"),
        new CardData(99902, CardShape.SpecialStraight, "CARDNAME_SpecialStraight", 3, 1, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 5 }, { TerrainType.Ice, 5 }}, UnlockingType.Code, null, null, false, "MG8DDM"),
        new CardData(99903, CardShape.NarrowCurve, "CARDNAME_NarrowCurve", 5, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Mud, 6 }, { TerrainType.Loam, 5 }}, UnlockingType.Code, null, null, false, "9WZRNH"),
        new CardData(99904, CardShape.UShapedCurve, "CARDNAME_UShapedCurve", 5, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 5 }, { TerrainType.Mud, 5 }}, UnlockingType.Code, null, null, false, "PS5YNH"),
        new CardData(99905, CardShape.WideCurve, "CARDNAME_WideCurve", 6, 2, 0, new Dictionary<TerrainType, int>{{ TerrainType.Gravel, 5 }, { TerrainType.Mud, 5 }}, UnlockingType.Code, null, null, false, "AQ8MWC"),
        new CardData(99906, CardShape.NormalStraight, "CARDNAME_NormalStraight", 1, 0, 3, new Dictionary<TerrainType, int>(), UnlockingType.Code, null, null, false, "QFT3NL"),
        new CardData(99907, CardShape.NormalCurve, "CARDNAME_NormalCurve", 1, 0, 3, new Dictionary<TerrainType, int>(), UnlockingType.Code, null, null, false, "LZTJ5W")
    };
    /// <summary>
    /// Returns the shared static array itself, not a copy, so every instance and every caller see
    /// the same array. Writing an element through it changes the results of every query on every
    /// instance, so callers must treat it as read-only.
    /// </summary>
    public CardData[] Cards { get { return CARDS; } }

    /// <summary>
    /// Factory entry point. Each call makes a new instance, but every instance is initialized with
    /// the same static array, so they all hold the same card objects.
    /// </summary>
    public static CardDatabase Create()
    {
        // An instance made with new alone has not been through Initialize. The queries in this
        // class would still answer, since they read the static table, but whatever the base class
        // sets up during Initialize would be missing.
        CardDatabase result = new CardDatabase();
        // Hands the static table to the base class through the overridable Initialize, which in
        // turn reaches the InitializeEntry and CheckEntryIntegrity hooks as far as the base class
        // calls them.
        result.Initialize(CARDS);
        return result;
    }

    /// <summary>
    /// Overrides that only call the base. They are the points at which card-specific loading or
    /// validation would be added; any added step must keep the base call, or the base behaviour is
    /// skipped.
    /// </summary>
    public override void Initialize(CardData[] _data)
    {
        // Passes the array through unchanged, so the base class receives the same array that Cards
        // exposes.
        base.Initialize(_data);
    }

    /// <summary>
    /// Per-entry hook. It currently adds nothing to what the base does for each card.
    /// </summary>
    protected override void InitializeEntry(CardData _entry)
    {
        base.InitializeEntry(_entry);
    }

    /// <summary>
    /// Per-entry validation hook. It currently defers entirely to the base, so no card-specific
    /// rule is enforced here.
    /// </summary>
    protected override void CheckEntryIntegrity(CardData _entry)
    {
        base.CheckEntryIntegrity(_entry);
    }

    /// <summary>
    /// Returns every card whose UnlockingType equals the argument, in table order. A new array is
    /// built on each call, so changing the result does not affect the table, although the CardData
    /// objects inside are the shared ones. For example, UnlockingType.Code yields the 20 code rows.
    /// A type with no rows yields an empty array, not null.
    /// </summary>
    public CardData[] GetAllCardsUnlockableByType(UnlockingType _unlockingType)
    {
        // Collected in a list first because the number of matches is not known until the scan
        // ends.
        List<CardData> validateCards = new List<CardData>();

        // Reads the static table through Cards, so the result does not depend on what this
        // instance was initialized with.
        foreach (CardData card in Cards)
        {
            // Plain enum equality; only the card's own unlock type is compared, with no other
            // condition applied.
            if (card.UnlockingType == _unlockingType)
                validateCards.Add(card);
        }

        // ToArray gives a fresh array sized exactly to the match count; that count is 0 when
        // nothing matched.
        return validateCards.ToArray();
    }

    /// <summary>
    /// Get carte debloquable à l'ouverture d'un coffre en fonction du medaille obtenue sur le circuit du coffre.
    /// </summary>
    public CardData GetCardUnlockableByMedalType(MedalType _medalType, TrackType _track)
    {
        // Declared outside the loop only because TryGetValue needs an out target; its value is
        // read only when TryGetValue returns true.
        MedalType medalType;
        // Stops at the first matching row. In the table each track has exactly one row per medal,
        // so the first match is the only match there.
        foreach (CardData card in Cards)
        {
            // The null test comes first because Level and Code rows pass null for the medal
            // dictionary, and calling TryGetValue on null would throw. TryGetValue then rules out
            // rows for other tracks, and the final comparison picks the medal. For example,
            // TrackType.Sweden with MedalType.Silver passes the first two tests on the three
            // Sweden rows and returns the Silver one.
            if (card.UnlockMedalType != null && card.UnlockMedalType.TryGetValue(_track, out medalType) && medalType == _medalType)
                return card;
        }

        // Reached when no row has that track paired with that medal, so callers must handle a null
        // card.
        return null;
    }

    /// <summary>
    /// Lists the Level-unlocked cards tied to exactly this level, excluding those flagged
    /// UnlockedAtLevelUp. Those flagged cards are served one at a time by
    /// GetCardUnlockableByLevelUp, so the two methods split a level's cards between them without
    /// overlap.
    /// </summary>
    public CardData[] GetCardsUnlockableByLevel(int _level)
    {
        // A new list per call, so results from separate calls never share storage.
        List<CardData> validateCards = new List<CardData>();

        // Scans in table order, so the returned array keeps the table's order.
        foreach (CardData card in Cards)
        {
            // Camp and Code rows are excluded here before their UnlockLevel is ever read.
            if (card.UnlockingType == UnlockingType.Level)
            {
                // Uses .Value, so a Level row with a null UnlockLevel would throw
                // InvalidOperationException here. The method relies on every Level row carrying a
                // level. The match is exact: a level-3 request does not return level-2 cards.
                if (card.UnlockLevel.Value == _level && !card.UnlockedAtLevelUp)
                    validateCards.Add(card);
            }
        }

        // An empty array results when the level has no eligible cards, for example a level beyond
        // any in the table.
        return validateCards.ToArray();
    }

    /// <summary>
    /// Returns the single card granted on reaching this level, that is, the first Level row flagged
    /// UnlockedAtLevelUp whose UnlockLevel equals the argument. Returns null if no such row exists.
    /// </summary>
    public CardData GetCardUnlockableByLevelUp(int _level)
    {
        // Returns on the first hit, so if two flagged rows shared a level, only the earlier one in
        // the table would ever be returned.
        foreach (CardData card in Cards)
        {
            // Restricts the search to Level rows, as GetCardsUnlockableByLevel does, so the two
            // methods see the same candidate set.
            if (card.UnlockingType == UnlockingType.Level)
            {
                // The first comparison is a lifted nullable comparison: a null UnlockLevel
                // compares unequal to any int rather than throwing. Rows without a level are
                // therefore skipped, and the HasValue test confirms that. The UnlockedAtLevelUp
                // test is the inverse of the one in GetCardsUnlockableByLevel.
                if (card.UnlockLevel == _level && card.UnlockLevel.HasValue && card.UnlockedAtLevelUp)
                    return card;
            }
        }

        // A null result means nothing is granted at this level, not that an error occurred.
        return null;
    }

    /// <summary>
    /// Looks up the card that a typed unlock string grants. The string == here is an exact,
    /// case-sensitive ordinal comparison, so callers must pass the code with the same casing and
    /// without surrounding whitespace. A null argument matches only a Code row whose own code is
    /// null.
    /// </summary>
    public CardData GetCardUnlockableByCode(string _code)
    {
        // Returns the first hit in table order, so two Code rows sharing a string would make the
        // later row unreachable.
        foreach (CardData card in Cards)
        {
            // The type test comes first so that Level and camp rows, which carry no code, are
            // never compared.
            if (card.UnlockingType == UnlockingType.Code && card.UnlockCode == _code)
                return card;
        }

        // Null means the string matched no card; callers must handle it as an invalid code.
        return null;
    }

    /// <summary>
    /// Narrows _cardset by four tests, applied in order: special-only, level cap, shape and
    /// terrain. A null or empty terrain filter or shape filter disables that test. A negative
    /// _level disables the cap. _cardset must not be null, since it is enumerated directly. For
    /// example, take cards A (special, level 4, Mud and Gravel), B (special, level 4, Ice and Sand)
    /// and C (non-special, level 1, no modifiers). With terrain [Ice], no shapes, level 4 and
    /// _addNonSpecials true, the result is B and C. With level 3, only C remains.
    /// </summary>
    public static CardData[] FilterCards(CardData[] _cardset, List<TerrainType> _terrainFilter, List<CardShape> _cardShapeFilter, int _level, bool _addNonSpecials)
    {
        // Built in _cardset order, so the output keeps the input's relative order.
        List<CardData> validateCards = new List<CardData>();
        // Stays null unless a non-empty shape filter is given; the shape test checks for null
        // before use.
        List<CardShape> validateCardShapes = null;

        // A shape filter with shapes in it forces _addNonSpecials to false, so a shape search only
        // ever returns special cards; an empty one filters nothing.
        if (!ReferenceEquals(_cardShapeFilter, null) && _cardShapeFilter.Count > 0)
        {
            // Copies the caller's list, so changes the caller makes to its own list afterwards
            // cannot alter this filter.
            validateCardShapes = new List<CardShape>(_cardShapeFilter.ToArray());
            // Reassigns only the local parameter; the caller's value is unaffected.
            _addNonSpecials = false;
        }

        // Each card goes through the tests in order, and the first failing test skips it.
        foreach (CardData card in _cardset)
        {
            // When _addNonSpecials is false, whether passed in or forced by a shape filter, only
            // cards reporting IsSpecialCard continue to the later tests.
            if (!_addNonSpecials && !card.IsSpecialCard)
                continue;

            // The cap is inclusive: with _level 5, a level-5 card stays and a level-6 card is
            // skipped. Any negative _level, such as -1, keeps every level.
            if (_level >= 0 && card.Level > _level)
                continue;

            // Repeats the null and Count checks on the copied list. Because that list is only
            // created when non-empty, a present list always filters.
            if (!ReferenceEquals(validateCardShapes, null) && validateCardShapes.Count > 0 && !validateCardShapes.Contains(card.Shape))
                continue;

            // The terrain test applies only when at least one terrain is listed.
            if (!ReferenceEquals(_terrainFilter, null) && _terrainFilter.Count > 0)
            {
                // Starts false; a card counts as matching terrain only if at least one of its
                // modifier keys is in the filter.
                bool valid = false;

                // Only the dictionary keys are examined; the modifier values play no part in
                // filtering.
                foreach(var pair in card.TerrainModifiers)
                {
                    // List.Contains is a linear search, so the cost grows with the size of the
                    // filter multiplied by the number of modifiers.
                    if (_terrainFilter.Contains(pair.Key))
                    {
                        // One shared terrain is enough: a card with Ice and Sand matches a filter
                        // of [Sand, Mud].
                        valid = true;
                        // Ends the scan early because further keys cannot change the result.
                        break;
                    }
                }

                // Only special cards are dropped when no terrain matches. A non-special card
                // passes the terrain test whatever its modifiers are, including the empty modifier
                // sets on the NormalStraight and NormalCurve rows.
                if (!valid && card.IsSpecialCard)
                    continue;
            }

            // Reached only by cards that passed every enabled test.
            validateCards.Add(card);
        }

        // Returns a new array; an empty array, not null, when nothing passed.
        return validateCards.ToArray();
    }
}
