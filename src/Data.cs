/*
 * Holds one shared instance of each game data table: Initialize builds the track, card, terrain,
 * progress and achievement tables, and LateInitialize builds the particle table on its own. Each
 * property stays null until the call that fills it has run.
 */
using UnityEngine;

public static class Data
{
    public static CardDatabase CardsDatabase { get; private set; }

    public static TerrainDatabase Terrains { get; private set; }

    public static PlayerProgressDatabase PlayerProgressSteps { get; private set; }

    public static ParticleSystemDatabase ParticleSystems { get; private set; }

    public static TrackDatabase Tracks { get; private set; }

    public static AchievementDatabase Achievements { get; private set; }

    public static void Initialize()
    {
        Tracks = TrackDatabase.Create();

        CardsDatabase = CardDatabase.Create();
        
        Terrains = TerrainDatabase.Create();
        PlayerProgressSteps = PlayerProgressDatabase.Create();
        
        Achievements = AchievementDatabase.Create();
    }

    public static void LateInitialize()
    {
        ParticleSystems = ParticleSystemDatabase.Create();
    }  
}
