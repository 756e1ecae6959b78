/*
 * Drives the main menu and its subscreens through text commands, then checks both the returned
 * screen text and the game's singletons: audio categories, saved progress and the quality level.
 * Restart quits and resets progress to its defaults before starting again. Any value still seen
 * after it must therefore have been saved at the quit and loaded back. Paths are built from the
 * prefix constants below.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : Play
	{
		private const string MENU = "MainMenuScreen/UIElements/";
		private const string OPTIONS = "OptionsScreen/UIElements/Anchor_TL_Layout/";
		private const string CODE = "CodeScreen/Panel/AnchorCenter/";
		private const string RETURN = "UI Root (2D)/TopBar/Animation/AnchorTopLeft/ReturnHeadline/ReturnButton";

		/// <summary>
		/// Types the code into the code screen's input field and taps unlock, returning the screen
		/// text the tap yields. Only the type command is given the SCREENS prefix; the tap path is
		/// passed without it.
		/// </summary>
		private string Unlock(string _code)
		{
			Run("type " + SCREENS + CODE + "Input " + _code);
			return Tap(CODE + "ButtonUnlock");
		}

		private void Restart()
		{
			// The quit must come before the reset, so the progress is written out before
			// InitializeDefaults overwrites it in memory. Start then has to load it back.
			Run("quit");
			GameProgressManager.Instance.InitializeDefaults();
			Start();
		}

		[Fact]
		public void TheSoundButtonSwitchesEffectsAndMusicOffAndOn()
		{
			Start();

			// One tap turns effects and music off together: the SoundFX category goes to 0, the
			// menu music stops and neither progress flag stays set.
			Tap(MENU + "Anchor_BL/SoundButton");
			Assert.Equal(0f, AudioController.GetCategory("SoundFX").Volume);
			Assert.False(AudioController.IsPlaying("Menu"));
			Assert.False(GameProgressManager.Instance.SoundEffectsEnabled || GameProgressManager.Instance.MusicEnabled);

			// The second tap must restore the SoundFX volume to exactly 0.8 and restart the menu
			// music, not just flip the icon.
			string screen = Tap(MENU + "Anchor_BL/SoundButton");
			Assert.Contains("sprite sound_on_icon", screen);
			Assert.Equal(0.8f, AudioController.GetCategory("SoundFX").Volume);
			Assert.True(AudioController.IsPlaying("Menu"));
			Assert.True(GameProgressManager.Instance.SoundEffectsEnabled && GameProgressManager.Instance.MusicEnabled);
		}

		[Fact]
		public void VolumesAndQualityChangedInTheOptionsAreAppliedAndKept()
		{
			Start();
			Tap(MENU + "Anchor_BL/OptionsButton");

			// A drag of -30 along x is expected to land the music slider on 50%. After the restart
			// this is checked as a Music category volume of 0.5.
			Assert.Contains("label \"50%\"", Run("drag " + SCREENS + OPTIONS + "MusicControl/Slider -30 0"));
			Assert.Contains("sprite sound_off_icon", Tap(OPTIONS + "SoundControl/SoundOnOff"));
			Assert.Equal(0f, AudioController.GetCategory("SoundFX").Volume);
			// One tap moves the quality to MEDIUM, which is level index 1 in QualitySettings.
			Assert.Contains("label \"MEDIUM\"", Tap(OPTIONS + "ButtonQualitySettings"));
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Restart();

			// Every value is read back twice after the restart: as a label on the options screen
			// and as the value actually applied.
			string options = Tap(MENU + "Anchor_BL/OptionsButton");
			Assert.Contains("label \"50%\"", options);
			Assert.Contains("sprite sound_off_icon", options);
			Assert.Contains("label \"MEDIUM\"", options);
			Assert.Equal(0.5f, AudioController.GetCategory("Music").Volume);
			Assert.Equal(1, QualitySettings.GetQualityLevel());
		}

		[Fact]
		public void TheLinksOpenTheirPages()
		{
			Start();
			string link = Tap(MENU + "Anchor_C/RallyTheWorld");
			Assert.Contains("> flurry event RALLYTHEWORLD_Link_Click", link);
			Assert.Contains("> open url http://www.game-site.example/", link);
			Assert.Contains("> open url http://www.game-homepage.example/", Run("tap UI Root (2D)/TopBar/Animation/AnchorTopLeft/MainMenuScreenTitle"));

			Tap(MENU + "Anchor_BL/OptionsButton");
			Tap("OptionsScreen/UIElements/Anchor_BL/ButtonLegal");
			Assert.Contains("> open url http://www.flurry.com/user-opt-out.html", Tap("LegalScreen/UIElements/Anchor_C/ButtonDisableFlurry"));
			// Escape on the legal screen goes back one level to the options, not to the main menu.
			Assert.StartsWith("== OptionsScreen (Active)", Run("key escape"));
			Assert.Contains("label \"IMPRINT\"", Tap("OptionsScreen/UIElements/Anchor_BL/ButtonImprint"));
			// Each return tap goes back exactly one screen: imprint to options, then options to
			// the main menu.
			Assert.StartsWith("== OptionsScreen (Active)", Run("tap " + RETURN));
			Assert.StartsWith("== MainMenuScreen (Active)", Run("tap " + RETURN));
		}

		[Fact]
		public void AValidCodeUnlocksItsCardForGood()
		{
			Start();
			Tap(MENU + "Anchor_C/CodeButton");

			// The extra second gives the unlocked card time to show. The event is expected to
			// carry the typed code upper-cased and cut to six characters.
			string screen = Unlock("qtd4ebx") + Run("wait 1");
			Assert.Contains("> flurry event Exchange_Code Code=QTD4EB", screen);
			Assert.Contains("label \"NARROW CURVE\"", screen);
			Assert.True(GameProgressManager.Instance.IsCardUnlocked(99991));
			// The unlock must be part of the saved progress, since the restart wipes everything
			// held only in memory.
			Restart();

			Assert.True(GameProgressManager.Instance.IsCardUnlocked(99991));
		}

		[Fact]
		public void AnEmptyFieldAWrongCodeAndAUsedCodeEachShowTheirMessage()
		{
			Start();
			Tap(MENU + "Anchor_C/CodeButton");

			// An empty field gets the same message as a wrong code.
			Assert.Contains("label \"This code is not valid.\"", Tap(CODE + "ButtonUnlock"));
			Assert.Contains("label \"This code is not valid.\"", Unlock("AAAAAA"));
			// The first use succeeds. After a second's wait, the same code must give the
			// already-unlocked message rather than the invalid one.
			Unlock("LZTJ5W");
			Run("wait 1");
			Assert.Contains("label \"This pacenote is already unlocked.\"", Unlock("LZTJ5W"));
			Assert.StartsWith("== MainMenuScreen (Active)", Run("key escape"));
		}

		[Fact]
		public void TheStatisticsShowTheSavedProgress()
		{
			Start();
			// The values are set straight on progress before the screen opens, so the screen has
			// to read them when it opens. 12.5 km is shown as "12.50", and the card count is 4 out
			// of every card in the database.
			GameProgressManager.Instance.NumberOfRalliesRaced = 3;
			GameProgressManager.Instance.TotalKilometers = 12.5f;

			string screen = Run("tap UI Root (2D)/TopBar/Animation/AnchorTopRight/PlayerProgressBar/StatisticsButton");
			Assert.StartsWith("== StatisticsScreen (Active)", screen);
			Assert.Contains("label \"4/" + Data.CardsDatabase.Cards.Length + "\"", screen);
			Assert.Contains("label \"3\"", screen);
			Assert.Contains("label \"12.50\"", screen);
			Assert.StartsWith("== MainMenuScreen (Active)", Tap("StatisticsScreen/UIElements/CloseScreenButton"));
		}

		[Fact]
		public void AScreensOnlyButtonCanBeTakenOffIt()
		{
			Start();
			Run("tap UI Root (2D)/TopBar/Animation/AnchorTopRight/PlayerProgressBar/StatisticsButton");
			ScreenBase statistics = ScreenManager.Instance.GetScreenInstance("StatisticsScreen");

			// Removing the button through the screen's own RemoveUiObject must also drop it from
			// the rendered text by the next frames.
			statistics.RemoveUiObject(statistics.transform.Find("UIElements/CloseScreenButton"));

			Assert.DoesNotContain("CloseScreenButton", Run("wait 0.1"));
		}

		[Fact]
		public void ACanceledQuitQuestionDoesNotQuitOnALaterMessage()
		{
			Start();
			// Escape opens the quit question, and cancelling it must drop the pending quit.
			// Confirming an unrelated message afterwards must then not quit.
			Run("key escape");
			Tap("MessageScreen/Panel/ButtonCancel");

			((MessageScreen)ScreenManager.Instance.OpenScreen("MessageScreen")).Init("MENU_RALLYOVERVIEW_PICKSTANDARDCARD");
			Run("wait 1");
			Tap("MessageScreen/Panel/ButtonConfirm");

			Assert.False(PlayerLoop.QuitRequested);
		}
	}
}
