// Stand-in for Unity (not the engine): game objects, components, behaviours and transforms,
// with the members that the game's scripts call and what a host needs to build a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>
    /// Unlike Unity, == is not overridden here, so a destroyed object never compares equal to null.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones a prefab with its children and components; serialized fields (public or
        /// [SerializeField]) are copied, references inside the prefab point at the clone's parts.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var clone = Clone(original, null, original.name + "(Clone)", map, pairs);
            foreach (var (from, to) in pairs)
                for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            var value = field.GetValue(from);
                            // Lists, arrays and other non-Object references are shared with the
                            // original here, where a Unity clone gets its own copies.
                            field.SetValue(to, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
                        }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static GameObject Clone(GameObject source, Transform parent, string name, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var clone = new GameObject(name) { layer = source.layer };
            clone.transform.parent = parent;
            map[source] = clone;
            foreach (var component in source.components)
            {
                var copy = component is Transform ? clone.transform : clone.AddComponent(component.GetType());
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, clone.transform, child.name, map, pairs);
            return clone;
        }

        /// <summary>The object and its children are gone at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // A component passed here stays in place, unlike Unity, which removes it at the end of
            // the frame.
            if (obj is GameObject gameObject)
                Engine.destroyed.Add(gameObject);
        }
    }

    public class GameObject : Object
    {
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        internal bool live = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            Engine.live.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public static GameObject Find(string name) => Engine.live.FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield at once; the rest resumes once a frame, after Update.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Engine.coroutines.Add((this, routine, Engine.frame));
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Setting the parent keeps the local position and rotation.</summary>
        public Transform parent
        {
            get => _parent;
            // Unity's parent setter keeps the world position and rotation and changes the local
            // ones. Here the world pose moves with the new parent.
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }

        public Vector3 position
        {
            // Parent scale is ignored here, unlike Unity, where a scaled parent scales the child's
            // offset.
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * new Vector3(1f, 0f, 0f);

        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
    }
}
