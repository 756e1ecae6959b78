using System;
using System.Linq;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Builds the menu scene's objects as the scene holds them: the UI root with its camera, the
	/// resolution manager, the screen manager with its screens, the top bar, the game's managers,
	/// the audio and the 3D background of the rally overview. Awake runs once the scene is built,
	/// in creation order.
	/// </summary>
	public static class MenuScene
	{
		public const int UI_LAYER = 8;
		public const int MAP_LAYER = 29;

		/// <summary>
		/// The screens' views, in the order ScreenManager instantiates them.
		/// </summary>
		public static readonly string[] SCREENS =
		{
			"BlankScreen", "MainMenuScreen", "MessageScreen", "OptionsScreen", "LegalScreen", "ImprintScreen", "CreditsScreen",
			"CheatsScreen", "StatisticsScreen", "CodeScreen", "RallyOverviewScreen", "RallySelectionScreen", "SelectPacenoteScreen",
			"CommandTutorialScreen", "TutorialPopupScreen", "ResultsScreen", "LoadingScreen", "GamePlayScreen", "PauseScreen", "FromGameScreen"
		};

		public static void Build()
		{
			GameObject uiRoot = Obj("UI Root (2D)", null);
			Add<UIRoot>(uiRoot, r => { r.automatic = false; r.manualHeight = 640; });

			GameObject camera = Obj("Camera", uiRoot);
			Add<Camera>(camera, c => { c.orthographic = true; c.orthographicSize = 1; c.cullingMask = 1 << UI_LAYER; });
			Add<UICamera>(camera);
			Add<UICameraEvents>(camera);

			GameObject res = Obj("ResManager", uiRoot);
			Add<Camera>(res, c => c.cullingMask = 0);
			Add<GUILayer>(res);
			Add<ResManager>(res);

			GameObject atlases = Obj("AtlasManager", null);
			Add<AtlasManager>(atlases, a => { a.referenceAtlases = new UIAtlas[0]; a.referenceFonts = new UIFont[0]; });

			GameObject core = Obj("GameCore", null);
			Add<GameCore>(core);
			Add<CommunicationManager>(core);
			Add<FlurryEventTracker>(core);
			Add<AchievementManager>(core);
			Add<TutorialManager>(core);

			Add<AudioHolder>(Obj("AudioHolder", uiRoot));
			Add<AudioController>(Obj("AudioController", uiRoot), a => a.AudioCategories = Audio());

			GameObject topBar = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("TopBar"));
			topBar.name = "TopBar";
			topBar.transform.parent = uiRoot.transform;
			SetLayer(topBar.transform, UI_LAYER);

			BackgroundObjects();

			GameObject screens = Obj("ScreenManager", uiRoot);
			Add<ScreenManager>(screens, s =>
			{
				s.screenPrefabs = SCREENS.Select(name => (GameObject)Resources.Load(name)).ToArray();
				s.blankTexture = new Texture2D(1, 1);
				s.startScreen = "BlankScreen";
			});
		}

		/// <summary>
		/// The rally overview's 3D map outside the UI: holders for its banners, track and checkpoints,
		/// and the camera looking down on them.
		/// </summary>
		private static void BackgroundObjects()
		{
			// Under GameCore, which keeps itself across the race's load: the overview keeps the camera
			// it found at its Awake.
			GameObject root = Obj("GUIBackgroundObjects", GameObject.Find("GameCore"));
			Obj("Banners", root);
			Obj("Track", root);
			Obj("Checkpoints", root);
			GameObject camera = Obj("BackgroundCamera", root);
			// It looks down from a height of 100 on the map markers laid 500 above the ground: its view
			// starts above them.
			Add<Camera>(camera, c => { c.orthographic = true; c.orthographicSize = 1525f; c.cullingMask = 1 << MAP_LAYER; c.nearClipPlane = -1000f; });
			Add<PacenotesTrackCamera>(camera, p => p.gradientMaterial = new Material((Shader)null));
		}

		/// <summary>
		/// The audio toolkit's categories and items as the scene's AudioController holds them; the
		/// clips are blank placeholders with a length.
		/// </summary>
		private static AudioCategory[] Audio()
		{
			AudioCategory sounds = Category("SoundFX", 0.5f, "confirm", "cancel", "select", "swipe", "levelup", "experience", "uiswitch",
					"item_activate", "item_deactivate", "card_activate_energylow", "card_activate_false", "card_activate_ok",
					"card_activate_good", "card_activate_perfect", "combo_made", "countdown_yellow", "countdown_green", "crowd",
					"voice_3_en", "voice_1_en", "voice_2_en", "voice_4_en", "voice_5_en", "voice_6_en", "voice_straight_en",
					"voice_hairpin_en", "voice_left_en", "voice_right_en", "voice_good_en", "voice_perfect_en", "car_start",
					"car_backfire", "car_motor", "car_surface", "car_drift");
			// The car's motor, rolling and drifting sounds last a whole race.
			foreach (AudioItem item in sounds.AudioItems.Where(i => i.Name is "car_motor" or "car_surface" or "car_drift"))
			{
				item.subItems[0].Clip = new AudioClip(item.Name, 600f);
			}
			return new[] { Category("Music", 120f, "Menu", "Ingame"), sounds };
		}

		private static AudioCategory Category(string _name, float _length, params string[] _items)
		{
			return new AudioCategory
			{
				Name = _name,
				AudioItems = _items.Select(id => new AudioItem
				{
					Name = id,
					subItems = new[] { new AudioSubItem { Clip = new AudioClip(id, _length) } }
				}).ToArray()
			};
		}

		public static GameObject Obj(string _name, GameObject _parent)
		{
			GameObject go = new GameObject(_name);
			if (_parent != null)
			{
				go.transform.parent = _parent.transform;
				go.layer = _parent.layer;
			}
			else if (_name == "UI Root (2D)")
			{
				go.layer = UI_LAYER;
			}
			return go;
		}

		public static T Add<T>(GameObject _go, Action<T> _set = null) where T : Component
		{
			T component = _go.AddComponent<T>();
			if (_set != null)
			{
				_set(component);
			}
			return component;
		}

		private static void SetLayer(Transform _t, int _layer)
		{
			_t.gameObject.layer = _layer;
			foreach (Transform child in _t)
			{
				SetLayer(child, _layer);
			}
		}
	}
}
