using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Does what the engine's player does for the game: builds the scenes, runs frames of 1/30 s,
	/// turns typed commands into touches and key presses, and prints what is on the screen.
	/// </summary>
	public static class GameHost
	{
		public const float FRAME = 1f / 30f;

		/// <summary>
		/// Starts the game anew: the menu scene, run until its first screens have settled.
		/// </summary>
		public static string Start()
		{
			PlayerLoop.Reset();
			// A new start is a new process: no race scene is loaded.
			Loader.sInGameScene = false;
			PlayerLoop.SceneBuilders[Loader.MENU_SCENE] = MenuScene.Build;
			PlayerLoop.SceneBuilders[Loader.RETURN_SCENE] = () => { };
			PlayerLoop.LoadScene(Loader.MENU_SCENE);
			RaceScene.Register();
			Settle();
			return Show();
		}

		public static void Frames(float _seconds)
		{
			for (float t = 0; t < _seconds - FRAME / 2 && !PlayerLoop.QuitRequested; t += FRAME)
			{
				PlayerLoop.Step(FRAME);
			}
		}

		/// <summary>
		/// Runs frames until no screen is moving in or out and no panel is springing (30 s at the most).
		/// </summary>
		public static void Settle()
		{
			for (int i = 0; i < 900 && !PlayerLoop.QuitRequested; i++)
			{
				PlayerLoop.Step(FRAME);
				if (i >= 2 && !Moving())
				{
					// One frame more: the top bar takes its screen's input state in its own Update.
					PlayerLoop.Step(FRAME);
					return;
				}
			}
		}

		private static bool Moving()
		{
			if (ScreenManager.Instance == null)
			{
				return false;
			}
			ScreenBase[] screens = ScreenManager.Instance.Screens;
			return screens.Length == 0 || ScreenManager.Instance.ForceBlack
				|| screens.Any(s => s.IsExiting || s.ScreenState != ScreenState.Active && s.ScreenState != ScreenState.Hidden)
				|| PlayerLoop.AllObjects.Any(g => g.active && g.GetComponent<SpringPanel>() != null && g.GetComponent<SpringPanel>().enabled);
		}

		/// <summary>
		/// Runs one command line and returns what the host prints for it.
		/// </summary>
		public static string Run(string _line)
		{
			string line = _line.Trim();
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			switch (verb)
			{
				case "":
				case "show":
					return Show();
				case "tap":
				{
					GameObject go = Tappable(rest);
					if (go == null)
					{
						return "nothing to tap at " + rest + "\n";
					}
					Vector2 at = ScreenPoint(go);
					Finger(go, at, Vector2.zero, TouchPhase.Began);
					PlayerLoop.Step(FRAME);
					Finger(go, at, Vector2.zero, TouchPhase.Ended, true);
					break;
				}
				case "drag":
				{
					string[] parts = SplitLast(rest, 2);
					GameObject go = Tappable(parts[0]);
					if (go == null)
					{
						return "nothing to drag at " + parts[0] + "\n";
					}
					Finger(go, Drag(go, new Vector2(Number(parts[1]), Number(parts[2]))), Vector2.zero, TouchPhase.Ended);
					break;
				}
				case "drop":
				{
					int split = rest.IndexOf(" UI Root", StringComparison.Ordinal);
					GameObject dragged = split < 0 ? null : Tappable(rest.Substring(0, split));
					GameObject onto = split < 0 ? null : Tappable(rest.Substring(split + 1));
					if (dragged == null || onto == null)
					{
						return "drop needs two objects: drop PATH ONTO\n";
					}
					Vector2 at = Drag(dragged, ScreenPoint(onto) - ScreenPoint(dragged));
					UICamera.Drop(dragged, onto);
					Finger(dragged, at, Vector2.zero, TouchPhase.Ended);
					// Time for what was dropped to land.
					Frames(0.5f);
					break;
				}
				case "pinch":
				{
					string[] parts = SplitLast(rest, 1);
					GameObject go = Tappable(parts[0]);
					if (go == null)
					{
						return "nothing to pinch at " + parts[0] + "\n";
					}
					Pinch(ScreenPoint(go), Number(parts[1]));
					break;
				}
				case "type":
				{
					GameObject go = null;
					string text = "";
					for (int split = rest.LastIndexOf(' '); split > 0 && go == null; split = rest.LastIndexOf(' ', split - 1))
					{
						go = Tappable(rest.Substring(0, split));
						text = rest.Substring(split + 1);
					}
					if (go == null)
					{
						return "nothing to type into: type PATH TEXT\n";
					}
					UILabel label = go.GetComponentInChildren<UILabel>();
					if (label != null)
					{
						label.text = text;
					}
					go.SendMessage("OnInput", text, SendMessageOptions.DontRequireReceiver);
					break;
				}
				case "key":
				{
					KeyCode key;
					if (!Keys.TryGetValue(rest.ToLowerInvariant(), out key))
					{
						return "unknown key " + rest + " (escape, menu, 1..6)\n";
					}
					Input.PressKey(key);
					PlayerLoop.Step(FRAME);
					break;
				}
				case "wait":
					Frames(Number(rest));
					break;
				case "quit":
					PlayerLoop.Quit();
					PlayerLoop.QuitRequested = true;
					return Reports();
				default:
					return "unknown command " + verb + " (tap, drag, drop, pinch, type, key, wait, show, quit)\n";
			}
			Settle();
			return Show() + EndIfQuit();
		}

		/// <summary>
		/// A finger goes down on the object and moves by delta screen pixels in five steps; returns
		/// where it is then.
		/// </summary>
		private static Vector2 Drag(GameObject _go, Vector2 _delta)
		{
			Vector2 at = ScreenPoint(_go);
			Finger(_go, at, Vector2.zero, TouchPhase.Began);
			PlayerLoop.Step(FRAME);
			for (int i = 1; i <= 5; i++)
			{
				at += _delta / 5f;
				Finger(_go, at, _delta / 5f, TouchPhase.Moved);
				PlayerLoop.Step(FRAME);
			}
			return at;
		}

		/// <summary>
		/// The finger as the engine's Input sees it (touch 0, mouse button 0 and its position); on
		/// an object of the UI, NGUI's camera also tells the object of the press, drag or release.
		/// </summary>
		private static void Finger(GameObject _go, Vector2 _at, Vector2 _delta, TouchPhase _phase, bool _click = false)
		{
			Input.mousePosition = _at;
			Input.SetMouseButton(0, _phase != TouchPhase.Ended);
			Input.SetTouches(new Touch(0, _at, _delta, _phase));
			if (CameraFor(_go).GetComponent<UICamera>() == null)
			{
				return;
			}
			if (_phase == TouchPhase.Began)
			{
				UICamera.Press(_go);
			}
			else if (_phase == TouchPhase.Moved)
			{
				UICamera.Drag(_go, _delta);
			}
			else
			{
				UICamera.Release(_go, _click);
			}
		}

		/// <summary>
		/// Two fingers go down 200 pixels apart around the point and spread by the pixels given
		/// (closing when negative) in five steps, then lift.
		/// </summary>
		private static void Pinch(Vector2 _at, float _pixels)
		{
			Vector2 half = new Vector2(100f, 0f), step = new Vector2(_pixels / 10f, 0f);
			Input.mousePosition = _at - half;
			Input.SetMouseButton(0, true);
			Input.SetTouches(new Touch(0, _at - half, Vector2.zero, TouchPhase.Began), new Touch(1, _at + half, Vector2.zero, TouchPhase.Began));
			PlayerLoop.Step(FRAME);
			for (int i = 1; i <= 5; i++)
			{
				half += step;
				Input.mousePosition = _at - half;
				Input.SetTouches(new Touch(0, _at - half, -step, TouchPhase.Moved), new Touch(1, _at + half, step, TouchPhase.Moved));
				PlayerLoop.Step(FRAME);
			}
			Input.SetMouseButton(0, false);
			Input.SetTouches(new Touch(0, _at - half, Vector2.zero, TouchPhase.Ended), new Touch(1, _at + half, Vector2.zero, TouchPhase.Ended));
		}

		/// <summary>
		/// Where the object is on the screen, through the camera that draws it.
		/// </summary>
		private static Vector2 ScreenPoint(GameObject _go)
		{
			return CameraFor(_go).WorldToScreenPoint(_go.transform.position);
		}

		/// <summary>
		/// The UI's camera for the objects under the UI root (the views' objects carry no layer), else
		/// the camera that draws the object's layer.
		/// </summary>
		private static Camera CameraFor(GameObject _go)
		{
			return NGUITools.FindCameraForLayer(NGUITools.FindInParents<UIRoot>(_go) != null ? MenuScene.UI_LAYER : _go.layer);
		}

		/// <summary>
		/// When the game has asked to quit, the program ends as the OS ends it: OnApplicationQuit,
		/// and what the stand-ins report then.
		/// </summary>
		private static string EndIfQuit()
		{
			if (PlayerLoop.QuitRequested)
			{
				PlayerLoop.Quit();
			}
			return Reports();
		}

		private static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode>
		{
			{ "escape", KeyCode.Escape }, { "menu", KeyCode.Menu },
			{ "1", KeyCode.Alpha1 }, { "2", KeyCode.Alpha2 }, { "3", KeyCode.Alpha3 },
			{ "4", KeyCode.Alpha4 }, { "5", KeyCode.Alpha5 }, { "6", KeyCode.Alpha6 }
		};

		private static float Number(string _text)
		{
			return float.Parse(_text, CultureInfo.InvariantCulture);
		}

		private static string[] SplitLast(string _text, int _count)
		{
			string[] words = _text.Split(' ');
			string[] result = new string[_count + 1];
			result[0] = string.Join(" ", words.Take(words.Length - _count));
			for (int i = 0; i < _count; i++)
			{
				result[i + 1] = words[words.Length - _count + i];
			}
			return result;
		}

		/// <summary>
		/// The active object at a scene path whose collider takes touches, as NGUI's raycast would
		/// find it.
		/// </summary>
		public static GameObject Tappable(string _path)
		{
			GameObject go = GameObject.Find(_path);
			return go != null && go.collider != null && go.collider.enabled ? go : null;
		}

		/// <summary>
		/// The open screens, top first, with their visible labels and sprites and the buttons that
		/// can be tapped; the map under them, with its camera and the markers in its view; then the
		/// top bar and what the game told the host.
		/// </summary>
		public static string Show()
		{
			StringBuilder text = new StringBuilder();
			if (ScreenManager.Instance != null)
			{
				foreach (ScreenBase screen in ScreenManager.Instance.Screens.Reverse())
				{
					text.Append("== ").Append(screen.Name).Append(" (").Append(screen.ScreenState).Append(")\n");
					Describe(screen.transform, text);
				}
			}
			Camera map = NGUITools.FindCameraForLayer(MenuScene.MAP_LAYER);
			GameObject[] marks = PlayerLoop.AllObjects.Where(g => g.active && g.layer == MenuScene.MAP_LAYER && g.collider != null && g.collider.enabled).ToArray();
			if (map != null && marks.Length > 0)
			{
				text.AppendFormat(CultureInfo.InvariantCulture, "== Map (camera at {0:F0}, {1:F0}, size {2:F0})\n", map.transform.position.x, map.transform.position.z, map.orthographicSize);
				foreach (GameObject mark in marks.Where(g => map.pixelRect.Contains(map.WorldToScreenPoint(g.transform.position))))
				{
					text.Append("  button ").Append(PathOf(mark.transform)).Append('\n');
				}
			}
			if (TopBar.Instance != null && TopBar.Instance.gameObject.active)
			{
				text.Append("== TopBar\n");
				Describe(TopBar.Instance.transform, text);
			}
			return text.ToString() + Reports();
		}

		private static string Reports()
		{
			string text = string.Concat(PlayerLoop.Reports.Select(r => "> " + r + "\n"));
			PlayerLoop.Reports.Clear();
			return text;
		}

		private static void Describe(Transform _t, StringBuilder _text)
		{
			if (_t.gameObject.active && !Clipped(_t))
			{
				foreach (UILabel label in _t.GetComponents<UILabel>())
				{
					if (label.enabled && label.alpha > 0 && !string.IsNullOrEmpty(label.text))
					{
						_text.Append("  label \"").Append(label.text.Replace("\n", " ")).Append("\"\n");
					}
				}
				foreach (UISprite sprite in _t.GetComponents<UISprite>())
				{
					if (sprite.enabled && sprite.alpha > 0 && !string.IsNullOrEmpty(sprite.spriteName))
					{
						_text.Append("  sprite ").Append(sprite.spriteName).Append('\n');
					}
				}
				if (_t.collider != null && _t.collider.enabled && _t.GetComponents<MonoBehaviour>().Length > 0 && !(_t.GetComponent<ScreenBase>() != null))
				{
					_text.Append("  button ").Append(PathOf(_t)).Append('\n');
				}
			}
			foreach (Transform child in _t)
			{
				Describe(child, _text);
			}
		}

		/// <summary>
		/// Outside the clip window of its panel, where NGUI does not draw it.
		/// </summary>
		private static bool Clipped(Transform _t)
		{
			UIPanel panel = NGUITools.FindInParents<UIPanel>(_t.gameObject);
			if (panel == null || panel.clipRange.z <= 0f || panel.clipRange.w <= 0f)
			{
				return false;
			}
			Vector3 p = panel.transform.InverseTransformPoint(_t.position);
			return Mathf.Abs(p.x - panel.clipRange.x) > panel.clipRange.z / 2f || Mathf.Abs(p.y - panel.clipRange.y) > panel.clipRange.w / 2f;
		}

		public static string PathOf(Transform _t)
		{
			return _t.parent == null ? _t.name : PathOf(_t.parent) + "/" + _t.name;
		}
	}
}
