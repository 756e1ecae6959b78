/*
 * Per-car multipliers from three sources: cards, terrain and track. Each property multiplies the
 * matching factors, so every source at 1 leaves the car unchanged. Grip and speed use all three
 * sources; acceleration and steering ignore terrain.
 */
using UnityEngine;

public class CardValues
{
    public bool BoostActive = false;
    public float GripFactor = 1f;
    public float SpeedFactor = 1f;
    public float AccelerationFactor = 1f;
    public float SteerFactor = 1f;
    public CarDriveCardState State = CarDriveCardState.NoneCardPlayed;
}

public class TerrainValues
{
    public TerrainType Type;
    public float GripFactor = 1f;
    public float SpeedFactor = 1f;
}

public class TrackValues
{
    public bool HandbrakeEnabled = false;
    public float CurrentCarProgress = 0f;
    public float GripFactor = 1f;
    public float SpeedFactor = 1f;
    public float AccelerationFactor = 1f;
    public float SteerFactor = 1f;
    public Vector3 CarTarget = Vector3.zero;
    public Vector3 CameraTarget = Vector3.zero;
}

public class CarDriveInfo
{
    public CardValues CardValues = new CardValues();
    public TerrainValues TerrainValues = new TerrainValues();
    public TrackValues TrackValues = new TrackValues();

    public float GripFactor
    {
        get { return CardValues.GripFactor * TerrainValues.GripFactor * TrackValues.GripFactor; }
    }

    public float SpeedFactor
    {
        // For example, a card at 1.2, terrain at 0.8 and track at 1 give a speed factor of 0.96.
        get { return CardValues.SpeedFactor * TerrainValues.SpeedFactor * TrackValues.SpeedFactor; }
    }

    public float AccelerationFactor
    {
        get { return CardValues.AccelerationFactor * TrackValues.AccelerationFactor; }
    }

    public float SteerFactor
    {
        get { return CardValues.SteerFactor * TrackValues.SteerFactor; }
    }
}
