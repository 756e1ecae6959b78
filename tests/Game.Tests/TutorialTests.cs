using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tutorial's hints in the menus: each opens in its turn in the tutorial popup, a tap shows
	/// its next message or, once it has been up for a second, closes it.
	/// </summary>
	public class TutorialTests : Play
	{
		private const string POPUP = "== TutorialPopupScreen (Active)";
		private const string SELECT_PACENOTE = "SelectPacenoteScreen/Panel/AnimationUsePacenote/AnchorBottomRight";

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

		/// <summary>
		/// Through the rally selection's and the overview's hints into the pacenote screen's hint.
		/// </summary>
		private void ToThePacenoteHint()
		{
			StartAfterTheTutorialRace();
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
			GameProgressManager.Instance.LastLevelEnteringRSS = (int)GameProgressManager.Instance.CurrentLevel;
			GameProgressManager.Instance.LastRacePlayedIndex = (int)TrackType.Sweden + 1;
			OpenRallySelection();
			string hint = Tap("RallySelectionScreen/Panel/AnchorCenter/DraggablePanel/Grid/02/TrackCard");
			Assert.StartsWith(POPUP + "\n  sprite blank\n  sprite blank\n  label \"NEW SURFACE\"", hint);
			Assert.Contains("label \"A NEW SLOT\"", Tap("TutorialPopupScreen"));
			Assert.True(Tutorial.RallyOverviewSwedenSelectedShown && Tutorial.RallyOverviewSecondCardSlotShown);
		}
	}
}
