using System;
using System.Collections.Generic;
using UnityEngine;
using static Host.MenuScene;

namespace Host
{
	/// <summary>
	/// Builds a race scene as the track's scene holds it: the World with the track, card and terrain
	/// controllers, the session manager, the AITrack with race points on the ground laid out from the
	/// track's own checkpoint data, the checkpoints, a placeholder car with its wheels, lights and
	/// effects, the cameras and the skid marks. Awake runs once the scene is built, in creation order.
	/// </summary>
	public static class RaceScene
	{
		/// <summary>
		/// The longest distance between two race points, in metres.
		/// </summary>
		private const float SPACING = 40f;

		/// <summary>
		/// Registers the builder under every track's scene name.
		/// </summary>
		public static void Register()
		{
			foreach (TrackType track in TrackCheckpointData.TRACK_CHECKPOINT_DATA.Keys)
			{
				TrackType t = track;
				PlayerLoop.SceneBuilders[Data.Tracks.Get(t).SceneToLoad] = () => Build(t);
			}
		}

		public static void Build(TrackType _track)
		{
			TrackInfo info = TrackCheckpointData.TRACK_CHECKPOINT_DATA[_track];

			GameObject worldObject = Obj("World", null);
			World world = Add<World>(worldObject);
			TrackController trackController = Add<TrackController>(worldObject);
			Add<GameSessionManager>(Obj("GameSessionManager", null));

			// The track's own points: the start, the checkpoints and the finish on the ground, with a
			// lead-in before the start (no position is judged before race point 1) and room after the
			// finish. The race points follow the curve through them every SPACING metres at most.
			List<Vector3> controls = new List<Vector3> { Flat(info.StartPosition) };
			foreach (CheckpointInfo checkpoint in info.Checkpoints)
			{
				controls.Add(Flat(checkpoint.Position));
			}
			controls.Add(Flat(info.EndPosition));
			Vector3 startDirection = (controls[1] - controls[0]).normalized;
			Vector3 endDirection = (controls[controls.Count - 1] - controls[controls.Count - 2]).normalized;
			controls.Insert(0, controls[0] - startDirection * 50f);
			controls.Add(controls[controls.Count - 1] + endDirection * 100f);
			controls.Add(controls[controls.Count - 1] + endDirection * 100f);

			List<Vector3> points = new List<Vector3>();
			int[] at = new int[controls.Count];
			for (int c = 0; c < controls.Count; c++)
			{
				at[c] = points.Count;
				points.Add(controls[c]);
				int pieces = c + 1 < controls.Count ? Mathf.CeilToInt(Vector3.Distance(controls[c], controls[c + 1]) / SPACING) : 0;
				for (int k = 1; k < pieces; k++)
				{
					points.Add(SplineHelper.SampleCubicBezier(controls[c], controls[c] - Tangent(controls, c),
						controls[c + 1] + Tangent(controls, c + 1), controls[c + 1], (float)k / pieces));
				}
			}
			int endPoint = at[controls.Count - 3];

			GameObject trackObject = Obj("AITrack", null);
			AITrack track = Add<AITrack>(trackObject);
			RacePoint[] racePoints = new RacePoint[points.Count];
			for (int i = 0; i < points.Count; i++)
			{
				GameObject point = Obj("RacePoint_" + i, trackObject);
				point.transform.position = points[i];
				// Facing back along the track; the z scale is the tangent's length.
				Vector3 tangent = Tangent(points, i);
				point.transform.rotation = Quaternion.LookRotation(tangent);
				point.transform.localScale = new Vector3(1f, 1f, tangent.magnitude);
				float speed = 1f;
				for (int j = i; j < Math.Min(i + 4, points.Count); j++)
				{
					speed = Math.Min(speed, TurnSpeed(points, j));
				}
				racePoints[i] = Add<RacePoint>(point, r => { r.mRacePointIndex = i; r.targetSpeed = speed; });
			}
			track.m_racePoints = racePoints;
			track.m_endPoint = endPoint;
			track.m_terrainData = TerrainData(info, points, at);

			GameObject checkpointsObject = Obj("CheckpointController", null);
			Add<CheckpointController>(checkpointsObject);
			for (int i = 0; i < info.Checkpoints.Length; i++)
			{
				CheckpointInfo data = info.Checkpoints[i];
				GameObject checkpoint = Obj("Checkpoint_" + data.Index, checkpointsObject);
				checkpoint.transform.position = controls[i + 2];
				// The timing windows lie along the checkpoint's up axis: the driving direction.
				checkpoint.transform.rotation = Quaternion.LookRotation(Vector3.up, -Tangent(points, at[i + 2]));
				Add<Checkpoint>(checkpoint, c => { c.mShape = data.Shape; c.mTerrain = data.TerrainType; });
			}

			Car car = BuildCar(controls[1] + startDirection, startDirection);

			TerrainController terrain = Add<TerrainController>(Obj("TerrainController", null),
				t => t.StartingTerrain = track.m_terrainData[0].terrainType);
			Add<TimeController>(Obj("TimeController", null));
			Add<StreetDecals>(Obj("Skidmarks", Obj("VisualFX", null)));
			CardController cards = Add<CardController>(Obj("CardController", null));
			CameraController cameras = BuildCameras(car, points[endPoint] - endDirection * 30f, points[endPoint]);

			world.Car = car;
			world.CardController = cards;
			world.CameraController = cameras;
			world.TrackController = trackController;
			trackController.CurrentTrack = track;
			trackController.TerrainController = terrain;
		}

		private static Vector3 Flat(Vector3 _position)
		{
			return new Vector3(_position.x, 0f, _position.z);
		}

		/// <summary>
		/// A point's tangent as the AITrack takes it: pointing back along the track, a third as long
		/// as the shorter of its two segments.
		/// </summary>
		private static Vector3 Tangent(List<Vector3> _points, int _i)
		{
			Vector3 previous = _points[Math.Max(_i - 1, 0)];
			Vector3 next = _points[Math.Min(_i + 1, _points.Count - 1)];
			float length = _i == 0 || _i == _points.Count - 1 ? Vector3.Distance(previous, next)
				: Math.Min(Vector3.Distance(previous, _points[_i]), Vector3.Distance(_points[_i], next));
			return (previous - next).normalized * length / 3f;
		}

		/// <summary>
		/// The speed factor for the turn at a point, from how far the track turns within two points
		/// each way: down to 0.3 where it turns back.
		/// </summary>
		private static float TurnSpeed(List<Vector3> _points, int _i)
		{
			Vector3 before = _points[Math.Max(_i - 2, 0)];
			Vector3 after = _points[Math.Min(_i + 2, _points.Count - 1)];
			return 1f - 0.6f * Vector3.Angle(_points[_i] - before, after - _points[_i]) / 180f;
		}

		/// <summary>
		/// Each checkpoint's terrain from halfway to the previous checkpoint to halfway to the next,
		/// the positions measured along the straight lines between the race points.
		/// </summary>
		private static AITrack.terrainTypePosition[] TerrainData(TrackInfo _info, List<Vector3> _points, int[] _at)
		{
			float[] along = new float[_points.Count];
			for (int i = 1; i < _points.Count; i++)
			{
				along[i] = along[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
			}
			float length = along[_points.Count - 1];
			AITrack.terrainTypePosition[] data = new AITrack.terrainTypePosition[_info.Checkpoints.Length];
			for (int i = 0; i < data.Length; i++)
			{
				float from = i == 0 ? 0f : (along[_at[i + 1]] + along[_at[i + 2]]) / 2f / length;
				data[i] = new AITrack.terrainTypePosition { terrainType = _info.Checkpoints[i].TerrainType, normalizedPosition = from };
			}
			return data;
		}

		/// <summary>
		/// A placeholder rally car: body, four wheels with their tyres, brake lights, backfire, the
		/// effects' holders and the blob shadow.
		/// </summary>
		private static Car BuildCar(Vector3 _position, Vector3 _direction)
		{
			GameObject carObject = Obj("Car", null);
			carObject.transform.position = _position;
			carObject.transform.rotation = Quaternion.LookRotation(_direction);
			Add<Rigidbody>(carObject, r => r.mass = 1200f);

			Add<Renderer>(Obj("car_chassis", carObject));
			Add<Renderer>(Obj("lights_back", carObject));
			foreach (string side in new[] { "L", "R" })
			{
				GameObject brakeLight = Obj("BrakeLight_" + side, carObject);
				Add<TrailRenderer>(brakeLight);
				Add<Halo>(brakeLight);
			}
			GameObject backfire = Obj("backfire", carObject);
			Add<ParticleSystem>(backfire);
			Add<Renderer>(backfire);
			Add<Projector>(Obj("Blob Shadow Controller", carObject));

			GameObject particles = Obj("Particles", carObject);
			Add<ParticleSystem>(Obj(ParticleSystemType.FrontWheelsDust.ToString(), particles));
			Add<ParticleSystem>(Obj(ParticleSystemType.RearWheelsDust.ToString(), particles));
			Add<TrailRenderer>(Obj("BoostTrailL", particles), t => t.enabled = false);
			Add<TrailRenderer>(Obj("BoostTrailR", particles), t => t.enabled = false);
			Add<TrailRenderer>(Obj("Trails", particles), t => t.enabled = false);

			Transform[] front = { Wheel(carObject, "wheel_FL", -0.8f, 1.3f), Wheel(carObject, "wheel_FR", 0.8f, 1.3f) };
			Transform[] rear = { Wheel(carObject, "wheel_RL", -0.8f, -1.2f), Wheel(carObject, "wheel_RR", 0.8f, -1.2f) };

			return Add<Car>(carObject, c =>
			{
				c.TimeScale = 1f;
				// In miles an hour: played PERFECT with the basic pacenotes a race on Monaco or Sweden
				// wins gold; with no card played no track gives a medal.
				c.TopSpeed = 140f;
				c.NumberOfGears = 5;
				c.MaximumTurn = 40;
				c.MinimumTurn = 20;
				c.ResetTime = 3f;
				c.DragMultiplier = new Vector3(200f, 5f, 0.5f);
				c.DownwardForceFactor = 0f;
				c.InitialSpeed = 0.2f;
				c.SuspensionRange = 0.2f;
				c.SuspensionDamper = 50f;
				c.SuspensionSpringFront = 20000f;
				c.SuspensionSpringRear = 20000f;
				c.FrontWheels = front;
				c.RearWheels = rear;
			});
		}

		/// <summary>
		/// A wheel with its tyre below it; the tyre's height (0.7) gives the wheel radius.
		/// </summary>
		private static Transform Wheel(GameObject _car, string _name, float _x, float _z)
		{
			GameObject wheel = Obj(_name, _car);
			wheel.transform.localPosition = new Vector3(_x, 0.35f, _z);
			GameObject tyre = Obj("tyre", wheel);
			tyre.transform.localScale = new Vector3(0.3f, 0.7f, 0.7f);
			Add<Renderer>(tyre);
			return wheel.transform;
		}

		/// <summary>
		/// The chase camera behind the car, the start camera that swings in while the countdown
		/// waits, the overview camera and the finish camera beside the finish.
		/// </summary>
		private static CameraController BuildCameras(Car _car, Vector3 _finishCameraPosition, Vector3 _finish)
		{
			GameObject controller = Obj("CameraController", null);

			Transform car = _car.transform;
			GameObject race = Obj("RaceCamera", controller);
			race.transform.position = car.position - car.forward * 20f + Vector3.up * 8f;
			race.transform.rotation = Quaternion.LookRotation(car.position - race.transform.position);
			Camera raceCamera = Add<Camera>(race);
			Add<CameraAnimation>(race, c => c.m_target = car);

			GameObject start = Obj("StartCamera", controller);
			start.transform.position = car.position + car.forward * 15f + Vector3.up * 3f;
			start.transform.rotation = Quaternion.LookRotation(car.position - start.transform.position);
			Camera startCamera = Add<Camera>(start);
			Add<Animation>(start, a => a.clip = new AnimationClip("StartCameraApproach", 4f));
			Add<StartCameraTrigger>(start);

			Camera overviewCamera = Add<Camera>(Obj("OverviewCamera", controller));

			GameObject finish = Obj("FinishCamera", controller);
			finish.transform.position = _finishCameraPosition + Vector3.up * 5f;
			finish.transform.rotation = Quaternion.LookRotation(_finish - finish.transform.position);
			Camera finishCamera = Add<Camera>(finish);
			Add<EndCameraTrigger>(finish);

			return Add<CameraController>(controller, c =>
			{
				c.m_raceCamera = raceCamera;
				c.m_raceStartCamera = startCamera;
				c.m_overviewCamera = overviewCamera;
				c.m_raceFinishCamera = finishCamera;
			});
		}
	}
}
