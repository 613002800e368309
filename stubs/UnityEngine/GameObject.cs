// Stand-in for the game engine's GameObject, Component and Behaviour (UnityEngine); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            Player.objects.Add(this);
            // Every object here starts with a RectTransform as its first component, where Unity
            // gives a new GameObject a plain Transform.
            Attach(typeof(RectTransform));
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        // Prefab objects are in no hierarchy.
        public bool activeInHierarchy => active && (transform.parent is Transform p ? p.gameObject.activeInHierarchy : !isPrefab);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Player.SyncTree(this);
        }

        internal Component Attach(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            Player.Register(c);
            return c;
        }

        // Adds what [RequireComponent] asks for first, as the engine does.
        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) is null) AddComponent(r.type);
            var c = Attach(t);
            if (c is MonoBehaviour b) Player.SyncOne(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type t)
        {
            foreach (var c in components) if (t.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in components) if (c is T t) r.Add(t);
            return r.ToArray();
        }

        // Calls the named method (private or public) on every behaviour of an active object.
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (var c in components.ToArray())
            {
                if (c is not MonoBehaviour b) continue;
                var m = Player.Method(b.GetType(), methodName, 1);
                var args = new[] { value };
                if (m is null && (m = Player.Method(b.GetType(), methodName, 0)) is not null) args = new object[0];
                if (m is null) continue;
                found = true;
                Player.Invoke(b, m, args);
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only an exact name matches; Unity's Find also accepts a path with slashes to walk the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var g in Player.objects)
                if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool _enabled = true;

        // Toggling a behaviour on an active object gives it OnEnable / OnDisable.
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b) Player.SyncOne(b);
            }
        }
    }
}
