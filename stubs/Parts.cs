// Stand-in for Unity and Cinemachine (not the engine): animator, renderer, UI controls, the
// navigation agent, scene loading and the virtual camera, keeping their state for a host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class Material
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0f;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        Material _material;
        /// <summary>Each renderer has a material of its own.</summary>
        public Material material => _material ??= new Material();
    }

    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() => listeners.ForEach(call => call());
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T arg) => listeners.ForEach(call => call(arg));
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1f;
        public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float _value;

        /// <summary>Kept within minValue..maxValue; a change calls the listeners.</summary>
        public float value
        {
            get => _value;
            set
            {
                var clamped = Math.Clamp(value, minValue, maxValue);
                if (clamped == _value) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.AI
{
    /// <summary>There is no navigation mesh: while on, the agent moves straight toward its destination.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        void Update()
        {
            if (destination is Vector3 target)
                transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are built in code by the host, which registers each under its name.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void RegisterScene(string sceneName, Action build) => scenes[sceneName] = build;

        public static void LoadScene(string sceneName)
        {
            Engine.Clear();
            scenes[sceneName]();
        }
    }
}

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
        public override string ToString() => "OrthographicSize " + OrthographicSize;
    }

    /// <summary>Drives the main camera's lens, as Cinemachine's brain does.</summary>
    public class CinemachineVirtualCamera : UnityEngine.Behaviour
    {
        public LensSettings m_Lens;

        void LateUpdate()
        {
            if (UnityEngine.Camera.main != null)
                UnityEngine.Camera.main.orthographicSize = m_Lens.OrthographicSize;
        }
    }
}
