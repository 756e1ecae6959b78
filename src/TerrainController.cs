/*
 * Holds the car's current terrain type in the shared drive info. On a change, it copies that
 * terrain's grip and speed factors from the terrain database and raises a static event.
 */
using System;
using UnityEngine;

public class TerrainController : MonoBehaviour {
	public TerrainType StartingTerrain;

	public CarDriveInfo DriveInfo { get; set; }

	public static event EventHandler<EventArgs> TerrainChanged;
	public void NotifyTerrainChanged() {
		var handler = TerrainChanged;
		if (handler != null) handler(this, EventArgs.Empty);
	}

	// Use this for initialization
	void Awake() {

	}

	void Start() {
		DriveInfo = World.Inst.CarDriveInfo;
		DriveInfo.TerrainValues.Type = StartingTerrain;
	}

	// Get Terrain
	public TerrainType GetCurrentTerrain() {
		// If no drive info is set yet, for example before Start, the inspector's starting terrain
		// is returned.
		if(!object.ReferenceEquals(DriveInfo, null)) {
			return DriveInfo.TerrainValues.Type;
		}
		
		return StartingTerrain;
	}

	// Change Terrain
	public void ChangeTerrain(TerrainType _type) {
		// The type is stored before ChangeDriveInfo reads it, and listeners are notified only
		// after the factors are updated.
		DriveInfo.TerrainValues.Type = _type;
		ChangeDriveInfo();
		NotifyTerrainChanged();
	}

	void ChangeDriveInfo() {
		TrackTerrainData data = Data.Terrains.Get(DriveInfo.TerrainValues.Type);

		DriveInfo.TerrainValues.GripFactor = data.GripFactor;
		DriveInfo.TerrainValues.SpeedFactor = data.SpeedFactor;
	}

	public void UpdateController() {

	}

	public void OnDestroy() {
		// The event is static, so clearing it drops every subscriber, not only those of this
		// instance.
		TerrainChanged = null;
	}

}
