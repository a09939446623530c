// Stand-in for the Unity engine's modules (UnityEngine): Application, Time, Screen, Input, Camera,
// 2D colliders, PlayerPrefs, Debug, scenes, and the plain devices (sprites, animator, audio, GUI
// labels). Nothing is drawn or played: the devices remember what they were told.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Both are fixed here: version is always 1.0 and platform is always Android, while Unity
        /// reports the build's version and the device actually running.
        /// </summary>
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.Android;

        // The folder in GAME_DATA_DIR, else save/ under the working folder.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);

        // The host ends after OnApplicationQuit, at the end of the frame.
        public static void Quit() => Engine.RequestQuit();
    }

    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
        /// <summary>
        /// This is the same as deltaTime, with no smoothing over frames. realtimeSinceStartup is
        /// the same clock as time, while Unity keeps real time apart from the game clock.
        /// </summary>
        public static float smoothDeltaTime => Engine.deltaTime;
        public static float time => Engine.time;
        public static float realtimeSinceStartup => Engine.time;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1080 by 1920 portrait, so the camera mapping below always uses
        /// these sizes, while Unity gives the real window or device size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception)
        {
            Engine.LoggedExceptions.Add(exception);
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    // Kept in a file in persistentDataPath, written on every set.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                string file = FilePath;
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // Fed by the host for the frames of a touch.
    public static class Input
    {
        public static Touch[] touches => (Touch[])Engine.Touches.Clone();
        public static int touchCount => Engine.Touches.Length;
        public static Touch GetTouch(int index) => Engine.Touches[index];
        public static Vector3 mousePosition => Engine.MousePosition;
        /// <summary>
        /// Only button 0 can report a press here, while Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.MouseButtonDown;
        public static bool GetKeyDown(KeyCode key) => Engine.KeysDown.Contains(key);
    }

    // An orthographic camera over Screen.width x Screen.height.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Engine.MainCamera();
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelHeight => Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                (position.x - c.x) / (orthographicSize * aspect) * (Screen.width / 2f) + Screen.width / 2f,
                (position.y - c.y) / orthographicSize * (Screen.height / 2f) + Screen.height / 2f,
                position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x - Screen.width / 2f) / (Screen.width / 2f) * orthographicSize * aspect,
                c.y + (position.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize,
                c.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), new Vector3(0, 0, 1));
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    /// <summary>
    /// Raycast ignores the direction and checks only the origin point, unlike Unity, which casts
    /// along the direction.
    /// </summary>
    public static class Physics2D
    {
        // Hits the topmost box collider whose bounds hold the ray's origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Engine.ColliderAt(origin) };
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Both do nothing here: no trigger or state is kept, so nothing can read back what was
        /// set, unlike Unity's Animator.
        /// </summary>
        public void SetTrigger(string name) { }
        public void Play(string stateName) { }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // The label is kept for the host's screen.
        public static void Label(Rect position, string text, GUIStyle style) => Engine.GuiLabels.Add(text);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame the scene is torn down and built again by the host's builder.
        public static void LoadScene(int scene) => Engine.RequestLoadScene();
    }
}
