/*
 * Checks the results screen of a Monaco race and the progress it leaves behind: medals, the reward
 * card, XP, achievements and the highscore post. It also calls the underlying rules directly with
 * chosen values: medal times, level ups, the best time and achievement shares. Race either plays
 * the curve card PERFECT at each of ten checkpoints or plays nothing, then waits until the results
 * sequence is done. StartAsPlayer is called first with a start value that sets what the race
 * earns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The results after a race on Monaco started from the rally overview once the tutorial is done,
	/// and the rules they apply, called with values.
	/// </summary>
	public class ResultsTests : Play
	{
		private const string RESULTS = "ResultsScreen/Panel/FixedPartsPanel/";

		private static GameProgressManager Progress
		{
			get { return GameProgressManager.Instance; }
		}

		/// <summary>
		/// The race's time as the results show it.
		/// </summary>
		private static string ShownTime
		{
			// The time is truncated to hundredths of a second, the same way the results screen
			// shows it.
			get { return Format.RaceTimes(Mathf.Floor(GameSessionManager.Instance.RaceTime / 10f) / 100f); }
		}

		/// <summary>
		/// A Monaco race with every checkpoint played PERFECT with the curve card, or with no card
		/// played, run to its results once their sequence has played.
		/// </summary>
		private string Race(bool _perfect)
		{
			StartRace(TrackType.Monaco);
			Run("wait 15");
			// The loop runs only for a perfect race, playing card key "1" ten times, once per
			// checkpoint. Without cards, the race waits 100 seconds instead of 20 to reach the
			// finished results.
			for (int i = 0; i < 10 && _perfect; i++)
			{
				PlayAt(Checkpoint.PositionTiming.Perfect, "1");
			}
			return Run(_perfect ? "wait 20" : "wait 100");
		}

		private static Color CheckpointColor(int _index)
		{
			Transform overview = ScreenManager.Instance.GetScreenInstance("ResultsScreen").transform.Find("Panel/FixedPartsPanel/AnchorTopLeft/CheckpointOverview");
			// Checkpoint sprites are named with two digits, so index 1 looks up CP01 and index 10
			// looks up CP10.
			return overview.Find("CP" + _index.ToString("00")).GetComponent<UISprite>().color;
		}

		[Fact]
		public void AMonacoRacePlayedPerfectWinsGoldWithItsCardAndTheXP()
		{
			StartAsPlayer(0);

			string screen = Race(true);

			Assert.StartsWith("== ResultsScreen (Active)", screen);
			Assert.Contains("sprite flag_monaco\n  label \"MONACO RESULTS\"", screen);
			Assert.Contains("label \"YOUR TIME\"\n  label \"" + ShownTime + "\"\n  label \"BEST TIME\"\n  label \"" + ShownTime + "\"", screen);
			// All three medals are checked, with target times of 1:24, 1:23 and 1:21.
			Assert.Contains("sprite check\n  label \"BRONZE\"\n  label \"1:24.00\"\n  sprite check\n  label \"SILVER\"\n  label \"1:23.00\"\n  sprite check\n  label \"GOLD\"\n  label \"1:21.00\"", screen);
			Assert.Contains("label \"GOLD TIME\"\n  sprite card_background\n  label \"HAIRPIN\"\n  label \"6\"", screen);
			Assert.Contains("label \"LEVEL UP\"\n  sprite card_background\n  label \"S-CURVE\"", screen);
			// Ten PERFECTs with the curve card (worth 2): 10 XP each, 5 more from the third on.
			Assert.Contains("label \"CHECKPOINTS\"\n  label \"2.0\"", screen);
			// That is 10 × 10 XP plus 5 × 8 for the third to the tenth, which gives 140. With
			// nothing earned before, the same total shows as the level 2 figure.
			Assert.Contains("label \"140\"\n  label \"XP\"", screen);
			Assert.Contains("label \"Level 2\"\n  label \"140 XP\"", screen);
			// The highscore posts the track, the player's name (none set) and the time in milliseconds.
			Assert.Matches(@"> www https://www\.racing-portal\.example/json-portlet/api/secure/jsonws/game/send-level-data/data/0 level=0&name=&time=[0-9]{5}\n", screen);
			Assert.All(Enumerable.Range(1, 10), i => Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_PERFECT, CheckpointColor(i)));

			Assert.Equal(new[] { 0, 0, 1 }, new[] { Progress.NumberOfBronzeMedalsWon, Progress.NumberOfSilverMedalsWon, Progress.NumberOfGoldMedalsWon });
			Assert.True(Progress.IsCardUnlocked(8880101));
			AchievementManager achievements = AchievementManager.Instance;
			// A single gold counts as one share in thirteen towards the gold-in-each-race
			// achievement, while the other two achievements are full.
			Assert.Equal(new[] { 1f, 1f / 13f, 1f }, new[] { achievements.GetAchievementPercentage(AchievementType.WinFirstMedal),
				achievements.GetAchievementPercentage(AchievementType.GoldMedalInEachRace), achievements.GetAchievementPercentage(AchievementType.WinRaceWithOnlyPerfectTimings) });
		}

		[Fact]
		public void ARaceWithNoCardPlayedWinsNoMedalAndFromLevelFiveTheRankingBonus()
		{
			StartAsPlayer(1000);

			string screen = Race(false);

			Assert.Contains("label \"YOUR TIME\"\n  label \"" + ShownTime + "\"", screen);
			Assert.Contains("sprite dash\n  label \"BRONZE\"", screen);
			// No medal means no reward card follows any medal time label.
			Assert.DoesNotContain("TIME\"\n  sprite card_background", screen);
			Assert.Contains("label \"9\"\n  label \"XP\"", screen);
			Assert.Equal(Props.CARD_PLAYED_NOTIF_COLOR_WRONG, CheckpointColor(1));
			Assert.Equal(new[] { 0, 0, 0 }, new[] { Progress.NumberOfBronzeMedalsWon, Progress.NumberOfSilverMedalsWon, Progress.NumberOfGoldMedalsWon });
		}

		[Fact]
		public void ARaceEndedBeforeItsFirstCheckpointShowsItsXP()
		{
			StartAsPlayer(1000);
			StartRace(TrackType.Monaco);
			Run("wait 5");
			// The race is ended by hand before any checkpoint is recorded. The results must still
			// show the XP with an empty performance list.
			Assert.Empty(GameSessionManager.SessionData.CheckpointPerformance);

			World.Inst.FinishRace();

			Assert.Contains("label \"9\"\n  label \"XP\"", Run("wait 20"));
		}

		[Fact]
		public void TheExchangeCodeButtonOpensTheCodeScreenOverTheResults()
		{
			StartAsPlayer(0);
			Race(false);

			string screen = Tap(RESULTS + "AnchorBottomRight/ButtonContinueObjects/ButtonFuel");

			Assert.StartsWith("== CodeScreen (Active)", screen);
			Assert.Contains("== ResultsScreen (Active)", screen);
		}

		[Fact]
		public void RestartLoadsTheTrackAgain()
		{
			StartAsPlayer(0);
			Race(false);

			Tap(RESULTS + "AnchorBottomLeft/ButtonRestartObjects/ButtonRestart");

			string screen = Run("wait 5");
			Assert.StartsWith("== GamePlayScreen (Active)", screen);
			Assert.Contains("label \"MONACO\"", screen);
		}

		[Fact]
		public void EachMedalIsWonAtItsTargetTime()
		{
			Start();

			// The target times are inclusive: 84.01 wins nothing (medal 0), while exactly 84 wins
			// bronze.
			Assert.Equal(new[] { (MedalType)0, MedalType.Bronze, MedalType.Silver, MedalType.Gold },
				new[] { 84.01f, 84f, 83f, 81f }.Select(t => Data.Tracks.GetMedal(TrackType.Monaco, t)));
		}

		[Fact]
		public void TheLevelGoesUpAtItsXPAndTheXPStopsAtTheLastLevel()
		{
			Start();
			uint level;

			// From a fresh start, 99 XP is not enough, and 1 more (100 in total) reaches level 2.
			Assert.False(Progress.TryLevelUp(99, out level));
			Assert.True(Progress.TryLevelUp(1, out level));
			Assert.Equal(2u, level);

			Progress.TryLevelUp(8000, out level);
			// The XP stops at 7800 however much is added. Adding more at the cap reports no level
			// up and leaves the XP unchanged.
			Assert.Equal(7800u, Progress.PlayerExp);
			Assert.False(Progress.TryLevelUp(10, out level));
			Assert.Equal(7800u, Progress.PlayerExp);
		}

		[Fact]
		public void AfterAResetOfTheAchievementsALowerShareCountsAgain()
		{
			Start();
			AchievementManager achievements = AchievementManager.Instance;
			achievements.RegisterAchievement(AchievementType.GoldMedalInEachRace, 2f / 13f);

			// After the reset, a lower share than the one registered earlier must be taken as the
			// new value.
			achievements.Reset();
			achievements.RegisterAchievement(AchievementType.GoldMedalInEachRace, 1f / 13f);

			Assert.Equal(1f / 13f, achievements.GetAchievementPercentage(AchievementType.GoldMedalInEachRace));
		}

		[Fact]
		public void ABestTimeIsKeptOnlyWhenBetter()
		{
			Start();

			// A lower time counts as better: 80.5 is kept and a later 82 is refused.
			Assert.True(Progress.TryNewBestTrackTime(TrackType.Monaco, 80.5f));
			Assert.False(Progress.TryNewBestTrackTime(TrackType.Monaco, 82f));
			Assert.Equal(80.5f, Progress.GetTrackBestTimeAchieved(TrackType.Monaco));
		}
	}
}
