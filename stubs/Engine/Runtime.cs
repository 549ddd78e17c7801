// Stand-in for Unity's Debug, PlayerPrefs (in memory), SystemInfo, Input (with host calls),
// Resources (the Resources folder beside the program), assets, and the attributes the game uses.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    /// <summary>Hosts may set both values.</summary>
    public static class SystemInfo
    {
        /// <summary>
        /// A new value is made on each run, while Unity's identifier stays the same on one device.
        /// </summary>
        public static string deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
        public static bool supportsImageEffects = true;
    }

    public enum KeyCode
    {
        None,
        Tab,
        Return,
        KeypadEnter,
        LeftControl,
        RightControl,
        V
    }

    /// <summary>PressKey and ReleaseMouseButton last for the next frame; SetAxis holds until changed.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<int> releasedButtons = new HashSet<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        /// <summary>
        /// GetKey is true only in the frame after PressKey, like GetKeyDown. Unity's GetKey stays
        /// true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButtonUp(int button) => releasedButtons.Contains(button);
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        public static void ReleaseMouseButton(int button)
        {
            releasedButtons.Add(button);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            releasedButtons.Clear();
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        /// <summary>Reads Resources/path.* beside the program; only text assets are served.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(folder))
            {
                return null;
            }
            // When several files share the name with different extensions, the first one the
            // directory listing returns is served.
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
            }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] types;

        public RequireComponent(params Type[] types)
        {
            this.types = types;
        }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8f)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
