// Stand-in for Unity (not the engine): the frame loop that a host drives, time, input fed by the
// host, the screen, the application, player prefs and the debug log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>What a host calls to run the scripts: frames, prefabs and the live objects.</summary>
    public static class Engine
    {
        public const float Step = 0.02f;
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
        internal static readonly List<(Behaviour owner, IEnumerator routine, int frame)> coroutines = new List<(Behaviour, IEnumerator, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;

        public static IEnumerable<GameObject> Live => live;

        /// <summary>Takes an object and its children out of the scene, so it only serves as a prefab.</summary>
        public static void MakePrefab(GameObject prefab) => Remove(prefab);

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count; i++)
                RunFrame();
        }

        public static void RunFrame()
        {
            frame++;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            CallAll("FixedUpdate");
            Contacts();
            CallAll("Update");
            // A coroutine started this frame has run to its first yield already and waits a frame.
            foreach (var co in coroutines.ToArray())
                if (!co.owner.gameObject.live || co.frame < frame && !co.routine.MoveNext())
                    coroutines.Remove(co);
            CallAll("LateUpdate");
            foreach (var gameObject in destroyed.ToArray())
                Remove(gameObject);
            destroyed.Clear();
            Input.EndFrame();
        }

        /// <summary>Destroys every live object at once, as a scene load does.</summary>
        internal static void Clear()
        {
            foreach (var gameObject in live.ToArray())
                Remove(gameObject);
            destroyed.Clear();
            coroutines.Clear();
            touching.Clear();
        }

        static void Remove(GameObject gameObject)
        {
            gameObject.live = false;
            live.Remove(gameObject);
            foreach (var child in gameObject.transform.children)
                Remove(child.gameObject);
        }

        static Behaviour[] Behaviours() =>
            live.ToArray().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabled).ToArray();

        static void CallAll(string method)
        {
            foreach (var behaviour in Behaviours())
                Call(behaviour, method);
        }

        /// <summary>Runs a lifecycle method found by name, private ones too, if the behaviour is on and live.</summary>
        static void Call(Behaviour behaviour, string method, params object[] args)
        {
            var type = behaviour.GetType();
            if (!methods.TryGetValue((type, method), out var info))
                methods[(type, method)] = info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null || !behaviour.enabled || !behaviour.gameObject.live)
                return;
            try { info.Invoke(behaviour, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        /// <summary>Sends OnTriggerEnter to both objects when two colliders begin to overlap.</summary>
        static void Contacts()
        {
            var colliders = Physics.Colliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Length; i++)
                for (var j = i + 1; j < colliders.Length; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (a.gameObject == b.gameObject || Vector3.Distance(a.Center, b.Center) >= a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    TriggerEnter(a, b);
                    TriggerEnter(b, a);
                }
            touching = now;
        }

        static void TriggerEnter(Collider collider, Collider other)
        {
            foreach (var behaviour in collider.gameObject.components.OfType<Behaviour>().ToArray())
                Call(behaviour, "OnTriggerEnter", other);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>A frame is a fixed step of game time, scaled by the time scale.</summary>
        public static float deltaTime => Engine.Step * timeScale;
    }

    public enum KeyCode { Mouse0, Mouse1 }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Holds an axis at a value until it is set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>Presses a virtual button for the next frame.</summary>
        public static void PressButton(string buttonName) => buttonsDown.Add(buttonName);

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
                down.Add(key);
            else if (!pressed)
                held.Remove(key);
        }

        internal static void EndFrame()
        {
            buttonsDown.Clear();
            down.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 600;
    }

    public static class Application
    {
        public static bool isQuitting { get; private set; }
        public static void Quit() => isQuitting = true;
    }

    /// <summary>Keeps its values in a small file beside the program, so they persist between runs.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        static Dictionary<string, string> Load() =>
            File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

        public static void SetString(string key, string value)
        {
            var values = Load();
            values[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static string GetString(string key) => Load().TryGetValue(key, out var value) ? value : "";
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red => new Color { r = 1f, a = 1f };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>There is no renderer, so rays are not drawn.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
