// Stand-in for the game engine's Object base class with Instantiate, Destroy and FindObjectOfType (UnityEngine); not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj) Player.doomed.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Player.components)
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) return t;
            return null;
        }

        // Copies the tree with its components; serialized fields are copied and references into the tree point at the copies.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject Copy(GameObject src, Transform into)
            {
                var go = new GameObject(src.name) { active = src.activeSelf };
                var st = (RectTransform)src.transform;
                var dt = (RectTransform)go.transform;
                map[src] = go;
                map[st] = dt;
                // Only scale, anchored position and size carry over to the copy, while the
                // engine's Instantiate clones every serialized transform value, including
                // rotation, anchors and pivot.
                dt.localScale = st.localScale;
                dt.anchoredPosition = st.anchoredPosition;
                dt.sizeDelta = st.sizeDelta;
                foreach (var c in src.components)
                    if (c is not Transform)
                    {
                        var n = go.Attach(c.GetType());
                        map[c] = n;
                        pairs.Add((c, n));
                    }
                dt.Link(into);
                foreach (var child in st.children.ToArray()) Copy(child.gameObject, dt);
                return go;
            }
            var root = Copy(original, parent);
            root.name += "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map, 0);
            // The copies get Awake and OnEnable here only once Player.Start has run, and before
            // that they wait for Start's own pass, while the engine sends them to active copies
            // during Instantiate.
            Player.SyncTree(root);
            return root;
        }

        static void CopyFields(object from, object to, Type t, Dictionary<Object, Object> map, int depth)
        {
            const BindingFlags all = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (; t is not null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(all))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
        }

        // The kinds of field the engine saves: plain values, engine objects, [Serializable] types, arrays and lists of those.
        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays or lists whose elements are themselves arrays or lists also count here, so
            // nested containers get copied, while the engine's serializer skips such fields.
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (v is null || t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var e = t.GetElementType();
                var r = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), e, map, depth), i);
                return r;
            }
            if (v is IList l)
            {
                var e = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in l) r.Add(CopyValue(x, e, map, depth));
                return r;
            }
            if (depth > 8) return null;
            var ty = v.GetType();
            var c = ty.IsValueType || ty.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) is not null
                ? Activator.CreateInstance(ty, true) : RuntimeHelpers.GetUninitializedObject(ty);
            CopyFields(v, c, ty, map, depth + 1);
            return c;
        }
    }
}
