// Stand-in of the Unity engine: only the members that the game's scripts call, and a frame loop
// (Host) that the example or a test steps in the engine's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop. A new component gets Awake on the first frame after it is added (so fields
    /// that the host sets before then act as the scene's values), then Start, then that frame's
    /// Update; a Start that returns IEnumerator runs as a coroutine.
    /// </summary>
    public static class Host
    {
        static readonly List<Component> components = new List<Component>();
        static readonly List<MonoBehaviour> waking = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<IEnumerator, float>> coroutines = new List<KeyValuePair<IEnumerator, float>>();
        static float time;

        public static void Step(int frames = 1, float deltaTime = 0.02f)
        {
            for (int i = 0; i < frames; i++)
            {
                time += deltaTime;
                var due = coroutines.FindAll(c => c.Value <= time);
                coroutines.RemoveAll(due.Contains);
                var ready = waking.FindAll(b => b.gameObject.activeSelf);
                waking.RemoveAll(ready.Contains);
                ready.ForEach(b => Call(b, "Awake"));
                ready.ForEach(b => Resume(Call(b, "Start") as IEnumerator));
                foreach (var b in components.OfType<MonoBehaviour>().Except(waking).ToList())
                    if (b.gameObject.activeSelf) Call(b, "Update");
                due.ForEach(c => Resume(c.Key));
                Input.down.Clear();
            }
        }

        /// <summary>Holds the key down for the next frame.</summary>
        public static void Press(KeyCode key) => Input.down.Add(key);

        /// <summary>Empties the scene and forgets the loaded PlayerPrefs, as a new start of the game.</summary>
        public static void Reset()
        {
            components.Clear();
            waking.Clear();
            coroutines.Clear();
            time = 0;
            PlayerPrefs.Reload();
        }

        internal static void Add(Component component)
        {
            components.Add(component);
            if (component is MonoBehaviour behaviour) waking.Add(behaviour);
        }

        internal static void Remove(GameObject gameObject)
        {
            components.RemoveAll(c => c.gameObject == gameObject);
            waking.RemoveAll(c => c.gameObject == gameObject);
        }

        internal static T Find<T>() where T : Component => components.OfType<T>().FirstOrDefault(c => c.gameObject.activeSelf);

        static object Call(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);

        static void Resume(IEnumerator routine)
        {
            if (routine == null || !routine.MoveNext()) return;
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            coroutines.Add(new KeyValuePair<IEnumerator, float>(routine, time + wait));
        }
    }

    public class Object
    {
        public string name;
        bool destroyed;

        /// <summary>
        /// Unity delays destruction to the end of the frame and stops a destroyed component's
        /// Update. Here the flag is set at once, and only a destroyed GameObject leaves Host's
        /// lists, so a component destroyed on its own keeps getting Update.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject) Host.Remove(gameObject);
        }

        /// <summary>False once destroyed, as the engine's objects compare to null then.</summary>
        public static implicit operator bool(Object exists) => exists != null && !exists.destroyed;
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            // Unity runs Awake inside AddComponent when the object is active. Here Awake waits for
            // the next Host.Step.
            Host.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot, anchoredPosition;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public class Camera : Component
    {
        /// <summary>
        /// Fixed at 16:9 unless set, whereas Unity derives the aspect from the screen or render
        /// target.
        /// </summary>
        public float aspect = 16f / 9f;
        public float orthographicSize = 5f;
        /// <summary>
        /// Takes the first active Camera, whereas Unity's Camera.main takes one tagged MainCamera.
        /// </summary>
        public static Camera main => Host.Find<Camera>();
    }

    /// <summary>Kept as key=value lines in a text file: PLAYERPREFS_PATH, by default PlayerPrefs.txt.</summary>
    public static class PlayerPrefs
    {
        static readonly object sync = new object();
        static Dictionary<string, string> values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.txt";

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var pair in File.ReadLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2))
                        values[pair[0]] = pair[1];
                return values;
            }
        }

        internal static void Reload() { lock (sync) values = null; }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (sync) return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Unity stores ints and strings apart, so there GetInt on a key set by SetString gives the
        /// default. Here any stored text that parses as an int is returned.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key, null), out var value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            lock (sync)
            {
                Values[key] = value;
                // Rewrites the whole file on every set, whereas Unity keeps changes in memory
                // until PlayerPrefs.Save or the application quits.
                File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
            }
        }

        public static void SetInt(string key, int value) => SetString(key, value.ToString());
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Returns the machine name, whereas Unity gives a per-device identifier.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    /// <summary>No sound device here: what it plays is written to the log.</summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("AudioSource plays " + clip.name);
    }
}
