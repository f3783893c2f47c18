// Stand-in for the Unity engine's plain types (assembly UnityEngine), not Unity itself: vectors, maths,
// time, input, screen, PlayerPrefs in a file, colliders, sprites, silent audio and AndroidJavaObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static Vector3 operator *(float k, Vector3 a) => a * k;
        public static Vector3 operator /(Vector3 a, float k) => new Vector3(a.x / k, a.y / k, a.z / k);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Random
    {
        /// <summary>
        /// Fixed seed 1, so each run draws the same numbers; Unity seeds its generator from an
        /// arbitrary value at startup.
        /// </summary>
        static System.Random seeded = new System.Random(1);
        public static int Range(int min, int max) => seeded.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 here; Unity measures each frame.
        /// </summary>
        public static float deltaTime = 1f / 60;
    }

    public enum KeyCode { Escape = 27, Mouse0 = 323 }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static void Press(KeyCode key) { held.Add(key); down.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 here; Unity reports the real screen.
        /// </summary>
        public static int width = 720, height = 1280;
    }

    public static class Application
    {
        public static void Quit() => Engine.Quit();
    }

    /// <summary>Kept in PlayerPrefs.txt in the working directory, read at every call.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, string> Load() => File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static void Set(string key, string value)
        {
            Dictionary<string, string> all = Load();
            all[key] = value;
            File.WriteAllLines(FileName, all.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue) => Load().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue) => Load().TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteAll() => File.Delete(FileName);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>A blank placeholder: only its name.</summary>
    public class Sprite : Object { }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    /// <summary>Silent.</summary>
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Silent no-ops here; Unity plays and stops the clip.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    /// <summary>Makes the C# class whose full name is the Java class's, and calls its methods by name.</summary>
    public class AndroidJavaObject
    {
        readonly object instance;

        public AndroidJavaObject(string className)
        {
            // Unity builds a Java object through JNI; this creates a C# type of that name instead.
            System.Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
            instance = Activator.CreateInstance(type);
        }

        public T Call<T>(string methodName, params object[] args) => (T)instance.GetType().GetMethod(methodName).Invoke(instance, args);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour { public Sprite sprite; }
    public class Button : Behaviour { public bool interactable = true; }
    /// <summary>
    /// Setting isOn here only stores it; Unity's setter also fires onValueChanged.
    /// </summary>
    public class Toggle : Behaviour { public bool isOn; }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Named by butManager's using directive only.</summary>
    public static class SceneManager { }
}
