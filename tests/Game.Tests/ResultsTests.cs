using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The results after a race, driven from what the race hands over: a GameSessionManager with the
	/// race's session data, then RaceFinished, as the race scene does at the finish.
	/// </summary>
	public class ResultsTests : Play
	{
		private const string RESULTS = "ResultsScreen/Panel/FixedPartsPanel/";
		private const string CONTINUE = RESULTS + "AnchorBottomRight/ButtonContinueObjects/ButtonContinue";

		private static GameProgressManager Progress
		{
			get { return GameProgressManager.Instance; }
		}

		/// <summary>
		/// Finishes a race on the track in the given time with one checkpoint per timing (the XP
		/// spread over them) and returns the results once their sequence has played.
		/// </summary>
		private string Finish(TrackType _track, float _seconds, float _xp, params Checkpoint.PositionTiming[] _timings)
		{
			new GameObject("GameSessionManager").AddComponent<GameSessionManager>();
			GameSessionManager.InitGameSession(GameSessionManager.GameplayState.Race, _track);
			GameSessionManager.SessionData.SessionDuration = _seconds * 1000f;
			GameSessionManager.SessionData.GainedXP = _xp;
			foreach (Checkpoint.PositionTiming timing in _timings)
			{
				GameSessionManager.SessionData.CheckpointPerformance.Add(new CheckPointPerformanceInfo
				{
					CardValue = 80,
					CardEvent = timing == Checkpoint.PositionTiming.Outside ? CardController.CardEvent.NonPlayed : CardController.CardEvent.CorrectShape,
					Timing = timing,
					XPValue = _xp / _timings.Length
				});
			}
			GameSessionManager.Instance.RaceFinished();
			return Run("wait 15");
		}

		private string Finish(float _seconds, float _xp)
		{
			return Finish(TrackType.Monaco, _seconds, _xp, Checkpoint.PositionTiming.Perfect);
		}

		private void Continue()
		{
			Tap(CONTINUE);
		}

		[Fact]
		public void TheResultsShowTimeMedalsCheckpointsProgressAndCardsWon()
		{
			Start();

			string screen = Finish(TrackType.Monaco, 82.5f, 15, Checkpoint.PositionTiming.Perfect,
				Checkpoint.PositionTiming.Good, Checkpoint.PositionTiming.VeryGood, Checkpoint.PositionTiming.Outside);

			Assert.StartsWith("== ResultsScreen (Active)", screen);
			Assert.Contains("sprite flag_monaco\n  label \"MONACO RESULTS\"", screen);
			Assert.Contains("label \"80.0\"", screen);
			Assert.Contains("label \"15\"\n  label \"XP\"", screen);
			Assert.Contains("label \"YOUR TIME\"\n  label \"1:22.50\"\n  label \"BEST TIME\"\n  label \"1:22.50\"", screen);
			Assert.Contains("sprite check\n  label \"BRONZE\"\n  label \"1:24.00\"\n  sprite check\n  label \"SILVER\"\n  label \"1:23.00\"\n  sprite dash\n  label \"GOLD\"", screen);
			Assert.Contains("label \"Level 1\"\n  label \"15 XP\"", screen);
			Assert.Contains("label \"BRONZE TIME\"\n  sprite card_background\n  label \"HAIRPIN\"", screen);
			Assert.Contains("label \"SILVER TIME\"\n  sprite card_background\n  label \"JUMP\"", screen);
			Assert.Contains("> www https://www.racing-portal.example/json-portlet/api/secure/jsonws/game/send-level-data/data/0\n", screen);
			Assert.Contains("button " + SCREENS + CONTINUE + "\n", screen);
			Assert.DoesNotContain("LEADERBOARD", screen);

			// Each checkpoint of the race is shown in the colour of its timing; the others stay hidden.
			Transform overview = ScreenManager.Instance.GetScreenInstance("ResultsScreen").transform.Find("Panel/FixedPartsPanel/AnchorTopLeft/CheckpointOverview");
			Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_PERFECT, overview.Find("CP01").GetComponent<UISprite>().color);
			Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_BAD, overview.Find("CP02").GetComponent<UISprite>().color);
			Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_GOOD, overview.Find("CP03").GetComponent<UISprite>().color);
			Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_WRONG, overview.Find("CP04").GetComponent<UISprite>().color);
			Assert.True(overview.Find("CP04").gameObject.active);
			Assert.False(overview.Find("CP05").gameObject.active);
		}

		[Fact]
		public void TheExchangeCodeButtonOpensTheCodeScreenOverTheResults()
		{
			Start();
			Finish(90f, 10);

			string screen = Tap(RESULTS + "AnchorBottomRight/ButtonContinueObjects/ButtonFuel");

			Assert.StartsWith("== CodeScreen (Active)", screen);
			Assert.Contains("== ResultsScreen (Active)", screen);
		}

		[Fact]
		public void RestartLoadsTheTrackAgain()
		{
			Start();
			Finish(90f, 10);

			Tap(RESULTS + "AnchorBottomLeft/ButtonRestartObjects/ButtonRestart");

			string screen = Run("wait 5");
			Assert.StartsWith("== GamePlayScreen (Active)", screen);
			Assert.Contains("label \"MONACO\"", screen);
		}

		[Fact]
		public void EachMedalIsWonAtItsTargetTimeWithItsCard()
		{
			Start();

			string none = Finish(84.01f, 10);
			Assert.Contains("sprite dash\n  label \"BRONZE\"", none);
			Assert.DoesNotContain("TIME\"\n  sprite card_background", none);
			Assert.StartsWith("== MainMenuScreen (Active)", Tap(CONTINUE));

			Assert.Contains("label \"BRONZE TIME\"", Finish(84f, 10));
			Continue();
			string silver = Finish(83f, 10);
			Assert.Contains("label \"SILVER TIME\"", silver);
			Assert.DoesNotContain("label \"BRONZE TIME\"", silver);
			Continue();
			string gold = Finish(81f, 10);
			Assert.Contains("label \"GOLD TIME\"\n  sprite card_background\n  label \"HAIRPIN\"", gold);
			Assert.Contains("sprite check\n  label \"GOLD\"", gold);

			Assert.True(Progress.IsCardUnlocked(8880103) && Progress.IsCardUnlocked(8880102) && Progress.IsCardUnlocked(8880101));
			Assert.Equal(new[] { 1, 1, 1 }, new[] { Progress.NumberOfBronzeMedalsWon, Progress.NumberOfSilverMedalsWon, Progress.NumberOfGoldMedalsWon });
			Assert.Equal(1f / 13f, AchievementManager.Instance.GetAchievementPercentage(AchievementType.GoldMedalInEachRace));
		}

		[Fact]
		public void ABestTimeIsKeptOnlyWhenBetterWhileEveryRaceIsCounted()
		{
			Start();
			Finish(80.5f, 10);
			Continue();

			string slower = Finish(82f, 10);

			Assert.Contains("label \"YOUR TIME\"\n  label \"1:22.00\"\n  label \"BEST TIME\"\n  label \"1:20.50\"", slower);
			Assert.DoesNotContain("TIME\"\n  sprite card_background", slower);
			Assert.Equal(80.5f, Progress.GetTrackBestTimeAchieved(TrackType.Monaco));
			Assert.Equal(2, Progress.NumberOfRalliesRaced);
			Assert.Equal(new[] { 0, 1, 1 }, new[] { Progress.NumberOfBronzeMedalsWon, Progress.NumberOfSilverMedalsWon, Progress.NumberOfGoldMedalsWon });
		}

		[Fact]
		public void ALevelUpWinsTheLevelCardAndTheHundredXPCard()
		{
			Start();
			uint level;
			Progress.TryLevelUp(90, out level);

			string screen = Finish(90f, 20);

			Assert.Contains("label \"Level 2\"\n  label \"110 XP\"", screen);
			Assert.Contains("label \"LEVEL UP\"\n  sprite card_background", screen);
			Assert.Contains("label \"100 XP\"\n  sprite card_background", screen);
			Assert.True(Progress.IsCardUnlocked(20002));
			Assert.True(Progress.IsCardUnlocked(3001));
			Assert.False(Progress.IsCardUnlocked(3002));
		}

		[Fact]
		public void TheRankingBonusStartsAtLevelFiveAndTheXPIsCapped()
		{
			Start();
			uint level;
			Progress.TryLevelUp(300, out level);

			Assert.Contains("label \"15\"\n  label \"XP\"", Finish(90f, 15));
			Assert.Equal(315u, Progress.PlayerExp);
			Continue();

			Progress.TryLevelUp(1000 - 315, out level);
			Assert.Contains("label \"24\"\n  label \"XP\"", Finish(90f, 15));
			Assert.Equal(1024u, Progress.PlayerExp);
			Continue();

			Progress.TryLevelUp(7790 - 1024, out level);
			string capped = Finish(90f, 150);
			Assert.Contains("label \"200\"\n  label \"XP\"", capped);
			Assert.Contains("label \"Level 13\"\n  label \"7800 XP\"", capped);
			Assert.Equal(7800u, Progress.PlayerExp);
		}

		[Fact]
		public void TheTutorialRaceIsCappedAtNinetyXPAndContinueEndsTheTutorial()
		{
			Start();
			Tap("MainMenuScreen/UIElements/Anchor_C/StartRallyButton");
			Run("wait 12");
			Assert.True(TutorialManager.Instance.IngameTutorialInProgress && GameSessionManager.Instance.IsRacing);
			GameSessionManager.SessionData.SessionDuration = 90000;
			GameSessionManager.SessionData.GainedXP = 120;
			GameSessionManager.SessionData.CheckpointPerformance.Add(new CheckPointPerformanceInfo { XPValue = 120 });

			GameSessionManager.Instance.RaceFinished();
			Assert.Contains("label \"90\"\n  label \"XP\"", Run("wait 15"));
			Assert.Contains("== RallySelectionScreen (Active)", Tap(CONTINUE));

			Assert.Equal(90u, Progress.PlayerExp);
			Assert.True(Progress.CurrentTutorialProgress.IngameTutorialFinished);
			Assert.False(TutorialManager.Instance.IngameTutorialInProgress);
			Assert.Equal(-1, Progress.GetSelectedCards(TrackType.Monaco)[2]);
		}

		[Fact]
		public void TheRaceRegistersItsAchievements()
		{
			Start();

			Finish(83f, 10);

			Assert.Equal(1f, AchievementManager.Instance.GetAchievementPercentage(AchievementType.FinishFirstRace));
			Assert.Equal(1f, AchievementManager.Instance.GetAchievementPercentage(AchievementType.WinFirstMedal));
			Assert.Equal(1f, AchievementManager.Instance.GetAchievementPercentage(AchievementType.WinRaceWithOnlyPerfectTimings));
			Assert.Equal((float)Progress.GetUnlockedCardIds().Length / Data.CardsDatabase.Cards.Length,
				AchievementManager.Instance.GetAchievementPercentage(AchievementType.AllPacenotes));
			Assert.Equal(10f / 1500f, AchievementManager.Instance.GetAchievementPercentage(AchievementType.UnlockAllCardSlots));
		}

		[Fact]
		public void TheProgressIsSavedEncryptedWithTheGamesKeyAndLoadedAtTheNextStart()
		{
			Start();
			uint level;
			Progress.TryLevelUp(90, out level);
			Finish(82.5f, 20);
			Continue();
			Run("quit");

			byte[] file = File.ReadAllBytes(Path.Combine(DataFolder, GameProgressManager.FILE_NAME));
			Assert.DoesNotContain("mPlayerExp", Encoding.ASCII.GetString(file));
			using (Aes aes = Aes.Create())
			{
				aes.Key = new byte[32];
				aes.IV = new byte[16];
				Assert.Contains("mPlayerExp", Encoding.ASCII.GetString(aes.DecryptCbc(file, aes.IV)));
			}
			Progress.InitializeDefaults();

			string screen = Start();

			Assert.Contains("label \"Level 2\"\n  label \"110 XP\"", screen);
			Assert.Equal(82.5f, Progress.GetTrackBestTimeAchieved(TrackType.Monaco));
			Assert.Equal(1, Progress.NumberOfRalliesRaced);
			Assert.Equal(1, Progress.NumberOfSilverMedalsWon);
			Assert.True(Progress.IsCardUnlocked(8880102) && Progress.IsCardUnlocked(20002));
			Assert.Equal(1f, AchievementManager.Instance.GetAchievementPercentage(AchievementType.FinishFirstRace));
		}

		[Fact]
		public void TheProgressIsSavedWhenTheGameGoesToTheBackground()
		{
			Start();
			Finish(82.5f, 20);

			PlayerLoop.Pause(true);
			Progress.InitializeDefaults();
			Progress.Load();

			Assert.Equal(82.5f, Progress.GetTrackBestTimeAchieved(TrackType.Monaco));
		}
	}
}
