using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test plays the game through the host, with a data folder of its own.
	/// </summary>
	public abstract class Play : IDisposable
	{
		protected const string SCREENS = "UI Root (2D)/ScreenManager/";
		protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "rally-tests-" + Guid.NewGuid().ToString("N"));

		protected Play()
		{
			Environment.SetEnvironmentVariable("RALLY_DATA_PATH", DataFolder);
		}

		protected string Start()
		{
			return GameHost.Start();
		}

		/// <summary>
		/// A player with the XP given who has finished the tutorial and seen its one-time hints.
		/// </summary>
		protected void StartAsPlayer(uint _xp)
		{
			Start();
			GameProgressManager progress = GameProgressManager.Instance;
			TutorialProgress tutorial = progress.CurrentTutorialProgress;
			tutorial.IngameTutorialFinished = tutorial.MenuTutorialFinished = true;
			tutorial.RallyOverviewSwedenSelectedShown = tutorial.RallyOverviewSecondCardSlotShown = true;
			uint level;
			progress.TryLevelUp(_xp, out level);
			progress.LastLevelEnteringRSS = progress.LastLevelEnteringROS = (int)progress.CurrentLevel;
		}

		protected string Run(string _command)
		{
			return GameHost.Run(_command);
		}

		protected string Tap(string _path)
		{
			return GameHost.Run("tap " + SCREENS + _path);
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			Directory.Delete(DataFolder, true);
		}
	}
}
