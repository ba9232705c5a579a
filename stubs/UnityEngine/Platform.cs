// Stand-in for the Unity engine's platform services (Time, Debug, Input, Screen, Application,
// PlayerPrefs, JsonUtility): not Unity, only the members the game's scripts call, plus the
// setters the host needs (input, version, the PlayerPrefs file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Host.FrameTime; } }

        /// <summary>
        /// The host steps the physics once a frame.
        /// </summary>
        public static float fixedDeltaTime { get { return Host.FrameTime; } }
    }

    /// <summary>
    /// The console is standard error, so that the host's own lines stay apart.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>
    /// The host sets one touch at a time, or a mouse alone; a touch also moves and holds the mouse,
    /// as on a phone.
    /// </summary>
    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static bool mouseHeld;
        public static Vector3 mousePosition;

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static void SetTouch(Vector2 screenPosition)
        {
            SetMouse(screenPosition);
            touches.Add(new Touch { position = screenPosition });
        }

        /// <summary>
        /// A held mouse alone, as on a desktop: no touch. ReleaseTouch lets go of it.
        /// </summary>
        public static void SetMouse(Vector2 screenPosition)
        {
            touches.Clear();
            mousePosition = screenPosition;
            mouseHeld = true;
        }

        public static void ReleaseTouch()
        {
            touches.Clear();
            mouseHeld = false;
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static string version = "1.0";
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    /// <summary>
    /// Kept as one JSON file at path, written on every change, so a restarted game finds it.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.json";

        static Dictionary<string, string> Read()
        {
            return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        static void Write(Dictionary<string, string> prefs)
        {
            File.WriteAllText(path, JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key)
        {
            return Read().TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            Write(prefs);
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Dictionary<string, string> prefs = Read();
            if (prefs.Remove(key))
            {
                Write(prefs);
            }
        }
    }

    /// <summary>
    /// Public fields only, as Unity's serializer; Vector3 comes out as x, y and z.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { PublicFieldsOnly } }
        };

        static void PublicFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (!(info.Properties[i].AttributeProvider is FieldInfo field && field.IsPublic))
                {
                    info.Properties.RemoveAt(i);
                }
            }
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentException("JSON parse error: The document is empty.");
            }
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
