// Stand-in for Unity's values and small services (UnityEngine): vectors, colours, maths, time, input, screen,
// application and PlayerPrefs, written from what the game's scripts call.
namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
        public static Vector2 one => new Vector2(1, 1);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Kept as the Euler angles it was made from.
    public record struct Quaternion(Vector3 eulerAngles)
    {
        public static Quaternion identity => default;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion(new Vector3(x, y, z));
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
    }

    public record struct Rect(float x, float y, float width, float height);

    public static class Mathf
    {
        public static float Sin(float f) => MathF.Sin(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
    }

    public static class Random
    {
        // The upper bound is excluded.
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    // Every frame is one fixed step long.
    public static class Time
    {
        public static float time => Engine.frame * Engine.Step;
        public static float deltaTime => Engine.Step;
        public static float timeSinceLevelLoad => time - Engine.levelLoadTime;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled = true;

        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed, while Unity reports the current window or display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;

        /// <summary>
        /// The URL is only printed to the console, and nothing is opened.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Opening " + url);
    }

    // Kept in a plain text file, one "key<TAB>int|string<TAB>value" line a key, written at every change so that
    // the values last between runs. The path comes from PLAYERPREFS_FILE, else PlayerPrefs.txt here.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        static Dictionary<string, object> Values => values ??= !File.Exists(Path) ? new Dictionary<string, object>() :
            File.ReadAllLines(Path).Select(l => l.Split('\t', 3)).ToDictionary(p => p[0], p => p[1] == "int" ? int.Parse(p[2]) : (object)p[2]);

        static void Set(string key, object value)
        {
            Values[key] = value;
            File.WriteAllLines(Path, Values.Select(p => p.Key + (p.Value is int ? "\tint\t" : "\tstring\t") + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            // Deleting the file as well keeps the next load from reading back the old values.
            File.Delete(Path);
        }
    }
}
