/*
 * Keeps one particle-effect settings record for each pairing of effect type and terrain in a
 * static table, loaded into the base hashtable under a key built from both enum values.
 * Data.LateInitialize creates the table, and callers look a record up by the pair through the
 * two-argument Get, which rebuilds the same key.
 */
using UnityEngine;

public class ParticleSystemData : DataBaseEntry
{
    /// <summary>
    /// Records cannot change after construction, since every property has a private setter and is
    /// set only here.
    /// </summary>
    public ParticleSystemData(ParticleSystemType _type, TerrainType _terrainType, bool _symmetric, bool _autoplay)
    {
        Type = _type;
        TerrainType = _terrainType;
        Symmetric = _symmetric;
        AutoPlay = _autoplay;
    }

    public ParticleSystemType Type { get; private set; }

    public TerrainType TerrainType { get; private set; }

    public bool Symmetric { get; private set; }

    public bool AutoPlay { get; private set; }

    /// <summary>
    /// Combines both enums as type times 100 plus terrain, so values 2 and 3 would give 203; pairs
    /// stay distinct only while every TerrainType value lies between 0 and 99, otherwise two
    /// records could share an id and loading would throw.
    /// </summary>
    public override int GetId
    {
        get
        {
            return ( (int)Type * 100 + (int)TerrainType );
        }
    }

}

public sealed class ParticleSystemDatabase : DataBase<ParticleSystemData>
{
    public ParticleSystemDatabase() { }
    
    /// <summary>
    /// Thirty-two records, four effect types for each of eight terrains with no pair repeated;
    /// every terrain gets the same flags, with RearSpray neither symmetric nor autoplay, both dust
    /// types set to both, and SideSpray symmetric only.
    /// </summary>
    private static readonly ParticleSystemData[] PARTICLESYSTEMS =
    {
        new ParticleSystemData(ParticleSystemType.RearSpray, TerrainType.Asphalt, false, false),
        new ParticleSystemData(ParticleSystemType.FrontWheelsDust, TerrainType.Asphalt, true, true),
        new ParticleSystemData(ParticleSystemType.RearWheelsDust, TerrainType.Asphalt, true, true),
        new ParticleSystemData(ParticleSystemType.SideSpray, TerrainType.Asphalt, true, false),
        new ParticleSystemData(ParticleSystemType.RearSpray, TerrainType.Tarmac, false, false),
        new ParticleSystemData(ParticleSystemType.FrontWheelsDust, TerrainType.Tarmac, true, true),
        new ParticleSystemData(ParticleSystemType.RearWheelsDust, TerrainType.Tarmac, true, true),
        new ParticleSystemData(ParticleSystemType.SideSpray, TerrainType.Tarmac, true, false),
        new ParticleSystemData(ParticleSystemType.RearSpray, TerrainType.Gravel, false, false),
        new ParticleSystemData(ParticleSystemType.FrontWheelsDust, TerrainType.Gravel, true, true),
        new ParticleSystemData(ParticleSystemType.RearWheelsDust, TerrainType.Gravel, true, true),
        new ParticleSystemData(ParticleSystemType.SideSpray, TerrainType.Gravel, true, false),
        new ParticleSystemData(ParticleSystemType.RearSpray, TerrainType.Dirt, false, false),
        new ParticleSystemData(ParticleSystemType.FrontWheelsDust, TerrainType.Dirt, true, true),
        new ParticleSystemData(ParticleSystemType.RearWheelsDust, TerrainType.Dirt, true, true),
        new ParticleSystemData(ParticleSystemType.SideSpray, TerrainType.Dirt, true, false),
        new ParticleSystemData(ParticleSystemType.RearSpray, TerrainType.Loam, false, false),
        new ParticleSystemData(ParticleSystemType.FrontWheelsDust, TerrainType.Loam, true, true),
        new ParticleSystemData(ParticleSystemType.RearWheelsDust, TerrainType.Loam, true, true),
        new ParticleSystemData(ParticleSystemType.SideSpray, TerrainType.Loam, true, false),
        new ParticleSystemData(ParticleSystemType.RearSpray, TerrainType.Mud, false, false),
        new ParticleSystemData(ParticleSystemType.FrontWheelsDust, TerrainType.Mud, true, true),
        new ParticleSystemData(ParticleSystemType.RearWheelsDust, TerrainType.Mud, true, true),
        new ParticleSystemData(ParticleSystemType.SideSpray, TerrainType.Mud, true, false),
        new ParticleSystemData(ParticleSystemType.RearSpray, TerrainType.Ice, false, false),
        new ParticleSystemData(ParticleSystemType.FrontWheelsDust, TerrainType.Ice, true, true),
        new ParticleSystemData(ParticleSystemType.RearWheelsDust, TerrainType.Ice, true, true),
        new ParticleSystemData(ParticleSystemType.SideSpray, TerrainType.Ice, true, false),
        new ParticleSystemData(ParticleSystemType.RearSpray, TerrainType.Sand, false, false),
        new ParticleSystemData(ParticleSystemType.FrontWheelsDust, TerrainType.Sand, true, true),
        new ParticleSystemData(ParticleSystemType.RearWheelsDust, TerrainType.Sand, true, true),
        new ParticleSystemData(ParticleSystemType.SideSpray, TerrainType.Sand, true, false)
    };

    /// <summary>
    /// Returns the static array itself, so callers see the same record objects the hashtable holds.
    /// </summary>
    public static ParticleSystemData[] ParticleSystems
    {
        get
        {
            return PARTICLESYSTEMS;
        }
    }
        
    /// <summary>
    /// Builds a fresh table from PARTICLESYSTEMS on each call, so separate calls produce separate
    /// hashtables over the same record objects.
    /// </summary>
    public static ParticleSystemDatabase Create()
    {
        ParticleSystemDatabase database = new ParticleSystemDatabase();

        database.Initialize(PARTICLESYSTEMS);

        return database;
    }

    /// <summary>
    /// These three overrides only call the base, so loading behaves exactly as in DataBase.
    /// </summary>
    public override void Initialize(ParticleSystemData[] _data)
    {   
        base.Initialize(_data);
    }
    
    protected override void InitializeEntry(ParticleSystemData _entry)
    {
        base.InitializeEntry(_entry);
    }

    protected override void CheckEntryIntegrity(ParticleSystemData _entry)
    {
        base.CheckEntryIntegrity(_entry);
    }

    /// <summary>
    /// Must compute the key exactly as ParticleSystemData.GetId does; a pair missing from the table
    /// yields null from the base Get.
    /// </summary>
    public ParticleSystemData Get(ParticleSystemType _particleSystemType, TerrainType _terrainType)
    {
        return Get(((int)_particleSystemType) * 100 + (int)_terrainType);
    }
}
