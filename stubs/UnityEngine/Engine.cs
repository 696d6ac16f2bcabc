// Stand-in for the Unity engine: time, input, saved preferences, displays, camera, audio and the
// 2D physics components, as far as the scripts call them. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// One frame is one fixed step, scaled by timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        public static float time => (float)Host.time;
    }

    public enum KeyCode
    {
        Escape,
        P,
    }

    /// <summary>
    /// Keys by their Unity names ("a", "left", "escape"); the host says which are down.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();

        public static float GetAxisRaw(string axisName) =>
            axisName == "Horizontal" ? Axis("a", "left", "d", "right") : Axis("s", "down", "w", "up");

        public static bool GetKeyDown(string name) => down.Contains(name);

        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());

        static float Axis(string negative, string negativeArrow, string positive, string positiveArrow) =>
            (held.Contains(positive) || held.Contains(positiveArrow) ? 1 : 0) - (held.Contains(negative) || held.Contains(negativeArrow) ? 1 : 0);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>
    /// Save writes every key to one file in the user's application-data folder; the first read
    /// after a launch loads it.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "UnityEngine", "PlayerPrefs.txt");

        static Dictionary<string, object> Values => values ??= Load();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(p => string.Join("\t", p.Key, p.Value is int ? "int" : "float", Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        internal static void Unload() => values = null;

        static Dictionary<string, object> Load()
        {
            Dictionary<string, object> loaded = new Dictionary<string, object>();
            if (File.Exists(FilePath))
            {
                foreach (string[] entry in File.ReadAllLines(FilePath).Select(line => line.Split('\t')))
                {
                    loaded[entry[0]] = entry[1] == "int" ? (object)int.Parse(entry[2], CultureInfo.InvariantCulture) : float.Parse(entry[2], CultureInfo.InvariantCulture);
                }
            }
            return loaded;
        }
    }

    /// <summary>
    /// One active main display unless the host sets more.
    /// </summary>
    public class Display
    {
        public static Display[] displays = { new Display { active = true } };

        public bool active { get; private set; }

        public void Activate() => active = true;

        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
        public int renderingWidth { get; private set; } = Screen.width;

        /// <summary>
        /// The stand-in renders nothing; it keeps the width asked for.
        /// </summary>
        public void SetRenderingResolution(int w, int h)
        {
            renderingWidth = w;
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>
    /// An orthographic camera of size 5: the screen centre maps to the camera's x and y.
    /// </summary>
    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 10f / Screen.height;
            return transform.position + new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Saves the preferences, as Unity does on quitting, and tells the host to stop.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class RectTransform
    {
        public Vector2 anchoredPosition;
    }

    /// <summary>
    /// Moves by position alone; the physics gives no collision response.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 position) => this.position = position;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        internal Collision2D(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
    }
}
