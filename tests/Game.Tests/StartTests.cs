/*
 * Checks the first start into the main menu, and that progress is saved both at a quit and when
 * the game goes to the background. Each save test resets progress to its defaults after the save,
 * so only a reload from the saved file can bring back the 250 XP.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class StartTests : Play
	{
		[Fact]
		public void TheStartReachesTheMainMenuWithTheTopBar()
		{
			string screen = Start();

			Assert.StartsWith("== MainMenuScreen (Active)", screen);
			Assert.Contains("label \"EXCHANGE CODE\"", screen);
			Assert.Contains("== TopBar", screen);
			Assert.Contains("label \"Level 1\"", screen);
			Assert.Contains("label \"0 XP\"", screen);
		}

		[Fact]
		public void ProgressSavedAtQuitIsLoadedAtTheNextStart()
		{
			Start();
			uint level;
			GameProgressManager.Instance.TryLevelUp(250, out level);
			Run("quit");
			// The quit must have written the progress file into the data folder.
			Assert.True(File.Exists(Path.Combine(DataFolder, GameProgressManager.FILE_NAME)));
			GameProgressManager.Instance.InitializeDefaults();

			string screen = Start();

			Assert.Contains("label \"250 XP\"", screen);
		}

		[Fact]
		public void ProgressIsSavedWhenTheGameGoesToTheBackground()
		{
			Start();
			uint level;
			GameProgressManager.Instance.TryLevelUp(250, out level);

			// Pausing stands for going to the background. The save must happen then, because the
			// reset and Load that follow read only the file.
			UnityEngine.PlayerLoop.Pause(true);
			GameProgressManager.Instance.InitializeDefaults();
			GameProgressManager.Instance.Load();

			Assert.Equal(250u, GameProgressManager.Instance.PlayerExp);
		}

		[Fact]
		public void TheBackKeyOnTheMainMenuAsksToQuitAndConfirmingQuits()
		{
			Start();

			string question = Run("key escape");
			Assert.StartsWith("== MessageScreen (Active)", question);
			Assert.Contains("label \"Do you really want to quit the game?\"", question);

			string end = Tap("MessageScreen/Panel/ButtonConfirm");
			// Confirming must both request the quit and end the analytics session, and progress is
			// saved on that path as well.
			Assert.Contains("> quit", end);
			Assert.Contains("> flurry session end", end);
			Assert.True(UnityEngine.PlayerLoop.QuitRequested);
			Assert.True(File.Exists(Path.Combine(DataFolder, GameProgressManager.FILE_NAME)));
		}
	}
}
