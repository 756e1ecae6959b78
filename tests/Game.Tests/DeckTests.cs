/*
 * Drives the rally-selection, rally-overview and pacenote-selection screens through the Play
 * base's Tap and Run helpers. Each helper returns a text dump of the active screen, headed "==
 * Name (Active)". Every test calls StartAsPlayer first and then walks the screens in order: main
 * menu, track strip, overview, pacenote selection, help. Some tests seed progress before opening a
 * screen (a best time, an unlocked card, a card in a slot) because the screen reads that state
 * when it opens. The asserts check the dump, the saved deck from GameProgressManager and scene
 * objects such as the map camera and checkpoint renderers.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Choosing a rally and building its deck: the track strip, the rally overview, the pacenote
	/// selection and the top bar's start.
	/// </summary>
	public class DeckTests : Play
	{
		/// <summary>
		/// These paths are relative to the screen root and can be passed to Tap as they are. Raw
		/// Run commands such as drag and drop need "UI Root (2D)/ScreenManager/" in front, as the
		/// strip drag and the slot drops show.
		/// </summary>
		private const string STRIP = "RallySelectionScreen/Panel/AnchorCenter/";
		private const string SLOTS = "RallyOverviewScreen/Panel/AnchorBottom/BottomCards/AnimationCard";
		private const string PACENOTES = "SelectPacenoteScreen/";
		/// <summary>
		/// A card index is appended to this prefix, so CARDS + 1 names the grid item ending
		/// "000000001".
		/// </summary>
		private const string CARDS = PACENOTES + "AnimationCards/AnchorCenter/DraggablePanel/Grid/00000000";
		/// <summary>
		/// This already carries the tap verb and the full UI Root path, so it goes to Run rather
		/// than Tap.
		/// </summary>
		private const string START = "tap UI Root (2D)/TopBar/Animation/AnchorTopRight/BestTimeStart/Extended Button";
		private const string CONFIRM = "MessageScreen/Panel/ButtonConfirm";
		/// <summary>
		/// A checkpoint index follows the trailing space, as in MAP + "3". These are map objects
		/// under GameCore, not screen nodes.
		/// </summary>
		private const string MAP = "GameCore/GUIBackgroundObjects/Checkpoints/Checkpoint ";

		private string OpenRallySelection()
		{
			return Tap("MainMenuScreen/UIElements/Anchor_C/StartRallyButton");
		}

		private string OpenTrack(TrackType _track)
		{
			// Grid items are named by the track's enum value plus one, in two digits, so a track
			// whose value is 1 opens "02/TrackCard".
			return Tap(STRIP + "DraggablePanel/Grid/" + ((int)_track + 1).ToString("00") + "/TrackCard");
		}

		/// <summary>
		/// What the screen shows of slot N of the rally overview.
		/// </summary>
		private static string Slot(string _screen, int _n)
		{
			// The dump marks slot N with "AnimationCardN/N" and a newline; for N = 3 the marker is
			// "AnimationCard3/3\n".
			string start = "AnimationCard" + _n + "/" + _n + "\n";
			string slot = _screen.Substring(_screen.IndexOf(start) + start.Length);
			// The slot's text runs up to the first "button" after the marker; if none follows,
			// IndexOf gives -1 and Substring throws.
			return slot.Substring(0, slot.IndexOf("button"));
		}

		private static int[] Deck(TrackType _track)
		{
			return GameProgressManager.Instance.GetSelectedCards(_track);
		}

		[Fact]
		public void TheStripMovesByArrowsAndDragAndShowsEachTracksTimes()
		{
			StartAsPlayer(0);
			// A best of 82.5 seconds shows as 1:22.50. Against the limits 1:24.00, 1:23.00 and
			// 1:21.00 it earns checks for bronze and silver and a dash for gold.
			GameProgressManager.Instance.TryNewBestTrackTime(TrackType.Monaco, 82.5f);
			string strip = OpenRallySelection();

			Assert.StartsWith("== RallySelectionScreen (Active)", strip);
			Assert.Contains("label \"Tutorial\"", strip);
			Assert.Contains("label \"Monaco\"\n  label \"BEST TIME\"\n  label \"1:22.50\"", strip);
			Assert.Contains("label \"BRONZE\"\n  label \"1:24.00\"\n  sprite check\n  label \"SILVER\"\n  label \"1:23.00\"\n  sprite check\n  label \"GOLD\"\n  label \"1:21.00\"\n  sprite dash", strip);
			Assert.Contains("label \"Sweden\"\n  label \"UNLOCKED AT LEVEL 2\"", strip);
			Assert.DoesNotContain("Mexico", strip);

			// Mexico only comes into view after the right arrow shifts the strip, and Tutorial
			// then leaves it.
			strip = Tap(STRIP + "FixedPartsPanel/AnimatorRight/AnchorRight/ButtonRight");
			Assert.DoesNotContain("Tutorial", strip);
			Assert.Contains("label \"Mexico\"\n  label \"UNLOCKED AT LEVEL 3\"", strip);

			// A 300-pixel drag to the left takes Monaco out of view and brings Portugal in.
			strip = Run("drag UI Root (2D)/ScreenManager/" + STRIP + "ScrollAreaCollider -300 0");
			Assert.DoesNotContain("Monaco", strip);
			Assert.Contains("label \"Portugal\"", strip);

			// Held off centre, the strip centres its nearest card at once.
			UIExtCenterScrolling centring = ScreenManager.Instance.GetScreenInstance("RallySelectionScreen").GetComponentInChildren<UIExtCenterScrolling>();
			UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(centring.gameObject);
			panel.MoveRelative(new Vector3(-120f, 0f, 0f));
			centring.RecenterInstantly();
			// The clip range offsets the panel's local position to give the view centre in the
			// parent's space. TransformPoint moves it to world space, where its x must match the
			// centred card's to three decimals.
			Vector3 centre = panel.transform.localPosition + new Vector3(panel.panel.clipRange.x, panel.panel.clipRange.y, 0f);
			Assert.Equal(panel.transform.parent.TransformPoint(centre).x, centring.centeredObject.transform.position.x, 3);
		}

		[Fact]
		public void ALockedTrackIsRefusedAndAnUnlockedOneOpensItsOverview()
		{
			StartAsPlayer(150);
			OpenRallySelection();

			// At this start Mexico is still locked, so the tap leaves the strip active.
			Assert.StartsWith("== RallySelectionScreen (Active)", OpenTrack(TrackType.Mexico));

			string overview = OpenTrack(TrackType.Sweden);
			Assert.StartsWith("== RallyOverviewScreen (Active)", overview);
			Assert.Contains("label \"RALLY OVERVIEW SWEDEN\"", overview);
			Assert.Contains("label \"Snow & Gravel\"\n  label \"Section 1\"\n  sprite turn_w_yellow\n  sprite surface_snow", overview);
			Assert.Contains("label \"SELECT\"", overview);
			Assert.Contains("label \"LOCKED 4\"", overview);
			Assert.Contains("label \"LOCKED 6\"", overview);

			// The right arrow steps the overview from Section 1 to Section 2.
			Assert.Contains("label \"Section 2\"", Tap("RallyOverviewScreen/Panel/AnimationLeft/AnchorLeft/ButtonNextCheckpointRight"));
			Tap("RallyOverviewScreen/Panel/AnimationRight/AnchorRight/FilterU");
			RallyOverviewScreen screen = RallyOverviewScreen.Instance;
			foreach (CheckpointInfo checkpoint in TrackCheckpointData.TRACK_CHECKPOINT_DATA[TrackType.Sweden].Checkpoints)
			{
				Color color = GameObject.Find("GUIBackgroundObjects/Checkpoints/Checkpoint " + checkpoint.Index).renderer.material.color;
				// With the U filter on, checkpoint 2 (the section the arrow picked) takes the
				// selected colour, other U-shaped curves the filter colour and every other
				// checkpoint the inactive colour. Assert.Equal uses Color.Equals, which compares
				// components exactly.
				Color expected = checkpoint.Index == 2 ? screen.mSelectedColor : checkpoint.Shape == CardShape.UShapedCurve ? screen.mFilterColor : screen.mInactiveColor;
				Assert.Equal(expected, color);
			}

			Assert.StartsWith("== RallySelectionScreen (Active)", Run("tap UI Root (2D)/TopBar/Animation/AnchorTopLeft/ReturnHeadline/ReturnButton"));
			// Reopening the same track starts again at Section 1.
			Assert.Contains("label \"Section 1\"", OpenTrack(TrackType.Sweden));
			// Only the open track's start and finish banners are on the map.
			Assert.Equal(2, GameObject.Find("GUIBackgroundObjects/Banners").transform.childCount);
		}

		[Fact]
		public void AfterANewTracksCelebrationASecondTrackTapIsLockedOut()
		{
			StartAsPlayer(150);
			GameProgressManager.Instance.LastLevelEnteringRSS = 1;
			OpenRallySelection();
			Run("wait 3");

			// Two taps a frame apart, while the screen leaves for the first track.
			RallySelectionScreen strip = RallySelectionScreen.Instance;
			strip.OnTrackButtonClicked(GameObject.Find(SCREENS + STRIP + "DraggablePanel/Grid/02/TrackCard"));
			// The host runs FRAME * 2 between the two calls, so the second tap comes while the
			// screen is already leaving.
			Host.GameHost.Frames(Host.GameHost.FRAME * 2);
			strip.OnTrackButtonClicked(GameObject.Find(SCREENS + STRIP + "DraggablePanel/Grid/01/TrackCard"));
			// One second later the overview shows Sweden, the track of the first tap on grid 02,
			// so the tap on grid 01 had no effect.
			Assert.Contains("label \"RALLY OVERVIEW SWEDEN\"", Run("wait 1"));
		}

		private static Camera MapCamera
		{
			get { return GameObject.Find("GUIBackgroundObjects/BackgroundCamera").GetComponent<Camera>(); }
		}

		[Fact]
		public void TheMapSelectsATappedCheckpointPansWithTheFingerAndZoomsWithinItsBounds()
		{
			StartAsPlayer(150);
			OpenRallySelection();
			OpenTrack(TrackType.Monaco);

			Assert.Contains("label \"Section 3\"", Run("tap " + MAP + "3"));
			Run("wait 1");
			Vector3 before = MapCamera.transform.position;
			// Monaco's map is mirrored: a finger moving left moves the camera to lower x, as far as
			// the finger moved on the ground (60 of 640 pixels at a height of 2 * 1525).
			Assert.Contains("label \"Section 3\"", Run("drag " + MAP + "3 -60 0"));
			Assert.Equal(before.x - 60f * 2f * 1525f / 640f, MapCamera.transform.position.x, 1);

			// Each pinch unit changes the size by three. A pinch of 100 takes 300 off 1525, giving
			// 1225, and -80 adds 240. A pinch of 400 would take 1200 off 1465, leaving 265, but
			// the assert expects the size to stop at 550.
			Run("pinch " + MAP + "3 100");
			Assert.Equal(1525f - 300f, MapCamera.orthographicSize);
			Run("pinch " + MAP + "3 -80");
			Assert.Equal(1225f + 240f, MapCamera.orthographicSize);
			Run("pinch " + MAP + "3 400");
			Assert.Equal(550f, MapCamera.orthographicSize);
		}

		[Fact]
		public void AButtonTappedOverTheMapSelectsNoCheckpoint()
		{
			StartAsPlayer(150);
			OpenRallySelection();
			OpenTrack(TrackType.Monaco);
			const string LEFT = "RallyOverviewScreen/Panel/AnimationLeft/AnchorLeft/ButtonNextCheckpointLeft";
			// The left arrow's screen point (UI camera) minus checkpoint 2's screen point (map
			// camera) is the drag offset that ends the finger on the button.
			Vector3 button = NGUITools.FindCameraForLayer(Host.MenuScene.UI_LAYER).WorldToScreenPoint(GameObject.Find(SCREENS + LEFT).transform.position);
			Vector3 checkpoint = MapCamera.WorldToScreenPoint(GameObject.Find(MAP + "2").transform.position);
			// Invariant formatting writes the offsets with a period as decimal separator whatever
			// the current culture.
			Run(FormattableString.Invariant($"drag {MAP}2 {button.x - checkpoint.x} {button.y - checkpoint.y}"));

			// The left arrow on the first section does nothing, and the checkpoint under it is not tapped.
			Assert.Contains("label \"Section 1\"", Tap(LEFT));
		}

		[Fact]
		public void APacenoteChosenWithTheFiltersGoesIntoTheTappedSlot()
		{
			StartAsPlayer(150);
			OpenRallySelection();
			OpenTrack(TrackType.Sweden);

			// Tapping slot 3 opens the selection with its filters preset: the yellow W turn, snow
			// surface and the checked box, so HAIRPIN is hidden until FilterW is tapped.
			string pacenotes = Tap(SLOTS + "3/3");
			Assert.StartsWith("== SelectPacenoteScreen (Active)", pacenotes);
			Assert.Contains("sprite turn_w_yellow", pacenotes);
			Assert.Contains("sprite filter_snow_on", pacenotes);
			Assert.Contains("sprite checkbox_checked", pacenotes);
			Assert.DoesNotContain("HAIRPIN", pacenotes);

			pacenotes = Tap(PACENOTES + "Panel/ShapeFilters/FilterW");
			Assert.Contains("label \"HAIRPIN\"", pacenotes);
			Assert.Contains("label \"NARROW CURVE\"", pacenotes);
			Assert.DoesNotContain("STRAIGHT", pacenotes);
			// Card 1 offers USE PACENOTE until FilterH hides it. Tapping FilterH again restores
			// the list, and card 0 is chosen.
			Assert.Contains("USE PACENOTE", Tap(CARDS + "1"));
			Assert.DoesNotContain("USE PACENOTE", Tap(PACENOTES + "Panel/ShapeFilters/FilterH"));
			Tap(PACENOTES + "Panel/ShapeFilters/FilterH");
			Tap(CARDS + "0");

			string overview = Tap(PACENOTES + "Panel/AnimationUsePacenote/AnchorBottomRight");
			Assert.StartsWith("== RallyOverviewScreen (Active)", overview);
			Assert.Contains("sprite turn_u_normal_cut", overview);
			// Slot 3 is index 2 of the deck, so the chosen card 1001 lands there.
			Assert.Equal(1001, Deck(TrackType.Sweden)[2]);
		}

		[Fact]
		public void APacenoteIsRefusedAboveTheLevelWhenNotSpecialAndWhenInAnotherSlot()
		{
			StartAsPlayer(150);
			GameProgressManager.Instance.SetCardUnlocked(99913);
			Deck(TrackType.Sweden);
			// Card 1001 is put at index 2 (slot 3) before the screens open, and card 99913 is
			// unlocked. This setup is what the asserts below rely on.
			GameProgressManager.Instance.SelectCard(TrackType.Sweden, 1001, 2);
			OpenRallySelection();
			OpenTrack(TrackType.Sweden);
			Tap(SLOTS + "4/4");
			Tap(PACENOTES + "Panel/ShapeFilters/FilterW");
			Tap(PACENOTES + "Panel/ShowOnlyFilter/CheckOnly");

			string[] refusals =
			{
				"Your level is too low for this pacenote.",
				"This pacenote is already placed in another slot.",
				"Only special pacenotes can be placed in this slot."
			};
			// Card cards[i] must get refusals[i]: card 0 the level message, card 1 the other-slot
			// message and card 3 the special-slot message. CONFIRM must then return to the
			// selection each time.
			int[] cards = { 0, 1, 3 };
			for (int i = 0; i < 3; i++)
			{
				Tap(CARDS + cards[i]);
				string message = Tap(PACENOTES + "Panel/AnimationUsePacenote/AnchorBottomRight");
				Assert.StartsWith("== MessageScreen (Active)", message);
				Assert.Contains(refusals[i], message);
				Assert.StartsWith("== SelectPacenoteScreen (Active)", Tap(CONFIRM));
			}
			// After the three refusals, slot 4 (index 3) is still empty (-1) and the first three
			// slots keep the deck seeded above.
			Assert.Equal(new[] { 1003, 1002, 1001, -1 }, Deck(TrackType.Sweden)[..4]);
		}

		[Fact]
		public void GetMoreOpensTheCodeScreenAndHelpTheSelectedCardsTutorial()
		{
			StartAsPlayer(0);
			OpenRallySelection();
			OpenTrack(TrackType.Monaco);
			Tap(SLOTS + "3/3");

			Assert.StartsWith("== CodeScreen (Active)", Tap(PACENOTES + "Panel/AnchorBottomLeft/ButtonGetMore"));
			Assert.StartsWith("== SelectPacenoteScreen (Active)", Tap("CodeScreen/Panel/AnchorCenter/ButtonClose"));

			Tap(PACENOTES + "Panel/ShapeFilters/FilterW");
			Tap(CARDS + "0");
			string help = Tap(PACENOTES + "Panel/AnchorBottomLeft/ButtonHelp");
			Assert.StartsWith("== CommandTutorialScreen (Active)", help);
			Assert.Contains("label \"HAIRPIN\"", help);
			Assert.StartsWith("== SelectPacenoteScreen (Active)", Tap("CommandTutorialScreen/Panel/ButtonClose"));
		}

		[Fact]
		public void DraggingACardOntoAnOpenSlotSwapsThemForGoodAndADropOnALockedSlotSnapsBack()
		{
			StartAsPlayer(150);
			Deck(TrackType.Sweden);
			GameProgressManager.Instance.SelectCard(TrackType.Sweden, 1001, 2);
			OpenRallySelection();
			OpenTrack(TrackType.Sweden);
			string slots = "UI Root (2D)/ScreenManager/" + SLOTS;

			// The drop command takes a source and a target. Dropping slot 3's card on slot 4 swaps
			// them: index 2 becomes -1 and index 3 gets 1001.
			string screen = Run("drop " + slots + "3/3 " + slots + "4/4");
			Assert.Equal(new[] { -1, 1001 }, Deck(TrackType.Sweden)[2..4]);
			Assert.Contains("label \"SELECT\"", Slot(screen, 3));
			Assert.Contains("sprite turn_u_normal_cut", Slot(screen, 4));

			Run("drop " + slots + "4/4 " + slots + "5/5");
			// A drop on slot 5 is refused, so card 4 snaps back to its local x of 80 and the deck
			// stays as it was.
			Assert.Equal(new Vector3(80, 0, 0), GameObject.Find(slots + "4/4").transform.localPosition);
			Assert.Equal(new[] { -1, 1001 }, Deck(TrackType.Sweden)[2..4]);

			// The deck is read again after quitting, resetting progress defaults and starting
			// again, and must still show the swap.
			Run("quit");
			GameProgressManager.Instance.InitializeDefaults();
			Start();
			Assert.Equal(new[] { -1, 1001 }, Deck(TrackType.Sweden)[2..4]);
		}

		[Fact]
		public void TheStartWarnsOfAnEmptySlotAndStartsTheRallyWhenAccepted()
		{
			// TrackToLoad is static, so it is cleared first to keep a value left by an earlier
			// test from passing the asserts.
			GameLoader.TrackToLoad = null;
			StartAsPlayer(0);
			OpenRallySelection();
			OpenTrack(TrackType.Monaco);

			// At this start the Monaco deck has an empty slot, so START asks before loading
			// anything.
			string question = Run(START);
			Assert.StartsWith("== MessageScreen (Active)", question);
			Assert.Contains("Some slots have no pacenote. Start the rally anyway?", question);
			Assert.StartsWith("== RallyOverviewScreen (Active)", Tap("MessageScreen/Panel/ButtonCancel"));
			Assert.Null(GameLoader.TrackToLoad);

			// The second START is confirmed, and only then is Monaco set to load.
			Run(START);
			Tap(CONFIRM);
			Assert.Equal(TrackType.Monaco, GameLoader.TrackToLoad);
		}

		[Fact]
		public void ACardThatDoesNotFitTheTrackIsShownAndAStartWhileShownGoesAhead()
		{
			GameLoader.TrackToLoad = null;
			StartAsPlayer(0);
			Deck(TrackType.Monaco);
			// Card 4003 is put in slot 3 (index 2). The first START shows WRONG SURFACE and stays
			// on the overview, and the second START, made while the warning shows, sets the track.
			GameProgressManager.Instance.SelectCard(TrackType.Monaco, 4003, 2);
			OpenRallySelection();
			OpenTrack(TrackType.Monaco);

			string warning = Run(START);
			Assert.StartsWith("== RallyOverviewScreen (Active)", warning);
			Assert.Contains("label \"WRONG SURFACE\"", warning);
			Assert.Null(GameLoader.TrackToLoad);

			Run(START);
			Assert.Equal(TrackType.Monaco, GameLoader.TrackToLoad);
		}

		[Fact]
		public void TheBackKeyLeadsBackFromEachScreen()
		{
			StartAsPlayer(0);
			OpenRallySelection();
			OpenTrack(TrackType.Monaco);
			Tap(SLOTS + "3/3");
			Tap(PACENOTES + "Panel/AnchorBottomLeft/ButtonHelp");

			// Each escape goes back one screen, from the help tutorial to the main menu.
			Assert.StartsWith("== SelectPacenoteScreen (Active)", Run("key escape"));
			Assert.StartsWith("== RallyOverviewScreen (Active)", Run("key escape"));
			Assert.StartsWith("== RallySelectionScreen (Active)", Run("key escape"));
			Assert.StartsWith("== MainMenuScreen (Active)", Run("key escape"));
		}
	}
}
