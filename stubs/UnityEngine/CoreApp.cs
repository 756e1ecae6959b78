// Stand-in for the Unity engine (UnityEngine): Application, Screen, Input fed by the host, QualitySettings, Random, Handheld and their enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer = 2, WindowsWebPlayer = 5, WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static bool isPlaying => true;
        /// <summary>
        /// Always LinuxPlayer in this stub; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Only stored in this stub: frame timing comes from the dt passed to PlayerLoop.Step,
        /// while Unity paces frames to this rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";

        // RALLY_DATA_PATH, else <LocalApplicationData>/RallyCardGame; created if missing.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("RALLY_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RallyCardGame");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        // The scene is switched at the end of the frame by the builder the host registered (PlayerLoop.SceneBuilders).
        public static void LoadLevel(string name) => PlayerLoop.RequestLoad(name, null);

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            PlayerLoop.RequestLoad(name, op);
            return op;
        }

        /// <summary>
        /// Opens nothing in this stub; the URL only goes to PlayerLoop.Reports, where Unity opens
        /// it in a browser.
        /// </summary>
        public static void OpenURL(string url) => PlayerLoop.Report("open url " + url);

        /// <summary>
        /// Only sets QuitRequested and reports; OnApplicationQuit is not sent and the loop does not
        /// stop, unlike Unity, which quits the player.
        /// </summary>
        public static void Quit()
        {
            PlayerLoop.QuitRequested = true;
            PlayerLoop.Report("quit");
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
            loadedLevelName = "";
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 640;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        /// <summary>
        /// Applies at once and ignores fullscreen in this stub; Unity changes the resolution after
        /// the current frame and switches fullscreen with the flag.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen = true)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            SetResolution(960, 640);
            orientation = ScreenOrientation.LandscapeLeft;
        }
    }

    public enum KeyCode { None = 0, Escape = 27, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Menu = 319 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
        }

        public int fingerId { get; }
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    // Fed by the host between frames: PressKey, SetMouseButton, mousePosition, SetTouches, deviceOrientation.
    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[3], pressed = new bool[3], released = new bool[3];
        static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;

        // GetKeyDown is true during the next frame, GetKeyUp during the frame after it.
        public static void PressKey(KeyCode key) => down.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        // Button state held until changed; GetMouseButtonDown/Up are true during the next frame after a change.
        public static void SetMouseButton(int button, bool isDown)
        {
            if (held[button] == isDown) return;
            held[button] = isDown;
            if (isDown) pressed[button] = true; else released[button] = true;
        }

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => pressed[button];
        public static bool GetMouseButtonUp(int button) => released[button];

        // The touches that GetTouch/touchCount report until set again.
        public static void SetTouches(params Touch[] current) => touches = current ?? new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        // After a frame a finger that went down or moved is held still, and one that lifted is gone.
        internal static void EndFrame()
        {
            touches = Array.ConvertAll(Array.FindAll(touches, t => t.phase < TouchPhase.Ended), t => new Touch(t.fingerId, t.position, Vector2.zero, TouchPhase.Stationary));
            up = down;
            down = new HashSet<KeyCode>();
            Array.Clear(pressed);
            Array.Clear(released);
        }

        internal static void Reset()
        {
            down.Clear();
            up.Clear();
            Array.Clear(held);
            Array.Clear(pressed);
            Array.Clear(released);
            touches = new Touch[0];
            mousePosition = Vector3.zero;
            deviceOrientation = DeviceOrientation.LandscapeLeft;
        }
    }

    public static class QualitySettings
    {
        static int level;
        public static string[] names => new[] { "High", "Medium", "Low" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Math.Clamp(index, 0, names.Length - 1);
        internal static void Reset() => level = 0;
    }

    // Seeded, so every run gives the same numbers.
    public static class Random
    {
        static System.Random rng = new System.Random(1);
        /// <summary>
        /// NextDouble stays below 1, so value and the float Range never reach 1 or max; Unity's can
        /// return both ends.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        internal static void Reset() => rng = new System.Random(1);
    }

    public class TouchScreenKeyboard
    {
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        // Plays nothing.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) => true;
    }
}
