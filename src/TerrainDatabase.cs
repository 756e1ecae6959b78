/*
 * Describes each track surface with speed and grip factors, a texture id and sprite and text key
 * names, and keeps the eight records in a static table loaded into the base hashtable under the
 * TerrainType value.
 */
using UnityEngine;

public class TrackTerrainData : DataBaseEntry
{
    public TrackTerrainData(TerrainType _type, float _speed, float _grip, int _textureId, string _menuCardSpriteName,
                            string _locaName, string _surfaceSpriteName)
    {
        Type = _type;
        SpeedFactor = _speed;
        GripFactor = _grip;
        TextureId = _textureId;
        MenuCardSpriteName = _menuCardSpriteName;
        LocaName = _locaName;
        SurfaceSpriteName = _surfaceSpriteName;
    }

    public TerrainType Type { get; private set; }

    public override int GetId
    {
        get
        {
            return (int)Type;
        }
    }

    public float SpeedFactor { get; private set; }

    public float GripFactor { get; private set; }

    public int TextureId { get; private set; }

    public string MenuCardSpriteName { get; private set; }
    
    public string LocaName { get; private set; }

    public string SurfaceSpriteName { get; private set; }
}

public sealed class TerrainDatabase : DataBase<TrackTerrainData>
{
    public TerrainDatabase() {}

    /// <summary>
    /// All eight records use 1 for both factors; only Asphalt has texture id 1, the rest 0.
    /// </summary>
    private static readonly TrackTerrainData[] TERRAINS =
    {
        new TrackTerrainData(TerrainType.Asphalt, 1, 1, 1, "card_surface_asphalt", "SurfaceAsphalt", "surface_asphalt"),
        new TrackTerrainData(TerrainType.Tarmac, 1, 1, 0, "card_surface_tarmac", "SurfaceTarmac", "surface_tarmac"),
        new TrackTerrainData(TerrainType.Gravel, 1, 1, 0, "card_surfaces_gravel", "SurfaceGravel", "surface_gravel"),
        new TrackTerrainData(TerrainType.Dirt, 1, 1, 0, "card_surfaces_dirt", "SurfaceDirt", "surface_dirt"),
        new TrackTerrainData(TerrainType.Loam, 1, 1, 0, "card_surface_loam", "SurfaceLoam", "surface_loam"),
        new TrackTerrainData(TerrainType.Mud, 1, 1, 0, "card_surfaces_mud", "SurfaceMud", "surface_mud"),
        new TrackTerrainData(TerrainType.Ice, 1, 1, 0, "card_surface_snow", "SurfaceSnow", "surface_snow"),
        new TrackTerrainData(TerrainType.Sand, 1, 1, 0, "card_surface_sand", "SurfaceSand", "surface_sand")
    };

    /// <summary>
    /// Returns the static array itself, not a copy, so writes to its slots change what the typed
    /// Get returns.
    /// </summary>
    public static TrackTerrainData[] Terrains
    {
        get
        {
            return TERRAINS;
        }
    }

    /// <summary>
    /// Builds a new hashtable over the shared records on every call; Data.Initialize keeps the one
    /// it creates.
    /// </summary>
    public static TerrainDatabase Create()
    {
        TerrainDatabase database = new TerrainDatabase();

        database.Initialize(TERRAINS);

        return database;
    }

    public override void Initialize(TrackTerrainData[] _data)
    {
        base.Initialize(_data);
    }

    protected override void InitializeEntry(TrackTerrainData _entry)
    {
        base.InitializeEntry(_entry);
    }

    protected override void CheckEntryIntegrity(TrackTerrainData _entry)
    {
        base.CheckEntryIntegrity(_entry);
    }

    /// <summary>
    /// Indexes the static array directly instead of the hashtable, so it works before Create runs
    /// but needs each record to sit at the index equal to its TerrainType's integer value; a value
    /// outside 0 to 7 throws IndexOutOfRangeException.
    /// </summary>
    public TrackTerrainData Get(TerrainType _terrainType)
    {
        return Terrains[(int)_terrainType];
    }
}
