/*
 * Runs a Monaco race from start to finish with no card played, advancing time with wait commands.
 * Each test checks the returned screen text against the live world: session state, car, track and
 * camera. StartRace calls StartAsPlayer(0) and then starts the track, leaving the loading screen
 * up. About five seconds reach the countdown, and about fifteen reach full racing. Several tests
 * change track data mid-race, such as grip, handbrake and race point transforms, and check that
 * the car or track picks the change up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A race on Monaco started from the rally overview once the tutorial is done, with no card
	/// played.
	/// </summary>
	public class RaceTests : Play
	{
		private const string PAUSE = "GamePlayScreen/Panel/AnchorTopRight/Extended Button";
		private const string PAUSE_SCREEN = "PauseScreen/UIElements/";

		/// <summary>
		/// RaceTime counts in milliseconds: two seconds of racing must add more than 1500 to it.
		/// </summary>
		private static float RaceTime
		{
			get { return GameSessionManager.Instance.RaceTime; }
		}

		private static Vector3 CarPosition
		{
			get { return World.Inst.Car.CurrentPosition; }
		}

		private string StartRace()
		{
			StartAsPlayer(0);
			return StartRace(TrackType.Monaco);
		}

		[Fact]
		public void ARaceRunsFromTheLoadingScreenThroughTheCountdownToTheFinishAndTheResults()
		{
			string loading = StartRace();
			Assert.StartsWith("== LoadingScreen (Active)", loading);
			Assert.Contains("label \"LOADING\"", loading);

			string countdown = Run("wait 5");
			Assert.StartsWith("== GamePlayScreen (Active)", countdown);
			Assert.Contains("label \"MONACO\"", countdown);
			Assert.Contains("label \"0:00.00\"", countdown);
			// The countdown is checked by counting the screen lines with a red starting light,
			// which must be exactly three.
			Assert.Equal(3, countdown.Split('\n').Count(l => l.Contains("sprite starting_light_red")));

			string racing = Run("wait 10");
			Assert.DoesNotContain("starting_light", racing);
			Assert.DoesNotContain("label \"0:00.00\"", racing);
			Assert.True(World.Inst.Car.CurrentSpeed > 20f);

			string results = Run("wait 120");
			Assert.StartsWith("== ResultsScreen (Active)", results);
			Assert.Equal(GameSessionManager.GameplayState.End, GameSessionManager.Instance.State);
			// The shown time is RaceTime truncated to hundredths of a second: 83456 ms gives
			// Floor(8345.6) = 8345, then / 100 = 83.45 s.
			Assert.Contains("label \"" + Format.RaceTimes(Mathf.Floor(RaceTime / 10f) / 100f) + "\"", results);
			// The finish counts once: one rally, the track's length once.
			Assert.Equal(1, GameProgressManager.Instance.NumberOfRalliesRaced);
			// The kilometer total is compared with the track length in meters divided by 1000, to
			// three decimal places.
			Assert.Equal(World.Inst.TrackController.CurrentTrack.m_trackLength / 1000f, GameProgressManager.Instance.TotalKilometers, 3);
		}

		[Fact]
		public void ARaceEndsAtTheFinishWithoutAFinishCameraAndTheCarStopsWithTheHandbrakeOn()
		{
			StartRace();
			Run("wait 15");
			// With the finish camera gone, the camera must stay in Follow. Full handbrake on the
			// race point just past the end point must bring the car to an exact standstill.
			World.Inst.CameraController.m_raceFinishCamera = null;
			AITrack track = World.Inst.TrackController.CurrentTrack;
			track.m_racePoints[track.m_endPoint + 1].handbrakePercent = 1f;

			Assert.StartsWith("== ResultsScreen (Active)", Run("wait 120"));
			Assert.Equal(CameraController.CameraState.Follow, World.Inst.CameraController.CurrentCameraState);
			Run("wait 10");
			Assert.Equal(Vector3.zero, World.Inst.Car.rigidbody.velocity);
		}

		[Fact]
		public void TheTrackPlacesPositionsBetweenItsRacePointsAndFollowsThemWhenMoved()
		{
			StartRace();
			Run("wait 5");
			AITrack track = World.Inst.TrackController.CurrentTrack;
			RacePoint first = track.m_racePoints[0];
			RacePoint second = track.m_racePoints[1];

			// A position halfway between the first two race points must map onto the spline
			// between their normalized positions, with race point 1 as the next one.
			float progress = track.GetNearestSplineNormPosition((first.Position + second.Position) / 2f);
			Assert.InRange(progress, first.normalizedTrackPosition, second.normalizedTrackPosition);
			Assert.Equal(1, track.GetNextRacePointIndex(progress));

			// Scale and rotation changed in the same frame: the tangent is the new rotation's once.
			Transform point = track.m_racePoints[3].transform;
			point.localRotation = Quaternion.Euler(0f, 30f, 0f) * point.localRotation;
			point.localScale = new Vector3(1f, 1f, 20f);
			// A short wait lets the track take in the moved point before its tangent is read.
			Run("wait 0.1");
			// The expected tangent is the new rotation applied to a forward vector with the 20 z
			// scale as its length, within 0.01.
			Assert.True(Vector3.Distance(point.localRotation * new Vector3(0f, 0f, 20f), track.m_racePoints[3].Tangent) < 0.01f);
		}

		[Fact]
		public void TheTracksGripReachesBothDrivenWheels()
		{
			StartRace();
			Run("wait 15");
			foreach (RacePoint point in World.Inst.TrackController.CurrentTrack.m_racePoints)
			{
				// Every race point gets the same grip, so the car reads 0.5 wherever it is. After
				// a second, both rear wheel colliders must carry it as sideways stiffness.
				point.grip = 0.5f;
			}
			Run("wait 1");

			foreach (string wheel in new[] { "wheel_RL", "wheel_RR" })
			{
				Assert.Equal(0.5f, GameObject.Find(wheel + " Collider").GetComponent<WheelCollider>().sidewaysFriction.stiffness);
			}
		}

		[Fact]
		public void TheCarBackfires()
		{
			StartRace();
			Run("wait 40");

			// Forty seconds of racing is expected to play the backfire sound at least once, as
			// recorded in the audio history.
			Assert.Contains("car_backfire", AudioController.History);
		}

		[Fact]
		public void PauseStopsTheClockAndTheCarAndResumeGoesOn()
		{
			StartRace();
			Run("wait 15");

			string paused = Tap(PAUSE);
			Assert.StartsWith("== PauseScreen (Active)", paused);
			Assert.Contains("label \"MONACO PAUSE\"", paused);
			float time = RaceTime;
			Vector3 position = CarPosition;
			// While paused, both the race time and the car position must stay exactly equal, with
			// no tolerance.
			Run("wait 3");
			Assert.Equal(time, RaceTime);
			Assert.Equal(position, CarPosition);

			string resumed = Tap(PAUSE_SCREEN + "Anchor_TR/Extended Button");
			Assert.StartsWith("== GamePlayScreen (Active)", resumed);
			Run("wait 2");
			// Two seconds after resuming, the clock must have gained over 1500 ms and the car must
			// have moved more than 20 units.
			Assert.True(RaceTime > time + 1500f);
			Assert.True(Vector3.Distance(position, CarPosition) > 20f);
		}

		[Fact]
		public void RestartLoadsTheTrackAgainAndTheNewRaceStarts()
		{
			StartRace();
			Run("wait 20");
			GameSessionManager firstSession = GameSessionManager.Instance;
			Car firstCar = World.Inst.Car;

			Tap(PAUSE);
			string loading = Tap(PAUSE_SCREEN + "Anchor_BL/RelAnch/ButtonQuit/ButtonRestart");
			Assert.StartsWith("== LoadingScreen (Active)", loading);

			string countdown = Run("wait 5");
			Assert.Contains("label \"0:00.00\"", countdown);
			// Unity objects compare equal to null once destroyed, so the reload must have
			// destroyed both the old session and the old car.
			Assert.True(firstSession == null && firstCar == null);
			Assert.Equal(GameSessionManager.GameplayState.Start, GameSessionManager.Instance.State);

			Run("wait 10");
			Assert.Equal(GameSessionManager.GameplayState.Race, GameSessionManager.Instance.State);
			Assert.True(World.Inst.Car.CurrentSpeed > 20f);
		}

		[Fact]
		public void QuitLeavesTheRaceForTheRallySelection()
		{
			StartRace();
			Run("wait 15");

			Tap(PAUSE);
			string menu = Tap(PAUSE_SCREEN + "Anchor_BL/RelAnch/ButtonQuit");

			Assert.StartsWith("== RallySelectionScreen (Active)", menu);
			Assert.Contains("== TopBar", menu);
			Assert.False(Loader.sInGameScene);
			Assert.Null(GameObject.Find("World"));
			// Only these three root objects may be left once the race scene is gone, in this
			// order, and only the menu music may still play.
			Assert.Equal(new[] { "UI Root (2D)", "AtlasManager", "GameCore" },
				PlayerLoop.AllObjects.Where(g => g.transform.parent == null).Select(g => g.name));
			Assert.Equal(new[] { "Menu" }, AudioController.PlayingIds);
		}
	}
}
