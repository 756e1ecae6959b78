using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Pacenote cards played in a race started from the rally overview once the tutorial is done:
	/// the keys 1 to 6 and the HUD's card buttons, timed by the car's place in a checkpoint's windows.
	/// </summary>
	public class CardTests : Play
	{
		private const string HUD = "UI Root (2D)/ScreenManager/GamePlayScreen/";
		private const string NOTICE = HUD + "Panel/AnchorTop/CardPlayedNotification/";

		private static CardValues Car
		{
			get { return World.Inst.CarDriveInfo.CardValues; }
		}

		private static GameSessionData Session
		{
			get { return GameSessionManager.SessionData; }
		}

		/// <summary>
		/// A race on the track with the default deck and, in slot 3 (key 2), the card given, run
		/// until the car drives.
		/// </summary>
		private void StartRace(TrackType _track, int _thirdCard)
		{
			StartAsPlayer(150);
			GameProgressManager progress = GameProgressManager.Instance;
			progress.GetSelectedCards(_track);
			progress.SelectCard(_track, _thirdCard, 2);
			StartRace(_track);
			Run("wait 15");
		}

		/// <summary>
		/// Runs until the next checkpoint has been passed without a card.
		/// </summary>
		private string Pass()
		{
			Checkpoint next = World.Inst.CardController.NextCheckpoint;
			while (World.Inst.CardController.NextCheckpoint == next)
			{
				GameHost.Frames(GameHost.FRAME);
			}
			return Run("show");
		}

		private static int Energy(string _screen)
		{
			return _screen.Split('\n').Count(l => l == "  sprite energyblock_blue");
		}

		private static Color NoticeColor
		{
			get { return GameObject.Find(NOTICE + "Background").GetComponent<UISprite>().color; }
		}

		[Fact]
		public void ACardPlayedInACheckpointsWindowChangesTheSpeedFactorAndTheEnergyAndShowsItsTiming()
		{
			StartRace(TrackType.Monaco, -1);
			Assert.Contains("sprite upcoming_WideCurve\n  sprite upcoming_UShapedCurve\n  sprite upcoming_NarrowCurve", Run("show"));

			string perfect = PlayAt(Checkpoint.PositionTiming.Perfect, "1");

			Assert.Contains("sprite notification_background\n  sprite energybar_3_blue\n  sprite card_star\n  label \"PERFECT\"\n  label \"2\"\n  label \"+\"", perfect);
			Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_PERFECT, NoticeColor);
			Assert.Equal(NoticeColor, GameObject.Find(HUD + "Panel/AnchorTop/UpcomingTrackFeatures/UpcomingShapes/Upcoming_1").GetComponent<UISprite>().color);
			Assert.Equal(8, Energy(perfect));
			// The curve card is worth 2 on any surface: 0.75 + 0.25 * 1/8.
			Assert.Equal(0.78125f, Car.SpeedFactor);
			CheckPointPerformanceInfo info = Assert.Single(Session.CheckpointPerformance);
			Assert.Equal((2, CardController.CardEvent.CorrectShape, Checkpoint.PositionTiming.Perfect, 10f), (info.CardValue, info.CardEvent, info.Timing, info.XPValue));

			// Once the notice is gone the strip and the buttons show the next checkpoint, a hairpin
			// on asphalt.
			string next = Run("wait 1.5");
			Assert.DoesNotContain("PERFECT", next);
			Assert.Contains("sprite upcoming_UShapedCurve\n  sprite upcoming_NarrowCurve\n  sprite upcoming_UShapedCurve", next);
			Assert.Contains("sprite turn_u_normal\n  sprite surface_asphalt", next);
		}

		[Fact]
		public void ACardButtonShowsItsPreviewWhilePressedAndIsPlayedOnReleaseFarFromACheckpointAtNoCost()
		{
			StartRace(TrackType.Monaco, 1001);
			GameObject button = GameObject.Find(HUD + "Panel/AnchorCardLeft/PlayCardButton_3");

			UICamera.Press(button);
			GameHost.Frames(GameHost.FRAME);
			string pressed = GameHost.Show();
			// Red: out of range; its cost of 5 marked on the bar.
			Assert.Contains("sprite turn_u_red", pressed);
			Assert.Equal(5, pressed.Split('\n').Count(l => l == "  sprite energyblock_yellow"));

			UICamera.Release(button, true);
			string released = Run("show");
			Assert.Contains("label \"TOO FAR FROM CHECKPOINT\"", released);
			Assert.Contains("sprite turn_u_normal", released);
			Assert.Equal(5, Energy(released));
			Assert.Equal(1f, Car.SpeedFactor);
			Assert.Empty(Session.CheckpointPerformance);
		}

		[Fact]
		public void EachOutcomeAtACheckpointShowsItsNoticeAndHasItsEffect()
		{
			StartRace(TrackType.Monaco, 1001);

			// The straight card on a curve: the car brakes hard and slows.
			Assert.Contains("label \"WRONG SHAPE\"", PlayAt(Checkpoint.PositionTiming.VeryGood, "6"));
			Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_WRONG, NoticeColor);
			Assert.Equal(0.65f, Car.SpeedFactor);
			float speed = World.Inst.Car.CurrentSpeed;
			Run("wait 2");
			Assert.True(World.Inst.Car.CurrentSpeed < speed / 2);

			// The hairpin card is worth nothing on asphalt, and its cost is spent.
			string surface = PlayAt(Checkpoint.PositionTiming.VeryGood, "2");
			Assert.Contains("label \"WRONG SURFACE\"\n  label \"0\"", surface);
			Assert.Equal(0, Energy(surface));

			// Without the energy for it the card is refused and the notice stays while the
			// checkpoint is passed.
			Assert.Contains("label \"NOT ENOUGH ENERGY\"", PlayAt(Checkpoint.PositionTiming.VeryGood, "2"));
			Assert.Contains("label \"NOT ENOUGH ENERGY\"", Pass());
			Assert.Equal(CardController.CardEvent.NonPlayed, Session.CheckpointPerformance.Last().CardEvent);

			// The next checkpoint passed without a card.
			Assert.Contains("label \"CHECKPOINT MISSED\"", Pass());

			string bad = PlayAt(Checkpoint.PositionTiming.Good, "1");
			Assert.Contains("label \"BAD\"\n  label \"2\"", bad);
			Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_BAD, NoticeColor);
			Assert.Equal(0, Energy(bad));

			string good = PlayAt(Checkpoint.PositionTiming.VeryGood, "1");
			Assert.Contains("label \"GOOD\"\n  label \"2\"", good);
			Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_GOOD, NoticeColor);
			Assert.Equal(2, Energy(good));
			Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f, 5f }, Session.CheckpointPerformance.Select(c => c.XPValue));
		}

		[Fact]
		public void ThreePerfectsInARowBoostTheCarUntilACheckpointIsMissed()
		{
			StartRace(TrackType.Monaco, -1);
			Transform particles = World.Inst.Car.transform.Find("Particles");

			PlayAt(Checkpoint.PositionTiming.Perfect, "1");
			Assert.True(particles.Find("Trails").GetComponent<TrailRenderer>().enabled);
			Assert.Equal(10, Energy(PlayAt(Checkpoint.PositionTiming.Perfect, "1")));
			Assert.False(Car.BoostActive);

			string boost = PlayAt(Checkpoint.PositionTiming.Perfect, "1");
			Assert.Contains("label \"PERFECT\"\n  label \"2\"\n  label \"SPEED BOOST\"", boost);
			Assert.Equal(10, Energy(boost));
			// The card counts 2 more: 0.75 + 0.25 * 3/8.
			Assert.Equal(0.84375f, Car.SpeedFactor);
			Assert.True(Car.BoostActive && particles.Find("BoostTrailL").GetComponent<TrailRenderer>().enabled);
			Assert.Equal(35f, Session.GainedXP);

			Pass();
			Assert.False(Car.BoostActive || particles.Find("BoostTrailR").GetComponent<TrailRenderer>().enabled);
			Assert.False(particles.Find("Trails").GetComponent<TrailRenderer>().enabled);
			Assert.Equal(0.65f, Car.SpeedFactor);
		}

		[Fact]
		public void AStraightPlayedInTimeIsCalledOutByTheCoDriver()
		{
			StartRace(TrackType.Sweden, -1);
			Pass();
			Pass();
			Pass();

			PlayAt(Checkpoint.PositionTiming.Perfect, "6");
			Run("wait 2");

			Assert.Equal(new[] { "voice_straight_en", "voice_perfect_en" }, AudioController.History.Where(id => id.StartsWith("voice_")));
		}
	}
}
