// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): not Unity, only the members this
// project calls, and a player loop (Engine) that a host steps one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public readonly string name;
        public readonly GameObject parent;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            all.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Adds the component and calls its Awake, as Unity does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>This object's component, else the first one found among its children.</summary>
        public T GetComponentInChildren<T>() => components.OfType<T>().Concat(all.Where(o => o.parent == this)
            .Select(o => o.GetComponentInChildren<T>()).Where(c => c != null)).FirstOrDefault();

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public bool enabled = true;
        internal bool started;

        internal void Call(string method) => GetType()
            .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        /// <summary>Calls the named method once, when the scaled Time.time has gone delay past now.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>The player loop: a host builds scenes through BuildScene and steps frames.</summary>
    public static class Engine
    {
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes =
            new List<(MonoBehaviour, string, float)>();
        internal static string pendingLevel;
        /// <summary>Builds the objects of the named scene, as its scene file would hold them.</summary>
        public static Action<string> BuildScene;

        /// <summary>Drops the current scene's objects and builds the named one.</summary>
        public static void Load(string scene)
        {
            pendingLevel = null;
            GameObject.all.Clear();
            invokes.Clear();
            if (!Application.levels.Contains(scene)) Application.levels.Add(scene);
            Application.loadedLevelName = scene;
            BuildScene?.Invoke(scene);
        }

        /// <summary>One frame of dt seconds: first a level load asked for since the last frame, then Start
        /// once and Update on each enabled behaviour of an active object (also while timeScale is 0),
        /// then the Invokes that are due.</summary>
        public static void Frame(float dt)
        {
            if (pendingLevel != null) Load(pendingLevel);
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var behaviour in GameObject.all.ToList().SelectMany(o => o.components).OfType<MonoBehaviour>())
            {
                if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy) continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                behaviour.Call("Update");
            }
            foreach (var due in invokes.Where(i => Time.time >= i.due).ToList())
            {
                invokes.Remove(due);
                due.target.Call(due.method);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1f;
    }

    /// <summary>Kept in memory; a key never set reads 0.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class Application
    {
        /// <summary>The scenes in the order first loaded; a scene's index is its place here.</summary>
        internal static readonly List<string> levels = new List<string>();
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel => levels.IndexOf(loadedLevelName);

        /// <summary>Takes effect after the current frame, before the next one.</summary>
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        public static void LoadLevel(int index) => Engine.pendingLevel = levels[index];

        /// <summary>No browser here: prints the URL.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    /// <summary>The engine's log, on standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Abs(float f) => Math.Abs(f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    }

    public class GUISkin { }

    public class AudioSource : Component { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        float current;
        /// <summary>Clamped to the slider's minimum 0 and maximum 1.</summary>
        public float value { get => current; set => current = Math.Clamp(value, 0f, 1f); }
    }
}
