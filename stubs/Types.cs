// Stand-in for the Unity engine, not the engine itself: its value types, static services and
// attributes, as far as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Carries no fields, unlike Unity's Quaternion, which holds x, y, z and w and has members such
    /// as identity.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).Length < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        float Length => MathF.Sqrt(x * x + y * y);

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            var gap = target - current;
            return gap.Length <= maxDistanceDelta ? target : new Vector2(current.x + gap.x / gap.Length * maxDistanceDelta, current.y + gap.y / gap.Length * maxDistanceDelta);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    public struct Quaternion
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws ArgumentException when min is greater than max, unlike Unity's
        /// Mathf.Clamp, which does not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Exp(float power) => MathF.Exp(power);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // Floats include the maximum; ints leave it out.
        public static float Range(float min, float max) => min + (max - min) * (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1));
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        R, F3, Escape, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5
    }

    // Set by the example, which plays the engine's player.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static bool held, up;
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Parses KeyCode enum names without regard to case and gives false for an unknown name,
        /// unlike Unity, which expects its own key names such as "escape" or "1" and throws on a
        /// name it does not know.
        /// </summary>
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && keys.Contains(key);
        /// <summary>
        /// Only button 0 ever reads as held or released in this stub, unlike Unity, which reports
        /// any mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    // A 1920 x 1080 screen, 100 pixels a world unit, its middle at world (0, 0).
    public class Camera
    {
        public static Camera main { get; } = new Camera();
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3((position.x - 960) / 100, (position.y - 540) / 100);
    }

    public enum CursorLockMode
    {
        None, Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    // Floats kept in PlayerPrefs.txt in the working folder, read on first use, written on each set.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, float> prefs;

        static Dictionary<string, float> Prefs => prefs ??= !File.Exists(file) ? new Dictionary<string, float>()
            : File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture));

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static float GetFloat(string key) => Prefs.TryGetValue(key, out var value) ? value : 0;

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value;
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }

        public static void DeleteAll()
        {
            prefs = new Dictionary<string, float>();
            File.Delete(file);
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Discards min and max, unlike Unity's RangeAttribute, which keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
