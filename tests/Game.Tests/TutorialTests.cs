/*
 * Steps through the tutorial hints of the first race and of the menus, checking the order they
 * open in and the progress flags they set. Hint waits a second before tapping, so the tap closes
 * the popup; a plain Tap shows the popup's next message instead. NextHint and RaceTo advance the
 * race in small waits until a popup, a race end or a given checkpoint timing comes up. Tests set
 * tutorial flags and progress counters directly after Start, so each begins at the hint under
 * test. Flags that must survive are checked again after quit, reset and start.
 */
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tutorial: the first race's hints and the hints in the menus. Each opens in its turn in
	/// the tutorial popup, a tap shows its next message or, once it has been up for a second, closes
	/// it.
	/// </summary>
	public class TutorialTests : Play
	{
		private const string POPUP = "== TutorialPopupScreen (Active)";
		private const string SELECT_PACENOTE = "SelectPacenoteScreen/Panel/AnimationUsePacenote/AnchorBottomRight";
		private const string CONTINUE = "ResultsScreen/Panel/FixedPartsPanel/AnchorBottomRight/ButtonContinueObjects/ButtonContinue";

		private static TutorialProgress Tutorial
		{
			get { return GameProgressManager.Instance.CurrentTutorialProgress; }
		}

		/// <summary>
		/// A player back from the tutorial race: the in-game tutorial is finished, the menu tutorial
		/// is not.
		/// </summary>
		private string StartAfterTheTutorialRace()
		{
			Start();
			Tutorial.IngameTutorialFinished = true;
			return OpenRallySelection();
		}

		private string OpenRallySelection()
		{
			return Tap("MainMenuScreen/UIElements/Anchor_C/StartRallyButton");
		}

		/// <summary>
		/// Taps the open hint once it may be closed.
		/// </summary>
		private string Hint()
		{
			Run("wait 1");
			return Tap("TutorialPopupScreen");
		}

		private static float RaceTime
		{
			get { return GameSessionManager.Instance.RaceTime; }
		}

		private static CardController Cards
		{
			get { return World.Inst.CardController; }
		}

		private static Checkpoint.PositionTiming Timing
		{
			// Outside when there is no current checkpoint; otherwise the current checkpoint's
			// range check on the car's progress along the track.
			get { return Cards.CurrentCheckpoint == null ? Checkpoint.PositionTiming.Outside : Cards.CurrentCheckpoint.CheckRange(World.Inst.CarDriveInfo.TrackValues.CurrentCarProgress); }
		}

		/// <summary>
		/// Races on until the next hint opens (or the race ends) and returns the screen.
		/// </summary>
		private string NextHint()
		{
			string screen = "";
			// The race end also stops the loop, so a missed hint returns the last screen instead
			// of waiting forever.
			while (!screen.StartsWith(POPUP) && GameSessionManager.Instance.State != GameSessionManager.GameplayState.End)
			{
				screen = Run("wait 0.1");
			}
			return screen;
		}

		/// <summary>
		/// Races on to the given timing of the next checkpoint.
		/// </summary>
		private void RaceTo(Checkpoint.PositionTiming _timing)
		{
			// There is no time limit, so a timing never reached keeps this loop running. Each step
			// advances 0.03 seconds.
			while (Timing != _timing)
			{
				Run("wait 0.03");
			}
		}

		/// <summary>
		/// The tutorial race from its start to the first checkpoint's hint, past the start's and the
		/// card buttons' hints.
		/// </summary>
		private string ToTheFirstCheckpoint(string _start)
		{
			Assert.StartsWith("== LoadingScreen (Active)", _start);
			// The first hint is the start's, closed after a second. The card buttons' hint has two
			// messages: the tap shows the second and Hint closes it.
			NextHint();
			Hint();
			NextHint();
			Tap("TutorialPopupScreen");
			Hint();
			return NextHint();
		}

		/// <summary>
		/// Through the rally selection's and the overview's hints into the pacenote screen's hint.
		/// </summary>
		private void ToThePacenoteHint()
		{
			StartAfterTheTutorialRace();
			// Six closed hints get through the rally selection and the overview. The command
			// tutorial screen is then closed by its own button.
			for (int i = 0; i < 6; i++)
			{
				Hint();
			}
			Tap("CommandTutorialScreen/Panel/ButtonClose");
		}

		[Fact]
		public void TheRallySelectionHintClosesOnlyAfterASecondAndOpensMonaco()
		{
			string hint = StartAfterTheTutorialRace();
			Assert.StartsWith(POPUP, hint);
			Assert.Contains("label \"CHOOSE A RALLY\"\n  label \"Tap Monaco to see its stages.\"", hint);
			// A tap within the first second does not close the hint; the same popup is still on
			// top.
			Assert.StartsWith(POPUP + "\n  sprite tutorial_arrow\n  sprite blank\n  sprite blank\n  label \"CHOOSE A RALLY\"", Tap("TutorialPopupScreen"));

			string overview = Hint();
			Assert.Contains("== RallyOverviewScreen (Active)", overview);
			Assert.Contains("label \"RALLY OVERVIEW MONACO\"", overview);
			Assert.StartsWith(POPUP, overview);
		}

		[Fact]
		public void TheOverviewWelcomeShowsItsMessagesInTurnAndItsSlotHintOpensThePacenotes()
		{
			StartAfterTheTutorialRace();
			string first = Hint();
			Assert.Contains("label \"(1/2)\"", first);
			Assert.DoesNotContain("SECTIONS", first);
			Assert.Contains("label \"(1/2)\"\n  sprite blank\n  sprite blank\n  label \"SECTIONS\"", Tap("TutorialPopupScreen"));
			Assert.Contains("label \"FILTERS\"", Hint());
			Hint();
			Assert.Contains("label \"A FREE SLOT\"", Hint());

			string pacenotes = Hint();
			Assert.StartsWith("== CommandTutorialScreen (Active)", pacenotes);
			Assert.Contains("== SelectPacenoteScreen (Active)", pacenotes);
			string hint = Tap("CommandTutorialScreen/Panel/ButtonClose");
			Assert.StartsWith(POPUP, hint);
			Assert.Contains("label \"PACENOTES\"", hint);
			Assert.DoesNotContain("USE PACENOTE", hint);

			pacenotes = Hint();
			Assert.StartsWith("== SelectPacenoteScreen (Active)", pacenotes);
			Assert.Contains("label \"USE PACENOTE\"", pacenotes);
		}

		[Fact]
		public void TheSecondVisitsHintFinishesTheMenuTutorialForGood()
		{
			ToThePacenoteHint();
			Hint();
			string hint = Tap(SELECT_PACENOTE);
			Assert.StartsWith(POPUP, hint);
			Assert.Contains("label \"(1/3)\"", hint);
			Hint();
			Assert.Contains("label \"(3/3)\"", Hint());
			// The flag is set only when the last of the three messages closes, not when it opens.
			Assert.False(Tutorial.MenuTutorialFinished);

			Assert.StartsWith("== RallyOverviewScreen (Active)", Hint());
			Assert.True(Tutorial.MenuTutorialFinished);
			Run("quit");
			GameProgressManager.Instance.InitializeDefaults();
			Start();
			Assert.True(Tutorial.MenuTutorialFinished);
			Assert.StartsWith("== RallySelectionScreen (Active)", OpenRallySelection());
		}

		[Fact]
		public void TheStatisticsHintOpensOnceAfterTheThirdRally()
		{
			Start();
			// Both tutorials are marked done, so only the rally count decides the statistics hint:
			// two rallies give no hint, three do.
			Tutorial.IngameTutorialFinished = Tutorial.MenuTutorialFinished = true;
			GameProgressManager.Instance.NumberOfRalliesRaced = 2;
			Assert.StartsWith("== RallySelectionScreen (Active)", OpenRallySelection());
			Run("key escape");

			GameProgressManager.Instance.NumberOfRalliesRaced = 3;
			string hint = OpenRallySelection();
			Assert.StartsWith(POPUP, hint);
			Assert.Contains("label \"STATISTICS\"", hint);
			Assert.True(Tutorial.RallySelectionAfter3rdRallyShown);
			Assert.StartsWith("== StatisticsScreen (Active)", Hint());
			Assert.StartsWith("== RallySelectionScreen (Active)", Run("key escape"));
		}

		[Fact]
		public void SwedenAndANewSlotGetTheirHintsSideBySide()
		{
			Start();
			Tutorial.IngameTutorialFinished = Tutorial.MenuTutorialFinished = true;
			uint level;
			GameProgressManager.Instance.TryLevelUp(1000, out level);
			// The level is raised to 1000 XP and recorded as the last level seen entering the
			// rally selection. The last race index is set one past Sweden.
			GameProgressManager.Instance.LastLevelEnteringRSS = (int)GameProgressManager.Instance.CurrentLevel;
			GameProgressManager.Instance.LastRacePlayedIndex = (int)TrackType.Sweden + 1;
			OpenRallySelection();
			string hint = Tap("RallySelectionScreen/Panel/AnchorCenter/DraggablePanel/Grid/02/TrackCard");
			Assert.StartsWith(POPUP + "\n  sprite blank\n  sprite blank\n  label \"NEW SURFACE\"", hint);
			Assert.Contains("label \"A NEW SLOT\"", Tap("TutorialPopupScreen"));
			Assert.True(Tutorial.RallyOverviewSwedenSelectedShown && Tutorial.RallyOverviewSecondCardSlotShown);
		}

		[Fact]
		public void TheTutorialRacesHintsOpenInTheirTurnAndHoldTheRace()
		{
			Start();
			Assert.StartsWith("== LoadingScreen (Active)", OpenRallySelection());
			string hint = NextHint();
			Assert.Contains("label \"WELCOME TO THE RALLY\"", hint);
			// While the welcome hint is up, the race clock must stay at 0, even after three more
			// seconds.
			Assert.Equal(0f, RaceTime);
			Assert.StartsWith(POPUP, Run("wait 3"));
			Assert.Equal(0f, RaceTime);
			Hint();
			Assert.False(World.Inst.GamePaused);

			hint = NextHint();
			Assert.Contains("label \"CHECKPOINTS\"", hint);
			// The checkpoints hint opens between 6.9 and 7.2 seconds into the race.
			Assert.InRange(RaceTime, 6900f, 7200f);
			Assert.Contains("label \"PACENOTES\"", Tap("TutorialPopupScreen"));
			Hint();

			hint = NextHint();
			Assert.Contains("label \"PLAY A PACENOTE\"", hint);
			Assert.Equal(Checkpoint.PositionTiming.Perfect, Timing);
			// The hint opens inside the first checkpoint's PERFECT range, and the leftmost card
			// left is the first checkpoint's.
			Assert.Equal(Cards.CheckpointsLeft[0], CheckpointController.Instance.GetCheckpointsArray()[0]);
			float time = RaceTime;
			Hint();

			hint = NextHint();
			Assert.Contains("label \"WELL DONE\"", hint);
			Assert.InRange(RaceTime - time, 3900f, 4200f);
			Tap("TutorialPopupScreen");
			Assert.Contains("label \"SURFACES\"", Tap("TutorialPopupScreen"));
			Hint();

			// A card played late at the next checkpoint has a bad timing.
			RaceTo(Checkpoint.PositionTiming.Perfect);
			// Waiting for Perfect first makes sure the Good timing reached is the one after the
			// perfect window.
			RaceTo(Checkpoint.PositionTiming.Good);
			Run("key 1");
			Assert.Contains("label \"BAD TIMING\"", NextHint());
			Hint();

			hint = NextHint();
			Assert.Contains("label \"TIMING\"", hint);
			// By the timing hint, four checkpoints have been recorded in the session.
			Assert.Equal(4, GameSessionManager.SessionData.CheckpointPerformance.Count);
			Assert.Contains("label \"FINISH\"", Tap("TutorialPopupScreen"));
			Hint();

			RaceTo(Checkpoint.PositionTiming.Perfect);
			Run("key 1");
			Assert.Contains("label \"GOOD TIMING\"", NextHint());
			Tap("TutorialPopupScreen");
			Assert.Contains("label \"KEEP GOING\"", Tap("TutorialPopupScreen"));
			Hint();
			Assert.False(World.Inst.GamePaused);
		}

		[Fact]
		public void TheFirstCheckpointsHintPlaysTheLeftmostCardAlsoWhenStartedFromTheRallyList()
		{
			Start();
			Tutorial.IngameTutorialFinished = Tutorial.MenuTutorialFinished = true;
			OpenRallySelection();
			Assert.Contains("PLAY A PACENOTE", ToTheFirstCheckpoint(Tap("RallySelectionScreen/Panel/AnchorCenter/DraggablePanel/Grid/00/TrackCard")));
			Assert.False(Tutorial.MenuTutorialFinished);

			// Not in its first second.
			Assert.StartsWith(POPUP, Run("key 1"));
			// The blocked key press must record no checkpoint performance at all.
			Assert.Empty(GameSessionManager.SessionData.CheckpointPerformance);

			Run("wait 1");
			string played = Run("key 1");
			Assert.StartsWith("== GamePlayScreen (Active)", played);
			Assert.Contains("label \"PERFECT\"", played);
			CheckPointPerformanceInfo first = GameSessionManager.SessionData.CheckpointPerformance[0];
			Assert.Equal(CardController.CardEvent.CorrectShape, first.CardEvent);
			Assert.Equal(Checkpoint.PositionTiming.Perfect, first.Timing);
			Assert.Contains("WELL DONE", NextHint());
		}

		[Fact]
		public void ContinuingFromTheTutorialRacesResultsEndsTheTutorialForGood()
		{
			Start();
			ToTheFirstCheckpoint(OpenRallySelection());
			// Every popup met on the way is stepped through by a tap and a closed hint, until the
			// results screen is up. The flag must stay unset until Continue is tapped.
			while (!Run("wait 1").StartsWith("== ResultsScreen (Active)"))
			{
				if (NextHint().StartsWith(POPUP))
				{
					Tap("TutorialPopupScreen");
					Hint();
				}
			}
			Assert.False(Tutorial.IngameTutorialFinished);

			Run("wait 15");
			string selection = Tap(CONTINUE);
			Assert.StartsWith(POPUP, selection);
			Assert.Contains("label \"CHOOSE A RALLY\"", selection);
			Assert.Contains("== RallySelectionScreen (Active)", selection);
			Assert.True(Tutorial.IngameTutorialFinished);
			// Continuing must leave Monaco's selected card slot 2 empty (-1).
			Assert.Equal(-1, GameProgressManager.Instance.GetSelectedCards(TrackType.Monaco)[2]);

			Run("quit");
			GameProgressManager.Instance.InitializeDefaults();
			Start();
			Assert.True(Tutorial.IngameTutorialFinished);
			Assert.Contains("== RallySelectionScreen (Active)", OpenRallySelection());
		}
	}
}
