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

		/// <summary>
		/// From the main menu to the track's race, its empty slot's warning accepted.
		/// </summary>
		protected string StartRace(TrackType _track)
		{
			Tap("MainMenuScreen/UIElements/Anchor_C/StartRallyButton");
			Tap("RallySelectionScreen/Panel/AnchorCenter/DraggablePanel/Grid/" + ((int)_track + 1).ToString("00") + "/TrackCard");
			Run("tap UI Root (2D)/TopBar/Animation/AnchorTopRight/BestTimeStart/Extended Button");
			return Tap("MessageScreen/Panel/ButtonConfirm");
		}

		/// <summary>
		/// Runs frames until the car is in the window of the next checkpoint and stays in it the next
		/// frame, then presses the key.
		/// </summary>
		protected string PlayAt(Checkpoint.PositionTiming _timing, string _key)
		{
			Checkpoint next = World.Inst.CardController.NextCheckpoint;
			float last = World.Inst.CarDriveInfo.TrackValues.CurrentCarProgress;
			while (true)
			{
				GameHost.Frames(GameHost.FRAME);
				float now = World.Inst.CarDriveInfo.TrackValues.CurrentCarProgress;
				if (next.CheckRange(now) == _timing && next.CheckRange(2 * now - last) == _timing)
				{
					return Run("key " + _key);
				}
				last = now;
			}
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
