/*
 * Keeps the race's ordered race points, each with a position and a tangent, as a chain of cubic
 * Bezier segments, and answers where on that chain a car is. UpdateAITrack fixes tangents that are
 * not finite, samples the curves into an adaptive polyline, measures it, and stores each race
 * point's share of the total length as its normalized track position. The queries work in that
 * normalized 0 to 1 space. They find a segment by race point index, turn the position into a local
 * curve parameter, and then interpolate positions, speeds and driving hints. Awake publishes the
 * live instance through a static field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AITrack is responsible for managing and storing the positions of the race on the track. It's an array of RacePoints as well of all
/// the position on a bezier spline. With this it is possible to know in which segment the player is currently in relation to the race.
/// Through it is too possible to track the player in runtime by comparing his position with the position on the spline. It simulates segments
/// and the player's position in the track.
/// </summary>
public class AITrack : MonoBehaviour {
	private const float MIN_ANGLE_DIFFERENCE = 3f; //Angle in degrees
	private const int MAX_SUBDIVISIONS_PER_SEGMENT = 40;
	private const float MAX_DISTANCE = 2f; //Distance in meter
	private const float C_MAX_TAN_LENGTH = 100;

	private const int FILTER_ITERATIONS = 2;

	private const int SUBPOINTS_SAMPLE_SIZE = 50;

	/// <summary>
	/// Set in Awake; if more than one track is awake, the last one assigned wins.
	/// </summary>
	public static AITrack Instance;
	[SerializeField]
	public RacePoint[] m_racePoints;
	[SerializeField]
	public terrainTypePosition[] m_terrainData;
	[SerializeField]
	public int m_endPoint = 2;

	[HideInInspector]
	public float m_trackLength;
	[HideInInspector]
	public AnimationCurve m_idealMaxSpeed;

	public float m_defNewRacePointSpeed = 1;

	/// <summary>
	/// Adaptive polyline built by CreateAdaptiveBezierSplines: each race point position plus the
	/// extra curve samples kept between them.
	/// </summary>
	private Vector3[] m_idealSplinePoints;
	/// <summary>
	/// Running length up to each ideal spline point divided by m_trackLength, so the first entry is
	/// 0 and the last is 1.
	/// </summary>
	private float[] m_normalizedTrackPosition;

	#region Properties
	public Vector3[] IdealSplinePoints {
		get {
			return m_idealSplinePoints;
		}
	}

	public float EndTrackProgress {
		get {
			return m_racePoints[m_endPoint].normalizedTrackPosition;
		}
	}
	#endregion

	/// <summary>
	/// Describes the position of a certeain terrain type in the spline
	/// </summary>
	[Serializable]
	public class terrainTypePosition {
		public TerrainType terrainType;
		/// <summary>
		/// Where this terrain begins, as a normalized track position; GetTrackTerrain expects the
		/// entries sorted ascending by it.
		/// </summary>
		public float normalizedPosition;

		public terrainTypePosition() {

		}

		private TrackTerrainData GetTerrainDataFromDatabase(TerrainType _terrainType) {
			return Data.Terrains.Get(_terrainType);
		}

		/// <summary>
		/// Looks the texture up in the shared terrain database on every call.
		/// </summary>
		public int TextureId() {
			return GetTerrainDataFromDatabase(terrainType).TextureId;
		}
	}

	public static void SetGroundType(TerrainType _terrainType) {
		
	}

	#region Methods
	void Awake() {
		Instance = this;
		//Ensure we can do data lookups even without a database present
		if (Data.Terrains == null) {
			Data.Initialize();
		}

		// Passing false keeps existing tangents and recomputes only those with a NaN or infinite
		// component.
		UpdateAITrack(false);
	}

	void Start() {
	}

	/// <summary>
	/// Update information about the AITrack like normalized position in track and default maximum speed values on curves.
	/// </summary>
	public void UpdateAITrack(bool restoreDefault) {
		// Order matters: tangents shape the curves, the adaptive sampling sets each race point's
		// subPointIndex, and CalculateTrackLength needs that index to assign normalized positions;
		// per-point distances are computed last.
		UpdateTangents(!restoreDefault);
		CreateAdaptiveBezierSplines();
		CalculateTrackLength();
		UpdateDistances();
	}

	public void InitializeRacePoints() {
		for (int i = 0; i < m_racePoints.Length; i++) {
			m_racePoints[i].InitializeRacePointFields();
		}
	}
	#endregion

	#region GetMethods

	/// <summary>
	/// Returns the terrain type of the current normalized position
	/// </summary>
	public TerrainType GetTrackTerrain(float _normalizedPosition) {
		// Returns the terrain of the last entry whose start is at or below the position. Example:
		// with starts 0, 0.4 and 0.7, position 0.5 stops at index 2 and returns entry 1; a
		// position of 0.7 or more falls through to the last entry.
		for (int i = 0; i < m_terrainData.Length; i++) {
			if (_normalizedPosition < m_terrainData[i].normalizedPosition) {
				return m_terrainData[i - 1].terrainType;
			}
		}

		return m_terrainData[m_terrainData.Length - 1].terrainType;
	}

	/// <summary>
	/// Gets the ideal max speed at the normalized position value along the spline.
	/// </summary>
	public float GetMaxSpeed(float _currentNormalizedPosition) {
		return m_idealMaxSpeed.Evaluate(_currentNormalizedPosition);
	}

	/// <summary>
	/// Gets the velocity and handbrake values related to the normalized position
	/// </summary>
	public void GetSpeedAndHandbrake(float _normTrackPos,
									  int _prevSplinePointIndex,
									  out float _speed,
									  out float _acceleration,
									  out float _steer,
									  out float _grip,
									  out bool _handbrake) {
		float normalizedTrackPosition = Mathf.Clamp01(_normTrackPos);
		float t = 0f;
		float currSpeedValue = 0f;
		float currAccelerationValue = 0f;
		float currSteerValue = 0f;
		float currGripValue = 0f;
		bool currHandbrake = false;

		// Only the clamped position is compared; t below uses the raw argument. At or before the
		// previous point, every output stays zero or false.
		if (normalizedTrackPosition > m_racePoints[_prevSplinePointIndex].normalizedTrackPosition) {
			// t is the fraction of the way from the previous to the next race point in normalized
			// space; points at 0.2 and 0.4 with position 0.3 give t = 0.5.
			t = (_normTrackPos - m_racePoints[_prevSplinePointIndex].normalizedTrackPosition) / (m_racePoints[_prevSplinePointIndex + 1].normalizedTrackPosition
																								- m_racePoints[_prevSplinePointIndex].normalizedTrackPosition);
			// Lerp(next, prev, 1 - t) equals Lerp(prev, next, t); target speeds 10 and 20 with t =
			// 0.5 give 15.
			currSpeedValue = Mathf.Lerp(m_racePoints[_prevSplinePointIndex + 1].targetSpeed, m_racePoints[_prevSplinePointIndex].targetSpeed, 1f - t);
			currAccelerationValue = Mathf.Lerp(m_racePoints[_prevSplinePointIndex + 1].acceleration, m_racePoints[_prevSplinePointIndex].acceleration, 1f - t);
			currSteerValue = Mathf.Lerp(m_racePoints[_prevSplinePointIndex + 1].steer, m_racePoints[_prevSplinePointIndex].steer, 1f - t);
			currGripValue = Mathf.Lerp(m_racePoints[_prevSplinePointIndex + 1].grip, m_racePoints[_prevSplinePointIndex].grip, 1f - t);
			// The handbrake is on over the first part of the segment, up to the next point's
			// handbrakePercent taken as a fraction of the segment.
			currHandbrake = t <= m_racePoints[_prevSplinePointIndex + 1].handbrakePercent;
		}
		else {
			//Return value from the lane start
		}

		_speed = currSpeedValue;
		_acceleration = currAccelerationValue;
		_steer = currSteerValue;
		_grip = currGripValue;
		_handbrake = currHandbrake;
	}

	/// <summary>
	/// Gets the position and velocity along the spline related to the normalized position
	/// </summary>
	public void GetPositionAndSpeed(float _normTrackPos,
									  int _prevSplinePointIndex,
									  out Vector3 _position,
									  out float _speed,
									  out bool _handbrake) {
		float normalizedTrackPosition = Mathf.Clamp01(_normTrackPos);
		float t = 0f;
		Vector3 position = Vector3.zero;
		float currSpeedValue = 0f;
		bool currHandbrake = false;

		if (normalizedTrackPosition > m_racePoints[_prevSplinePointIndex].normalizedTrackPosition) {
			t = (_normTrackPos - m_racePoints[_prevSplinePointIndex].normalizedTrackPosition) / (m_racePoints[_prevSplinePointIndex + 1].normalizedTrackPosition
																								- m_racePoints[_prevSplinePointIndex].normalizedTrackPosition);

			// The segment leaves the previous point along minus its Tangent and enters the next
			// point along plus its Tangent; every curve sample in this class uses this same
			// control point layout.
			Vector3 bezierPoint = SplineHelper.SampleCubicBezier(
					m_racePoints[_prevSplinePointIndex].Position,
					m_racePoints[_prevSplinePointIndex].Position - m_racePoints[_prevSplinePointIndex].Tangent,

					m_racePoints[_prevSplinePointIndex + 1].Position + m_racePoints[_prevSplinePointIndex + 1].Tangent,
					m_racePoints[_prevSplinePointIndex + 1].Position,
					t
				);
			position = bezierPoint;
			currSpeedValue = Mathf.Lerp(m_racePoints[_prevSplinePointIndex + 1].targetSpeed, m_racePoints[_prevSplinePointIndex].targetSpeed, 1f - t);
			currHandbrake = t <= m_racePoints[_prevSplinePointIndex + 1].handbrakePercent;
		}
		else {
			//Return value from the lane start
		}

		_position = position;
		_speed = currSpeedValue;
		_handbrake = currHandbrake;
	}

	/// <summary>
	/// Gets the position on the dirty spline calculated with race points local offset. DON'T USE HERE!
	/// This version is needed just because the position cannot be correct until the SSplane start.
	/// </summary>
	public Vector3 GetDirtyPosition(float _normTrackPos) {
		float normalizedTrackPosition = Mathf.Clamp01(_normTrackPos);
		float t = 0f;
		Vector3 position = Vector3.zero;

		// Finds the segment itself by scanning for the first race point at or past the position;
		// if none is found, Vector3.zero is returned.
		for (int i = 1; i < m_racePoints.Length; i++) {
			if (normalizedTrackPosition <= m_racePoints[i].normalizedTrackPosition) {
				t = (_normTrackPos - m_racePoints[i - 1].normalizedTrackPosition) / (m_racePoints[i].normalizedTrackPosition
																					- m_racePoints[i - 1].normalizedTrackPosition);

				Vector3 bezierPoint = SplineHelper.SampleCubicBezier(
					m_racePoints[i - 1].Position,
					m_racePoints[i - 1].Position - m_racePoints[i - 1].Tangent,

					m_racePoints[i].Position + m_racePoints[i].Tangent,
					m_racePoints[i].Position,
					t
				);
				position = bezierPoint;
				break;
			}
		}

		return position;
	}

	/// <summary>
	/// Gets the position on the spline calculated with race points local offset. DON'T USE HERE!
	/// </summary>
	public Vector3 GetPosition(float _normTrackPos, int _prevSplinePointIndex) {
		// Only segments with both ends in the array are sampled; other indices give Vector3.zero,
		// as does a position not past the segment start.
		if (_prevSplinePointIndex < 0 || _prevSplinePointIndex >= m_racePoints.Length - 1)
			return Vector3.zero;
		
		float normalizedTrackPosition = Mathf.Clamp01(_normTrackPos);
		float t = 0f;
		Vector3 position = Vector3.zero;

		if (normalizedTrackPosition > m_racePoints[_prevSplinePointIndex].normalizedTrackPosition) {
			t = (_normTrackPos - m_racePoints[_prevSplinePointIndex].normalizedTrackPosition) / (m_racePoints[_prevSplinePointIndex + 1].normalizedTrackPosition
																								- m_racePoints[_prevSplinePointIndex].normalizedTrackPosition);

			Vector3 bezierPoint = SplineHelper.SampleCubicBezier(
					m_racePoints[_prevSplinePointIndex].Position,
					m_racePoints[_prevSplinePointIndex].Position - m_racePoints[_prevSplinePointIndex].Tangent,

					m_racePoints[_prevSplinePointIndex + 1].Position + m_racePoints[_prevSplinePointIndex + 1].Tangent,
					m_racePoints[_prevSplinePointIndex + 1].Position,
					t
				);
			position = bezierPoint;
		}
		else {
			//Return value from the lane start
		}

		return position;
	}

	public float GetNearestSplineNormPosition(Vector3 _position) {
		int prevIndex = GetPreviousRacePointIndex(_position);

		// The search starts one point before the previous one so it can cover the two segments
		// around the nearest point; in the first segment it starts at the first point.
		return BinarySearchGetSplineClosestPosition(_position, Mathf.Max(prevIndex - 1, 0));
	}

	/// <summary>
	/// Lower index of the segment pair that GetInterval picks for the world position.
	/// </summary>
	public int GetPreviousRacePointIndex(Vector3 _position) {
		int indexA;
		int indexB;

		GetInterval(_position, out indexA, out indexB);

		return indexA;
	}

	public int GetPreviousRacePointIndex(float _normPos) {
		// Returns the start index of the segment holding the position; points at 0, 0.3, 0.6 and 1
		// with position 0.45 give 1. A position at or beyond the last point gives -1.
		for (int i = 1; i < m_racePoints.Length; ++i) {
			if (_normPos < m_racePoints[i].normalizedTrackPosition)
				return i - 1;
		}

		return -1;
	}

	public int GetNextRacePointIndex(Vector3 _position) {
		int indexA;
		int indexB;

		GetInterval(_position, out indexA, out indexB);

		return indexB;
	}

	public int GetNextRacePointIndex(float _normPos) {
		// Same scan as GetPreviousRacePointIndex(float), but returns the segment's end index, or
		// -1 past the last point.
		for (int i = 1; i < m_racePoints.Length; ++i) {
			if (_normPos < m_racePoints[i].normalizedTrackPosition)
				return i;
		}

		return -1;
	}

	public int GetNearestRacePoint(Vector3 _position) {
		// Straight-line distance to each race point; ties keep the lower index.
		int currIndex = 0;
		float currDist = Vector3.Distance(_position, m_racePoints[currIndex].Position);

		for (int i = 1; i < m_racePoints.Length; i++) {
			float newDistance = Vector3.Distance(_position, m_racePoints[i].Position);

			if (newDistance < currDist) {
				currDist = newDistance;
				currIndex = i;
			}
		}

		return currIndex;
	}

	public void GetInterval(Vector3 _position, out int _indexA, out int _indexB) {
		int nearestIndex = GetNearestRacePoint(_position);
		// Probes the curve just before the nearest point, on the segment that ends there. If that
		// probe is closer than the point itself, the position lies on the preceding segment;
		// otherwise it lies on the following one.
		float normalizedValue = m_racePoints[nearestIndex].normalizedTrackPosition - 0.0001f;

		float currDist = Vector3.Distance(_position, m_racePoints[nearestIndex].Position);
		float prevDist = Vector3.Distance(_position, GetPosition(normalizedValue, nearestIndex - 1));

		int tmp;
		int indexA = nearestIndex;
		int indexB = prevDist < currDist ? nearestIndex - 1 : nearestIndex + 1;

		// Swaps so that indexA is the lower index of the pair.
		if (indexB < indexA) {
			tmp = indexA;
			indexA = indexB;
			indexB = tmp;
		}

		_indexA = indexA;
		_indexB = indexB;
	}

	/// <summary>
	/// Returns the normalized track position of the closest curve point within the two segments
	/// from _indexPosA to _indexPosA + 2, or 1 when no following point exists.
	/// </summary>
	public float BinarySearchGetSplineClosestPosition(Vector3 _position, int _indexPosA) {
		if (_indexPosA + 1 >= m_racePoints.Length)
			return 1;

		var numLoops = 20;
		Vector3 bezierPoint = new Vector3();
		int indexA = _indexPosA;
		int indexB = _indexPosA + 2;
		float epsilon = 0.00001f;

		Vector3 nearestPosition = m_racePoints[_indexPosA + 1].Position;
		// Here indexB - 1 equals _indexPosA + 1, so this is a local t just under 1 on the first
		// segment: a probe right before the middle point.
		float nearestValue = (m_racePoints[_indexPosA + 1].normalizedTrackPosition - m_racePoints[indexA].normalizedTrackPosition - epsilon)
																							/ (m_racePoints[indexB - 1].normalizedTrackPosition
																								- m_racePoints[indexA].normalizedTrackPosition);

		Vector3 firstPos = SplineHelper.SampleCubicBezier(
					m_racePoints[indexA].Position,
					m_racePoints[indexA].Position - m_racePoints[indexA].Tangent,

					m_racePoints[indexB - 1].Position + m_racePoints[indexB - 1].Tangent,
					m_racePoints[indexB - 1].Position,
					nearestValue
				);

		// If the middle point is farther than the probe just before it, the closest spot lies on
		// the first segment; otherwise it lies on the second.
		if ((_position - nearestPosition).sqrMagnitude > (_position - firstPos).sqrMagnitude) {
			indexB--;
		}
		else {
			indexA++;
		}

		if (indexB >= m_racePoints.Length) {
			return 1;
		}

		float minValue = 0f;
		float maxValue = 1f;
		float currSqrDist = 0;
		float prevSqrDist = 0;

		// Bisection on the local curve parameter. Each pass samples the midpoint and a point
		// epsilon before it, then keeps the half toward which the distance shrinks, which treats
		// the distance as having a single minimum. Twenty halvings narrow t to about one
		// millionth.
		for (int i = 0; i < numLoops; i++) {
			if (maxValue <= minValue)
				return m_racePoints[indexA].normalizedTrackPosition + nearestValue * (m_racePoints[indexB].normalizedTrackPosition
																				- m_racePoints[indexA].normalizedTrackPosition);

			nearestValue = (maxValue - minValue) * 0.5f + minValue;

			bezierPoint = SplineHelper.SampleCubicBezier(
					m_racePoints[indexA].Position,
					m_racePoints[indexA].Position - m_racePoints[indexA].Tangent,

					m_racePoints[indexB].Position + m_racePoints[indexB].Tangent,
					m_racePoints[indexB].Position,
					nearestValue
				);

			float sqrDist = (_position - bezierPoint).sqrMagnitude;
			//Check if nearestValue is very close to the nearest value (distance between values are very small)
			if (Mathf.Abs(currSqrDist - sqrDist) < 0.01) {
				// Maps the local t linearly onto the segment's normalized range; ends at 0.2 and
				// 0.4 with t = 0.25 give 0.25.
				return m_racePoints[indexA].normalizedTrackPosition + nearestValue * (m_racePoints[indexB].normalizedTrackPosition
																				- m_racePoints[indexA].normalizedTrackPosition);
			}

			currSqrDist = sqrDist;

			var testPos = SplineHelper.SampleCubicBezier(
					m_racePoints[indexA].Position,
					m_racePoints[indexA].Position - m_racePoints[indexA].Tangent,

					m_racePoints[indexB].Position + m_racePoints[indexB].Tangent,
					m_racePoints[indexB].Position,
					nearestValue - epsilon
				);

			prevSqrDist = (_position - testPos).sqrMagnitude;

			if (currSqrDist > prevSqrDist) {
				maxValue = nearestValue;
			}
			else {
				minValue = nearestValue;
			}
		}

		return m_racePoints[indexA].normalizedTrackPosition + nearestValue * (m_racePoints[indexB].normalizedTrackPosition
																			  - m_racePoints[indexA].normalizedTrackPosition);
	}

	public void UpdateTangent(int index, bool keepCurrentIfAvailable) {
		if (m_racePoints[index] == null)
			return;

		// A tangent with a NaN or infinite component is recomputed even when keeping is requested.
		if (
				float.IsNaN(m_racePoints[index].Tangent.x) ||
				float.IsNaN(m_racePoints[index].Tangent.y) ||
				float.IsNaN(m_racePoints[index].Tangent.z) ||

				float.IsInfinity(m_racePoints[index].Tangent.x) ||
				float.IsInfinity(m_racePoints[index].Tangent.y) ||
				float.IsInfinity(m_racePoints[index].Tangent.z)
			) {
			keepCurrentIfAvailable = false;
		}

		if (!keepCurrentIfAvailable) {
			// Recomputing turns the point's forward axis back along the track, from the next
			// neighbour toward the previous one. End points use themselves in place of the missing
			// neighbour.
			if (index == 0) {
				m_racePoints[index].transform.localRotation = Quaternion.LookRotation(m_racePoints[index].Position - m_racePoints[index + 1].Position);
			}
			else if (index < m_racePoints.Length - 1) {
				m_racePoints[index].transform.localRotation = Quaternion.LookRotation(m_racePoints[index - 1].Position - m_racePoints[index + 1].Position);
			}
			else {
				m_racePoints[index].transform.localRotation = Quaternion.LookRotation(m_racePoints[index - 1].Position - m_racePoints[index].transform.position);
			}
		}
	}

	public void UpdateTangents(bool keepCurrentIfAvailable) {
		// With fewer than two points there is no neighbour to aim at.
		if (m_racePoints.Length < 2) {
			return;
		}

		for (int i = 0; i < m_racePoints.Length; i++) {
			UpdateTangent(i, keepCurrentIfAvailable);
		}
	}

	public void DestroyRacePoint(int _index) {
		if (m_racePoints.Length <= 0) {
			return;
		}

		// Only the array entry is removed here. Points after it are renumbered to match their new
		// slots, and the whole track is rebuilt.
		List<RacePoint> tmpList = new List<RacePoint>(m_racePoints);
		tmpList.RemoveAt(_index);

		m_racePoints = tmpList.ToArray();
		for (int i = _index; i < m_racePoints.Length; i++) {
			m_racePoints[i].mRacePointIndex = i;
		}
		UpdateAITrack(false);
	}

	/// <summary>
	/// Returns the position _step units further along the track from _normPos. It starts the
	/// segment search at _initialRacePointIndex and treats each race point's Distances entries as
	/// lengths of consecutive slices of its segment.
	/// </summary>
	public Vector3 StepInSpline(float _normPos, float _step, int _initialRacePointIndex) {
		if (object.ReferenceEquals(m_racePoints, null) || m_racePoints.Length <= 0) {
			// With no race points, or no Distances on the start point, the car's current position
			// is returned instead.
			return World.Inst.Car.CurrentPosition;
		}

		RacePoint prevRacePoint = null;
		int i = _initialRacePointIndex;

		while (m_racePoints[i].normalizedTrackPosition <= _normPos) i++;
		i--;
		prevRacePoint = m_racePoints[i];

		if (object.ReferenceEquals(prevRacePoint.Distances, null)) {
			return World.Inst.Car.CurrentPosition;
		}

		int j = 0;
		// j ends as the last slice whose normalized start is at or below the position.
		while (j < prevRacePoint.Distances.Length &&
			   prevRacePoint.GetDistanceNormalized(j) <= _normPos) j++;
		j--;

		// The slice start's curve parameter is j over the slice count. Adding the gap from that
		// slice start to the exact position lets the walk below count from the slice boundary.
		float distanceOffset = (float)j / prevRacePoint.Distances.Length;
		Vector3 posPos = GetPosition(_normPos, i);
		Vector3 sampledPos = SplineHelper.SampleCubicBezier(
				m_racePoints[i].Position,
				m_racePoints[i].Position - m_racePoints[i].Tangent,

				m_racePoints[i + 1].Position + m_racePoints[i + 1].Tangent,
				m_racePoints[i + 1].Position,
				distanceOffset
			);

		_step += Vector3.Distance(posPos, sampledPos);

		int initialRacePoint = i;
		int initialDistanceIndex = j;

		if (initialDistanceIndex >= m_racePoints[initialRacePoint].Distances.Length) {
			initialRacePoint++;
			initialDistanceIndex = 0;
		}

		// Consumes whole slices, moving to the next race point when a point's slices run out,
		// until the remaining step is shorter than the current slice.
		while (_step >= m_racePoints[initialRacePoint].Distances[initialDistanceIndex]) {
			_step -= m_racePoints[initialRacePoint].Distances[initialDistanceIndex];
			initialDistanceIndex++;
			if (initialDistanceIndex >= m_racePoints[initialRacePoint].Distances.Length) {
				initialDistanceIndex = 0;
				initialRacePoint++;
			}
		}

		// Fractional position inside the final slice, scaled by the starting race point's slice
		// count. Example: 10 slices, stopping at slice 5 with half its length left, gives 5/10 +
		// 0.5/10 = 0.55.
		float distanceNorm = _step / m_racePoints[initialRacePoint].Distances[initialDistanceIndex];
		float distanceNormalized = (float)initialDistanceIndex / prevRacePoint.Distances.Length;
		distanceNormalized = distanceNormalized + (distanceNorm / prevRacePoint.Distances.Length);

		return SplineHelper.SampleCubicBezier(
					m_racePoints[initialRacePoint].Position,
					m_racePoints[initialRacePoint].Position - m_racePoints[initialRacePoint].Tangent,

					m_racePoints[initialRacePoint + 1].Position + m_racePoints[initialRacePoint + 1].Tangent,
					m_racePoints[initialRacePoint + 1].Position,
					distanceNormalized
				);
	}

	/// <summary>
	/// Subdivide bezier segments and determine if there's too much difference in a given step,
	/// this way we add more subpoints with higher details on high curvature intensive areas.
	/// </summary>
	private void CreateAdaptiveBezierSplines() {
		if (m_racePoints == null || m_racePoints.Length <= 0 || m_racePoints[0] == null) {
			return;
		}

		// Cosine of the 3-degree limit (about 0.9986), so that directions can be compared by the
		// dot product of unit vectors.
		float C_MIN_ANGLE_DIFFERENCE = Mathf.Cos(MIN_ANGLE_DIFFERENCE * Mathf.Deg2Rad);

		Vector3 currPos = m_racePoints[0].Position;
		// The starting direction is the first point's outgoing curve direction, minus its Tangent.
		Vector3 currDir = m_racePoints[0].Tangent.normalized * -1f;

		List<Vector3> trackPoints = new List<Vector3>();
		List<Vector3> adaptedPoints = new List<Vector3>();

		for (int loopIndex = 0; loopIndex < m_racePoints.Length; loopIndex++) {
			trackPoints.Add(m_racePoints[loopIndex].Position);
			// Race point positions always enter the polyline; subPointIndex records where, for use
			// by CalculateTrackLength.
			m_racePoints[loopIndex].subPointIndex = trackPoints.Count - 1;

			if (loopIndex >= m_racePoints.Length - 1) {
				break;
			}

			// Each segment offers 40 candidate samples at t = 1/41 to 40/41, so it adds at most 40
			// points; three race points give at most 83 ideal points.
			for (int i = 0; i < MAX_SUBDIVISIONS_PER_SEGMENT; i++) {
				float prevLerpValue = ((float)(i + 1)) / ((float)MAX_SUBDIVISIONS_PER_SEGMENT + 1);
				Vector3 currentPoint = SplineHelper.SampleCubicBezier(
					m_racePoints[loopIndex].Position,
					m_racePoints[loopIndex].Position - m_racePoints[loopIndex].Tangent,

					m_racePoints[loopIndex + 1].Position + m_racePoints[loopIndex + 1].Tangent,
					m_racePoints[loopIndex + 1].Position,
					prevLerpValue
				);

				// A second sample 0.1/41 further on gives the local direction of the curve at the
				// candidate.
				float lerpValue = ((float)(i + 1) + 0.1f) / ((float)MAX_SUBDIVISIONS_PER_SEGMENT + 1);
				Vector3 nextPoint = SplineHelper.SampleCubicBezier(
					m_racePoints[loopIndex].Position,
					m_racePoints[loopIndex].Position - m_racePoints[loopIndex].Tangent,

					m_racePoints[loopIndex + 1].Position + m_racePoints[loopIndex + 1].Tangent,
					m_racePoints[loopIndex + 1].Position,
					lerpValue
				);

				float distanceToPrevPoint = Vector3.Distance(currentPoint, currPos);
				Vector3 toAppendDirection = (nextPoint - currentPoint).normalized;
				// The absolute value makes a reversed direction count as unchanged.
				float directionAngle = Mathf.Abs(Vector3.Dot(currDir, toAppendDirection));

				// A candidate is kept once it is more than 2 units from the last kept point, or
				// turns more than 3 degrees from the last kept direction. Both references carry
				// over across race points.
				if (distanceToPrevPoint > MAX_DISTANCE || directionAngle < C_MIN_ANGLE_DIFFERENCE) {
					adaptedPoints.Add(currentPoint);
					currDir = toAppendDirection;
					currPos = currentPoint;
					Vector3 samplePoint = SplineHelper.SampleCubicBezier(
						m_racePoints[loopIndex].Position,
						m_racePoints[loopIndex].Position - m_racePoints[loopIndex].Tangent,

						m_racePoints[loopIndex + 1].Position + m_racePoints[loopIndex + 1].Tangent,
						m_racePoints[loopIndex + 1].Position,
						prevLerpValue
					);

					trackPoints.Add(samplePoint);
				}
			}
		}

		m_idealSplinePoints = trackPoints.ToArray();
	}

	private void UpdateDistances() {
		for (int i = 0; i < m_racePoints.Length; i++) {
			m_racePoints[i].CalculateDistances();
		}
	}

	private void CalculateTrackLength() {
		if (m_racePoints.Length <= 0) {
			return;
		}

		// The first pass stores the running length at each ideal point, and the second divides by
		// the total. Gaps of 3 and 1 give 0, 0.75 and 1.
		m_normalizedTrackPosition = new float[m_idealSplinePoints.Length];
		m_trackLength = 0;

		for (int i = 1; i < m_idealSplinePoints.Length; i++) {
			m_trackLength += Vector3.Distance(m_idealSplinePoints[i - 1], m_idealSplinePoints[i]);
			m_normalizedTrackPosition[i] = m_trackLength;
		}

		float inverseTrackLength = 1f / m_trackLength;
		int count = 0;

		for (int i = 0; i < m_idealSplinePoints.Length; i++) {
			m_normalizedTrackPosition[i] *= inverseTrackLength;

			// Race points are matched in array order, since their subPointIndex values rise along
			// the polyline.
			if (count < m_racePoints.Length && m_racePoints[count].subPointIndex == i) {
				m_racePoints[count].normalizedTrackPosition = m_normalizedTrackPosition[i];
				count++;
			}
		}
	}

	#endregion
}
