// Stand-in for the Unity engine: only the members the game's scripts and its scene call.
using System.Globalization;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Kept as Euler angles: a plain stand-in.
    public struct Quaternion {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, Math.Max(min, max));
    }

    public static class Debug {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    // Kept in a file in the program's own folder, so the next start continues where this one left off.
    public static class PlayerPrefs {
        private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, object> prefs;

        private static Dictionary<string, object> Prefs => prefs ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('\t')).ToDictionary(
                item => item[0], item => item[1] == "int" ? (object)int.Parse(item[2]) : float.Parse(item[2], CultureInfo.InvariantCulture))
            : new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var value) && value is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out var value) && value is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => Save(() => Prefs[key] = value);
        public static void SetFloat(string key, float value) => Save(() => Prefs[key] = value);
        public static void DeleteKey(string key) => Save(() => Prefs.Remove(key));
        public static void DeleteAll() => Save(() => Prefs.Clear());

        private static void Save(Action change) {
            // Writes the file on every change; Unity keeps changes in memory until
            // PlayerPrefs.Save or the application quits.
            change();
            File.WriteAllLines(path, Prefs.Select(pair => string.Join('\t', pair.Key, pair.Value is int ? "int" : "float",
                Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    public class SerializeField : Attribute {
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }

    public class Image : Component {
        private float fill;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }
}

namespace UnityEngine.Assertions {
    /// <summary>
    /// Empty here; Unity's Assert class offers the assertion methods.
    /// </summary>
    public static class Assert {
    }
}
