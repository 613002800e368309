// Stand-in for the game engine's player loop: scene, lifecycle, frames, taps and a printed screen (UnityEngine); not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool started;

        public static event Action FrameUpdate;
        public static event Action Resetting;
        public static int FrameCount { get; private set; }
        public static bool Quitting { get; internal set; }

        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour b) behaviours.Add(b);
        }

        // A root kept out of the scene; objects parented under it belong to the prefab.
        public static GameObject NewPrefab(string name) => new GameObject(name) { isPrefab = true };

        public static void Reset(string prefsFolder)
        {
            foreach (var g in objects) g.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); behaviours.Clear(); coroutines.Clear(); doomed.Clear();
            started = Quitting = false;
            FrameCount = 0;
            Time.Restart();
            Application.persistentDataPath = prefsFolder;
            PlayerPrefs.Reload();
            Social.Clear();
            Resetting?.Invoke();
        }

        public static void Start()
        {
            if (started) return;
            started = true;
            foreach (var b in behaviours.ToArray()) SyncOne(b);
            Frame();
        }

        public static void Frame()
        {
            FrameCount++;
            Time.Advance();
            for (bool again = true; again;)
            {
                again = false;
                foreach (var b in behaviours.ToArray())
                    if (b.live && !b.started && !b.destroyed) { b.started = again = true; Send(b, "Start"); }
            }
            foreach (var b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed) Send(b, "Update");
            foreach (var co in coroutines.ToArray())
                if (!co.done && !co.eof && Due(co)) Step(co);
            if (FrameUpdate is not null)
                foreach (Action a in FrameUpdate.GetInvocationList())
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.eof) { co.eof = false; Step(co); }
            coroutines.RemoveAll(c => c.done);
            ApplyDestroy();
        }

        // Counted in frames, so it ends even while time is frozen.
        public static void Wait(float seconds)
        {
            int n = (int)Math.Ceiling(Math.Round(seconds * 60.0, 3));
            for (int i = 0; i < n && !Quitting; i++) Frame();
        }

        // "NAME #N" taps the N-th shown button of that name, in the order Screen prints them.
        public static bool Tap(string name)
        {
            int n = 1, mark = name.LastIndexOf(" #");
            string wanted = mark > 0 && int.TryParse(name.Substring(mark + 2), out n) && n > 0 ? name.Substring(0, mark) : name;
            if (wanted == name) n = 1;
            foreach (var (g, _) in Shown())
            {
                if (g.name != wanted || g.GetComponent<Button>() is not Button b || !EventSystem.Shows(b) || --n > 0) continue;
                if (EventSystem.Tap(b)) return true;
                Console.WriteLine("tap " + name + ": dropped, input is blocked");
                return false;
            }
            Console.WriteLine("tap " + name + ": no such button on the screen");
            return false;
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var (g, depth) in Shown())
            {
                sb.Append(' ', 2 * depth).Append(g.name);
                if (g.GetComponent<Text>() is Text t && t.enabled) sb.Append(" \"").Append(t.text?.Replace("\n", "\\n")).Append('"');
                if (g.GetComponent<Image>() is Image i && i.enabled && i.sprite) sb.Append(" <").Append(i.sprite.name).Append('>');
                if (g.GetComponent<Button>() is Button b && EventSystem.CanTap(b)) sb.Append(" [button]");
                sb.Append('\n');
            }
            return sb.ToString();
        }

        public static void Run(TextReader input)
        {
            Start();
            string line;
            while (!Quitting && (line = input.ReadLine()) is not null)
            {
                line = line.Trim();
                if (line.StartsWith("tap ")) Tap(line.Substring(4).Trim());
                else if (line.StartsWith("wait ") && float.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) Wait(s);
                else if (line == "screen") Console.Write(Screen());
                else if (line.Length > 0) Console.WriteLine("commands: tap NAME | wait SECONDS | screen");
                Frame();
            }
            // Only OnApplicationPause(true) is sent when input ends or Quit is called, while the
            // engine's quit also sends OnApplicationQuit, followed by OnDisable and OnDestroy.
            foreach (var b in behaviours.ToArray())
                if (b.awoken && !b.destroyed) Send(b, "OnApplicationPause", true);
        }

        // Active scene objects in hierarchy order, with their depth.
        static IEnumerable<(GameObject, int)> Shown()
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parent is null && g.activeInHierarchy)
                    foreach (var x in Walk(g, 0)) yield return x;
        }

        static IEnumerable<(GameObject, int)> Walk(GameObject g, int depth)
        {
            yield return (g, depth);
            foreach (var c in g.transform.children.ToArray())
                if (c.gameObject.activeSelf && !c.destroyed)
                    foreach (var x in Walk(c.gameObject, depth + 1)) yield return x;
        }

        internal static void SyncTree(GameObject root)
        {
            if (!started) return;
            foreach (var b in behaviours.ToArray())
                if (Under(b.transform, root.transform)) SyncOne(b);
        }

        static bool Under(Transform t, Transform root)
        {
            for (; t is not null; t = t.parent) if (ReferenceEquals(t, root)) return true;
            return false;
        }

        // Brings a behaviour's messages up to date with its object's state: Awake once when active, OnEnable / OnDisable.
        internal static void SyncOne(MonoBehaviour b)
        {
            if (!started || b.destroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
                active = !b.destroyed && b.gameObject.activeInHierarchy;
            }
            bool want = active && b.enabled;
            if (want && !b.live) { b.live = true; Send(b, "OnEnable"); }
            else if (!want && b.live) { b.live = false; Send(b, "OnDisable"); }
            if (!b.gameObject.activeInHierarchy) b.StopAllCoroutines();
        }

        internal static MethodInfo Method(Type t, string name, int argc)
        {
            if (methods.TryGetValue((t, name, argc), out var m)) return m;
            const BindingFlags all = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var x = t; m is null && x is not null && x != typeof(MonoBehaviour); x = x.BaseType)
                foreach (var mi in x.GetMethods(all))
                    if (mi.Name == name && mi.GetParameters().Length == argc) { m = mi; break; }
            return methods[(t, name, argc)] = m;
        }

        static void Send(MonoBehaviour b, string name, params object[] args)
        {
            var m = Method(b.GetType(), name, args.Length);
            if (m is not null) Invoke(b, m, args);
        }

        // The engine logs what a game script throws and goes on.
        internal static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { if (m.Invoke(b, args) is IEnumerator e) b.StartCoroutine(e); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static bool Due(Coroutine c) => c.inner is not null ? c.inner.done
            : FrameCount > c.frame && (double.IsNaN(c.until) || Time.now + 1e-6 >= c.until);

        internal static void Step(Coroutine co)
        {
            bool more;
            try { more = co.it.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.done) return;
            if (!more) { co.done = true; return; }
            var y = co.it.Current;
            co.frame = FrameCount;
            co.until = double.NaN;
            co.inner = null;
            if (y is WaitForSeconds w) co.until = Time.now + w.seconds;
            else if (y is WaitForEndOfFrame) co.eof = true;
            else if (y is Coroutine c) co.inner = c;
            else if (y is IEnumerator e) co.inner = co.owner.StartCoroutine(e);
        }

        static void ApplyDestroy()
        {
            var list = doomed.ToArray();
            doomed.Clear();
            foreach (var o in list)
            {
                // Destroy on a Transform is dropped without any message here, while the engine
                // refuses it and logs an error.
                if (o.destroyed || o is Transform) continue;
                var g = o as GameObject;
                foreach (var b in behaviours.ToArray())
                    if (g is not null ? Under(b.transform, g.transform) : ReferenceEquals(b, o))
                    {
                        // OnDestroy is never sent, while the engine follows OnDisable with
                        // OnDestroy for each destroyed behaviour that had been awoken.
                        if (b.live) { b.live = false; Send(b, "OnDisable"); }
                        b.StopAllCoroutines();
                    }
                if (g is not null) { g.transform.Link(null); Mark(g); }
                else { o.destroyed = true; if (o is Component c) c.go.components.Remove(c); }
            }
            if (list.Length == 0) return;
            objects.RemoveAll(x => x.destroyed);
            components.RemoveAll(x => x.destroyed);
            behaviours.RemoveAll(x => x.destroyed);
        }

        static void Mark(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var t in g.transform.children) Mark(t.gameObject);
        }
    }
}
